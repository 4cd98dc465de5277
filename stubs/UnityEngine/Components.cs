// Stand-in for the Unity engine: values and components. Boxes are axis-aligned; sprites, particles
// and animators only hold their state; audio plays nothing but prints each clip it starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return $"({x:0.0}, {y:0.0}, {z:0.0})"; }
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public struct Bounds
	{
		public Vector3 min, max;

		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color clear = new Color();
		public static Color black = new Color { a = 1 };

		public static Color Lerp(Color from, Color to, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return new Color { r = from.r + (to.r - from.r) * t, g = from.g + (to.g - from.g) * t, b = from.b + (to.b - from.b) * t, a = from.a + (to.a - from.a) * t };
		}

		public override string ToString() { return $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})"; }
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public abstract Bounds bounds { get; }
	}

	// Its world box is the transform's position plus center, spanning size.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		public override Bounds bounds
		{
			get
			{
				Vector3 middle = transform.position + center, half = new Vector3(size.x / 2, size.y / 2, size.z / 2);
				return new Bounds { min = middle - half, max = middle + half };
			}
		}
	}

	public class Collision
	{
		public Transform transform;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
	}

	public class Animator : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			// Only sets isPlaying and writes the clip's name to the console, which the tests
			// count; Unity plays the clip.
			Console.WriteLine("music: " + clip.name);
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip effect)
		{
			Console.WriteLine("sound: " + effect.name);
		}
	}

	// Saved in a small file in the user's local application-data folder, so a value is there on the next run.
	public static class PlayerPrefs
	{
		/// <summary>
		/// Unity keeps PlayerPrefs in a per-platform store, not this text file; here every GetInt
		/// rereads and every SetInt rewrites the whole file.
		/// </summary>
		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "PlayerPrefs.txt");

		static Dictionary<string, string> load()
		{
			return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static int GetInt(string key, int defaultValue)
		{
			return load().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, string> values = load();
			values[key] = value.ToString();
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Random
	{
		static System.Random source = new System.Random();

		public static float Range(float min, float max)
		{
			// NextDouble stays below 1, so max is never returned here, unlike Unity, whose float
			// Range includes max.
			return min + (float)source.NextDouble() * (max - min);
		}
	}
}
