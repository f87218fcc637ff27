// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, Behaviour), headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		internal bool _destroyed;
		string _name = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return _name; }
		internal virtual void SetName(string value) { _name = value; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = Alive(a), aliveB = Alive(b);
			if (!aliveA || !aliveB)
				return !aliveA && !aliveB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && !Alive(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { if (Alive(obj)) EngineHost.ScheduleDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject._persistent = true;
		}

		public static Object Instantiate(Object original) { return EngineHost.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original, null, null); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go._components)
					if (Alive(c) && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _persistent;
		Transform _transform;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_isAsset = asset;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (!t._gameObject._activeSelf) return false;
				return true;
			}
		}

		internal bool InScene { get { return !_destroyed && !_transform.root.gameObject._isAsset; } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			bool isActive = activeInHierarchy;
			if (InScene && wasActive != isActive)
				EngineHost.ChangeActive(this, isActive);
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				if (go.transform.parent != null) continue;
				Transform child = go.transform.FindExisting(string.Join("/", parts.Skip(1)));
				if (child != null && child.gameObject.activeInHierarchy) return child.gameObject;
			}
			return null;
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c._gameObject = this;
			_components.Add(c);
			if (InScene && activeInHierarchy)
				EngineHost.Activate(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component FindComponent(Type type)
		{
			foreach (Component c in _components)
				if (Alive(c) && type.IsInstanceOfType(c)) return c;
			return null;
		}

		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && type != typeof(Transform);
		}

		// A missing concrete component is added: the scene or prefab would have held it.
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// Unity's GetComponent returns null when nothing matches; this stub adds the component
			// instead, unless the type is abstract, an interface, Transform or not a Component.
			if (c == null && CanAdd(type)) c = AddComponent(type);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type) { return _components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			if (all.Length > 0) return all[0];
			// When no child matches, the GetComponent fallback may add a component to this object,
			// where Unity's GetComponentInChildren would return null.
			return GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, typeof(T), includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, Type type, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go._components)
				if (Alive(c) && type.IsInstanceOfType(c)) list.Add((T)(object)c);
			foreach (Transform child in go.transform._children.ToArray())
				if (Alive(child)) Collect(child.gameObject, type, includeInactive, list);
		}

		/// <summary>
		/// Inactive ancestors are included here, while Unity's overload without includeInactive
		/// skips them.
		/// </summary>
		public T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			for (Transform t = _transform; t != null; t = t._parent)
				foreach (Component c in t._gameObject._components)
					if (Alive(c) && c is T tc) list.Add(tc);
			return list.ToArray();
		}

		internal void SendMessage(string methodName, object value)
		{
			foreach (Component c in _components.ToArray())
				if (Alive(c) && c is MonoBehaviour mb)
					EngineHost.CallMethod(mb, methodName, value);
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject?.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal override string GetName() { return _gameObject != null ? _gameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; else base.SetName(value); }

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		internal Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }
		public int GetChildCount() { return _children.Count; }
		public Transform GetChild(int index) { return _children[index]; }
		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		// Position in the world: the parents' positions added up (nothing is drawn, so rotation and scale do not move it).
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		/// <summary>
		/// The world rotation here is just the local one, unlike Unity, which combines it with
		/// every parent's rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { set { localRotation = Quaternion.Euler(value); } }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == _parent) return;
			GameObject go = gameObject;
			bool wasInScene = go.InScene, wasActive = go.activeInHierarchy;
			Vector3 world = position;
			_parent?._children.Remove(this);
			_parent = newParent;
			newParent?._children.Add(this);
			if (worldPositionStays) position = world;
			bool isInScene = go.InScene, isActive = go.activeInHierarchy;
			if (isInScene && (!wasInScene || wasActive != isActive))
				EngineHost.ChangeActive(go, isActive);
			else if (wasInScene && !isInScene && wasActive)
				EngineHost.ChangeActive(go, false);
		}

		internal Transform FindExisting(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t._children)
					if (Alive(c) && c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		// A missing child is made: the prefab would have held it.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = t.FindExisting(part);
				if (next == null)
				{
					// Unity's Transform.Find returns null for a missing child; here each missing
					// path part becomes a new GameObject under the previous one, so the result is
					// never null.
					GameObject child = new GameObject(part, false);
					child.transform.SetParent(t, false);
					next = child.transform;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Settable in this stub, unlike Unity, where rect is read-only and computed from the
		/// anchors.
		/// </summary>
		public Rect rect { get; set; }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (_gameObject != null && _gameObject.InScene && _gameObject.activeInHierarchy)
					EngineHost.ChangeEnabled(this, value);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
	}
}
