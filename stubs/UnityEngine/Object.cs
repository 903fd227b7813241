// Stand-in of the Unity engine (it can't be had here): objects, components, lifecycle and coroutines,
// only what the game calls. Lifecycle methods are found by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		private static int s_nextId;
		private readonly int m_id = ++s_nextId;
		internal bool m_destroyed;
		public string name;

		public int GetInstanceID() => m_id;

		private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		/// <summary>Deferred to the end of the frame.</summary>
		public static void Destroy(GameObject o) => Engine.s_destroyQueue.Add(o);

		public static T FindObjectOfType<T>() where T : Object => Engine.Running().OfType<T>().FirstOrDefault();

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		/// <summary>Clones the whole tree of the original; references inside the tree point at the clones.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(source, map);
			foreach (var pair in map.Where(p => p.Key is Component))
			{
				foreach (FieldInfo field in Engine.SerializedFields(pair.Key.GetType()))
				{
					object value = field.GetValue(pair.Key);
					if (value is Object o && map.TryGetValue(o, out Object mapped))
					{
						value = mapped;
					}
					else if (value is Object[] array)
					{
						var copy = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
						for (int i = 0; i < array.Length; i++)
						{
							copy[i] = array[i] != null && map.TryGetValue(array[i], out Object m) ? m : array[i];
						}
						value = copy;
					}
					field.SetValue(pair.Value, value);
				}
			}
			clone.transform.SetParent(parent);
			if (parent == null || parent.gameObject.m_live)
			{
				Engine.MakeLive(clone);
			}
			return (T)map[original];
		}

		private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, false) { m_active = source.m_active };
			map[source] = clone;
			foreach (Component component in source.m_components)
			{
				map[component] = component is Transform ? clone.transform : clone.Add((Component)Activator.CreateInstance(component.GetType()));
			}
			foreach (Transform child in source.transform.m_children)
			{
				Clone(child.gameObject, map).transform.SetParent(clone.transform);
			}
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_live;
		public readonly Transform transform;

		public GameObject(string name = "GameObject") : this(name, true)
		{
		}

		internal GameObject(string name, bool live)
		{
			this.name = name;
			transform = (Transform)Add(new RectTransform());
			if (live)
			{
				m_live = true;
				Engine.s_roots.Add(this);
			}
		}

		internal Component Add(Component component)
		{
			component.m_gameObject = this;
			m_components.Add(component);
			return component;
		}

		public bool activeSelf => m_active;
		public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool Running => m_live && !m_destroyed && activeInHierarchy;

		public void SetActive(bool active)
		{
			if (m_active == active)
			{
				return;
			}
			bool wasRunning = Running;
			m_active = active;
			if (wasRunning != Running)
			{
				Engine.SetRunning(this, active);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = (T)Add(new T());
			if (Running)
			{
				Engine.Enable(component);
			}
			return component;
		}

		public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => m_components.FirstOrDefault(type.IsInstanceOfType);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Engine.Walk(this, go => found.AddRange(go.m_components.OfType<T>()), includeInactive);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_started;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.transform;
		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator m_routine;
		internal float m_wait;
		internal int m_frame;
	}

	public class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		/// <summary>Runs to the first yield at once; the rest runs in the frames after.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { m_routine = routine, m_frame = Engine.s_frame };
			m_coroutines.Add(coroutine);
			Engine.Step(this, coroutine);
			return coroutine;
		}

		public void StopAllCoroutines() => m_coroutines.Clear();
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 position;
		public Vector3 eulerAngles;

		public Transform parent => m_parent;
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];

		public void SetAsLastSibling()
		{
			m_parent.m_children.Remove(this);
			m_parent.m_children.Add(this);
		}

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			m_parent?.m_children.Remove(this);
			Engine.s_roots.Remove(gameObject);
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
			else if (gameObject.m_live)
			{
				Engine.s_roots.Add(gameObject);
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
	}
}
