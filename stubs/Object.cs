// Stand-in for the Unity engine's object model (UnityEngine.Object, Component, Behaviour, MonoBehaviour,
// GameObject, Transform, RectTransform, ScriptableObject). A plain scene graph: no rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum HideFlags { None = 0, DontSave = 52 }

	public class Object
	{
		[NonSerialized] string m_name = string.Empty;
		[NonSerialized] internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public HideFlags hideFlags { get; set; }

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Engine.Instantiate(original, parent);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (typeof(GameObject) == typeof(T))
					return go as T;
				var component = go.GetComponent(typeof(T)) as T;
				if (component != null)
					return component;
			}
			return null;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			var aNull = ReferenceEquals(a, null) || a.m_destroyed;
			var bNull = ReferenceEquals(b, null) || b.m_destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && m_destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal bool m_live;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				Engine.SyncActivation(m_gameObject);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal Scene.Data m_scene;
		[NonSerialized] internal bool m_isAsset;

		public string tag = "Untagged";

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_isAsset = isAsset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!isAsset)
				Engine.AddRoot(this);
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed)
					return false;
				var parent = m_transform.m_parent;
				return parent != null ? parent.m_gameObject.activeInHierarchy : !m_isAsset;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			Engine.SyncActivation(this);
		}

		/// <summary>
		/// Any tag string is compared here; Unity logs an error when the tag is not defined in the
		/// project.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (var component in m_components)
			{
				if (type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (var component in m_components)
			{
				if (component is T match)
					found.Add(match);
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// RequireComponent and DisallowMultipleComponent are ignored here, though Unity honours
		/// both.
		/// </summary>
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
				return ReplaceTransform();
			var component = (Component)Activator.CreateInstance(type, true);
			component.m_gameObject = this;
			m_components.Add(component);
			if (component is Behaviour behaviour)
				Engine.Register(behaviour);
			Engine.SyncActivation(this);
			return component;
		}

		internal RectTransform ReplaceTransform()
		{
			if (m_transform is RectTransform existing)
				return existing;
			var old = m_transform;
			var rect = new RectTransform();
			rect.m_gameObject = this;
			rect.m_parent = old.m_parent;
			rect.m_children.AddRange(old.m_children);
			rect.m_localPosition = old.m_localPosition;
			rect.m_localScale = old.m_localScale;
			foreach (var child in rect.m_children)
				child.m_parent = rect;
			if (old.m_parent != null)
				old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rect;
			m_components[m_components.IndexOf(old)] = rect;
			m_transform = rect;
			return rect;
		}

		/// <summary>Finds an active object by name, or by a path from a root when the name holds a slash.</summary>
		public static GameObject Find(string name)
		{
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var root in Engine.Roots())
			{
				if (root.name != parts[0])
					continue;
				var found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
				if (found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			if (parts.Length == 1)
			{
				foreach (var go in Engine.AllObjects())
				{
					if (go.name == name && go.activeInHierarchy)
						return go;
				}
			}
			return null;
		}
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		public Transform parent { get { return m_parent; } }

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			// World position is just the sum of local positions up the chain; Unity also applies
			// each parent's rotation and scale, so local (1,0,0) under a parent at (10,0,0) scaled
			// by 2 gives (11,0,0) here but (12,0,0) in Unity.
			get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
			set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>
		/// Unity refuses to parent a transform under itself or one of its descendants; this stub
		/// makes no such check.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var world = position;
			var go = m_gameObject;
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			else
				Engine.RemoveRoot(go);
			m_parent = parent;
			if (parent != null)
				parent.m_children.Add(this);
			else if (!go.m_isAsset)
				Engine.AddRoot(go);
			// Only position is kept; Unity's worldPositionStays also keeps world rotation and
			// scale.
			if (worldPositionStays)
				position = world;
			Engine.SyncActivation(go);
		}

		public void SetAsLastSibling()
		{
			// A root is left in place here, whereas Unity moves it to the end of its scene's root
			// list.
			if (m_parent == null)
				return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Add(this);
		}

		/// <summary>Finds a descendant by a slash-separated path of names; inactive children are found too.</summary>
		public Transform Find(string path)
		{
			var current = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var child in current.m_children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition { get; set; }
		/// <summary>
		/// Anchors start at zero, not at Unity's (0.5, 0.5), and the offsets are stored apart,
		/// whereas Unity derives offsetMin and offsetMax from anchors, anchoredPosition, sizeDelta
		/// and pivot.
		/// </summary>
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
	}
}
