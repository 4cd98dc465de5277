// Stand-in for the Unity engine: objects, components, transforms and coroutines, with only the
// members that the game's scripts call. It draws nothing and knows no rotation or rigidbodies.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Only null counts as false here; Unity also treats a destroyed object as false.
		/// </summary>
		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		internal Object copy()
		{
			// MemberwiseClone copies fields shallowly, so a reference a script holds to another
			// object in the prefab still points into the prefab, where Unity's Instantiate remaps
			// it to the matching clone.
			return (Object)MemberwiseClone();
		}

		// A prefab is a GameObject kept inactive; the copy is active, at the given position, and
		// its components start their lifecycle afresh.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = ((GameObject)original).copyTree(null);
			clone.transform.position = position;
			// Unity keeps the original's active state on the clone; this stub always activates it.
			clone.SetActive(true);
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			all.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		internal GameObject copyTree(Transform parent)
		{
			GameObject clone = new GameObject(name) { tag = tag, active = active };
			clone.components.Clear();
			foreach (Component component in components)
			{
				Component c = (Component)component.copy();
				c.gameObject = clone;
				if (c is MonoBehaviour behaviour)
				{
					behaviour.awoken = behaviour.started = false;
					behaviour.routines = new List<Routine>();
				}
				clone.components.Add(c);
			}
			clone.transform.children = new List<Transform>();
			clone.transform.parentTransform = parent;
			if (parent != null)
			{
				parent.children.Add(clone.transform);
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.copyTree(clone.transform);
			}
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	// Positions only: a child keeps its offset from its parent, so it moves with it.
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			// The parents' scale and rotation play no part here, unlike Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	internal class Routine
	{
		internal IEnumerator body;
		internal string method;
		internal float time;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Routine> routines = new List<Routine>();

		public void StartCoroutine(IEnumerator body)
		{
			resume(new Routine { body = body });
		}

		public void StartCoroutine(string method)
		{
			resume(new Routine { body = (IEnumerator)Host.send(this, method), method = method });
		}

		public void StopCoroutine(string method)
		{
			routines.RemoveAll(r => r.method == method);
		}

		public void StopAllCoroutines()
		{
			routines.Clear();
		}

		// Runs the coroutine up to its next yield; a wait of 0 seconds, or none, ends in the next frame.
		internal void resume(Routine routine)
		{
			routines.Remove(routine);
			if (routine.body.MoveNext())
			{
				WaitForSeconds wait = routine.body.Current as WaitForSeconds;
				routine.time = Time.time + (wait == null ? 0 : wait.seconds);
				routine.frame = Time.frameCount;
				routines.Add(routine);
			}
		}
	}
}
