// Stand-in for the Unity engine: the host's side. Host.frame() plays one frame (Awake, Start,
// box overlaps, the mouse, Update, coroutines) and Host.mouse() moves and presses the pointer.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
		internal static Vector3 pointer;
		internal static bool held, wasHeld;

		// Forgets every object, as a new scene would.
		public static void clear()
		{
			GameObject.all.Clear();
			overlapping.Clear();
			Time.time = Time.frameCount = 0;
			held = wasHeld = false;
		}

		// The first active object of that name, as the host's scene view would show it.
		public static GameObject find(string name)
		{
			return GameObject.all.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		}

		public static void mouse(float x, float y, bool buttonHeld)
		{
			pointer = new Vector3(x, y, 0);
			held = buttonHeld;
		}

		public static void frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Input.released = wasHeld && !held;
			wasHeld = held;

			GameObject[] live = GameObject.all.Where(o => o.activeInHierarchy).ToArray();
			MonoBehaviour[] behaviours = live.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken))
			{
				b.awoken = true;
				send(b, "Awake");
			}
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.enabled))
			{
				b.started = true;
				send(b, "Start");
			}

			Collider[] colliders = live.SelectMany(o => o.GetComponents<Collider>()).ToArray();
			physics(colliders);
			// Every object whose box holds the pointer in x and y hears OnMouseOver, with no ray
			// or depth, where Unity sends it only to the collider its camera ray hits first.
			foreach (GameObject o in colliders.Where(c => holdsPointer(c.bounds)).Select(c => c.gameObject).Distinct())
			{
				message(o, "OnMouseOver");
			}

			foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.enabled))
			{
				send(b, "Update");
			}
			foreach (MonoBehaviour b in behaviours)
			{
				foreach (Routine r in b.routines.ToArray())
				{
					if (b.routines.Contains(r) && r.frame < Time.frameCount && r.time <= Time.time)
					{
						b.resume(r);
					}
				}
			}
		}

		static bool holdsPointer(Bounds b)
		{
			return pointer.x >= b.min.x && pointer.x <= b.max.x && pointer.y >= b.min.y && pointer.y <= b.max.y;
		}

		// Triggers hear OnTriggerStay while boxes overlap and OnTriggerExit when they part; solid
		// boxes hear OnCollisionEnter when they start to overlap.
		static void physics(Collider[] colliders)
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds))
					{
						continue;
					}
					now.Add((a, b));
					if (a.isTrigger || b.isTrigger)
					{
						message(a.gameObject, "OnTriggerStay", b);
						message(b.gameObject, "OnTriggerStay", a);
					}
					else if (!overlapping.Contains((a, b)))
					{
						message(a.gameObject, "OnCollisionEnter", new Collision { transform = b.transform });
						message(b.gameObject, "OnCollisionEnter", new Collision { transform = a.transform });
					}
				}
			}
			foreach ((Collider a, Collider b) in overlapping.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
			{
				message(a.gameObject, "OnTriggerExit", b);
				message(b.gameObject, "OnTriggerExit", a);
			}
			overlapping = now;
		}

		static void message(GameObject target, string method, params object[] args)
		{
			foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
			{
				send(b, method, args);
			}
		}

		// Messages reach private methods too, as in Unity.
		internal static object send(MonoBehaviour target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(target, args);
		}
	}

	public static class Input
	{
		internal static bool released;

		public static bool GetMouseButton(int button)
		{
			return button == 0 && Host.held;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && released;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 1/60 s, so 60 frames make one second; Unity measures each frame.
		/// </summary>
		public static float deltaTime = 1f / 60;
		public static float time;
		public static int frameCount;
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return GameObject.all.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(); }
		}
	}
}
