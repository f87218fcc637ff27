// Stand-in for the Unity engine's player loop: frames, life cycle, scene loading, Instantiate, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's side of the engine: the example program and the other stand-ins call it.</summary>
	public static class EngineHost
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Object> _pendingDestroy = new List<Object>();
		static readonly List<(string obj, string method, string arg)> _messages = new List<(string, string, string)>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static string _pendingLevel;
		static string _repoRoot;

		/// <summary>Builds the named scene; set by the host.</summary>
		public static Action<string> SceneBuilder;
		public static bool QuitRequested;
		/// <summary>The scene table: "ClassName.fieldName" -> length of a serialized array or list.</summary>
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		/// <summary>The scene table: "ClassName.fieldName" -> the components a GameObject field's object holds;
		/// "prefab:A,B" makes it a prefab (an asset, active) rather than a child; a text part's own child: "parent:P," under child P, "text:T" (last) its starting text.</summary>
		public static readonly Dictionary<string, string> FieldContents = new Dictionary<string, string>();

		public static string RepoRoot
		{
			get
			{
				if (_repoRoot != null) return _repoRoot;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
							return _repoRoot = d.FullName;
				return _repoRoot = Directory.GetCurrentDirectory();
			}
		}

		internal static void Register(GameObject go) { _objects.Add(go); }

		/// <summary>Live objects in the scene (not destroyed, not part of an asset).</summary>
		public static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in _objects.ToArray())
				if (go.InScene) yield return go;
		}

		/// <summary>A prefab-like object: not in the scene, no life cycle; Instantiate makes a live copy.</summary>
		public static GameObject CreateAsset(string name) { return new GameObject(name, true); }

		internal static void Quit()
		{
			QuitRequested = true;
		}

		internal static void LoadLevel(string name) { _pendingLevel = name; }

		/// <summary>As the device's UnitySendMessage: the call reaches the named object on the next frame.</summary>
		internal static void UnitySendMessage(string objectName, string method, string arg)
		{
			lock (_messages) _messages.Add((objectName, method, arg));
		}

		public static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
			Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + " " + where);
		}

		#region frames

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.FrameSeconds);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>One frame of 1/60 s of game time.</summary>
		public static void Step()
		{
			RunDestroys(); // what the host's commands destroyed between frames is gone before this frame
			Time._deltaTime = Time.FrameSeconds * Time.timeScale;
			Time._time += Time._deltaTime;
			Time._realtime += Time.FrameSeconds;
			FollowDeviceClock();

			List<(string obj, string method, string arg)> messages;
			lock (_messages) { messages = _messages.ToList(); _messages.Clear(); }
			foreach (var m in messages)
			{
				GameObject target = GameObject.Find(m.obj);
				if (target != null) target.SendMessage(m.method, m.arg);
				else Console.WriteLine("[native] no object " + m.obj + " for " + m.method);
			}

			RunStarts();
			foreach (MonoBehaviour mb in Running()) Call(mb, "Update");
			foreach (MonoBehaviour mb in _behaviours.ToArray()) RunCoroutines(mb, false);
			foreach (MonoBehaviour mb in Running()) Call(mb, "LateUpdate");
			foreach (MonoBehaviour mb in _behaviours.ToArray()) RunCoroutines(mb, true);
			RunDestroys();
			Input.HostEndFrame();
			if (_pendingLevel != null) DoLoadLevel();
		}

		static readonly string _clockFile = Environment.GetEnvironmentVariable("FAKETIME_TIMESTAMP_FILE");
		static readonly System.Diagnostics.Stopwatch _real = System.Diagnostics.Stopwatch.StartNew();
		static double _clockOffset;

		/// <summary>The device's wall clock (DateTime.Now) runs with the game clock: the host starts the game under
		/// libfaketime, which reads the offset from this file.</summary>
		static void FollowDeviceClock()
		{
			if (_clockFile == null) return;
			double offset = Time._realtime - _real.Elapsed.TotalSeconds;
			if (Math.Abs(offset - _clockOffset) < 0.05) return;
			_clockOffset = offset;
			File.WriteAllText(_clockFile, offset.ToString("+0.###;-0.###", System.Globalization.CultureInfo.InvariantCulture));
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (Object.Alive(mb) && mb._started && mb.isActiveAndEnabled && mb.gameObject.InScene)
					yield return mb;
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (mb._started || !Object.Alive(mb) || !mb._awoken || !mb.isActiveAndEnabled || !mb.gameObject.InScene) continue;
					mb._started = true;
					any = true;
					object r = Call(mb, "Start");
					if (r is IEnumerator e) mb.StartCoroutine(e);
				}
			}
		}

		static void RunCoroutines(MonoBehaviour mb, bool endOfFrame)
		{
			if (!Object.Alive(mb)) return;
			foreach (Coroutine co in mb._coroutines.ToArray())
			{
				if (co._finished || co._endOfFrame != endOfFrame) continue;
				if (!Ready(co)) continue;
				Advance(co);
			}
			mb._coroutines.RemoveAll(c => c._finished);
		}

		static bool Ready(Coroutine co)
		{
			object w = co._waitFor;
			if (w is WaitForSeconds) return Time.time >= co._resumeAt - 0.0001f;
			if (w is Coroutine c) return c._finished;
			return true;	// null, and a WWW or an AsyncOperation: done as soon as they exist
		}

		/// <summary>Runs a coroutine until its next yield.</summary>
		internal static void Advance(Coroutine co)
		{
			co._waitFor = null;
			co._endOfFrame = false;
			while (co._stack.Count > 0)
			{
				if (co._finished || !Object.Alive(co._owner)) { co._finished = true; return; }
				IEnumerator top = co._stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); co._finished = true; return; }
				if (!more) { co._stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
				co._waitFor = y;
				if (y is WaitForSeconds ws) co._resumeAt = Time.time + ws._seconds;
				if (y is WaitForEndOfFrame) { co._endOfFrame = true; co._waitFor = null; }
				return;
			}
			co._finished = true;
		}

		#endregion

		#region life cycle

		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The method of that name with no parameter or one, the one with `parameters` parameters first.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters = 0)
		{
			if (_methods.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => Math.Abs(x.GetParameters().Length - parameters)).FirstOrDefault();
			return _methods[(type, name, parameters)] = m;
		}

		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null || m.GetParameters().Length != 0) return null;
			try { return m.Invoke(mb, null); }
			catch (Exception e) { LogException(e); return null; }
		}

		/// <summary>Calls a method by name with no argument or one (SendMessage, Invoke, the native callbacks, the host's send);
		/// false when mb has no such method.</summary>
		public static bool CallMethod(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value == null ? 0 : 1);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object v = value;
				if (v != null && !ps[0].ParameterType.IsInstanceOfType(v))
					v = Convert.ChangeType(v, ps[0].ParameterType);
				args = new[] { v };
			}
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (Exception e) { LogException(e); }
			return true;
		}

		/// <summary>A component comes alive on an active object: fill, Awake, OnEnable.</summary>
		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || !Object.Alive(mb)) return;
			if (!mb._awoken)
			{
				mb._awoken = true;
				_behaviours.Add(mb);
				FillSerializedFields(mb);
				Call(mb, "Awake");
			}
			if (Object.Alive(mb) && mb._enabled && !mb._onEnableCalled && mb.gameObject.activeInHierarchy)
			{
				mb._onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (!(c is MonoBehaviour mb) || !mb._onEnableCalled) return;
			mb._onEnableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void ChangeEnabled(Behaviour b, bool enabled)
		{
			if (enabled) Activate(b);
			else Deactivate(b);
		}

		internal static void ChangeActive(GameObject go, bool active)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (!Object.Alive(c)) continue;
				if (active) Activate(c);
				else
				{
					Deactivate(c);
					if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); }
				}
			}
			foreach (Transform child in go.transform._children.ToArray())
				if (Object.Alive(child) && child.gameObject._activeSelf)
					ChangeActive(child.gameObject, active);
		}

		internal static void ScheduleDestroy(Object obj) { _pendingDestroy.Add(obj); }

		static void RunDestroys()
		{
			Object[] due = _pendingDestroy.ToArray();
			_pendingDestroy.Clear();
			foreach (Object obj in due)
				if (Object.Alive(obj)) DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go._components.ToArray()) DestroyComponent(c);
				go.transform._parent?._children.Remove(go.transform);
				go._destroyed = true;
				_objects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) DestroyComponent(c);
			else obj._destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (!Object.Alive(c)) return;
			if (c is MonoBehaviour mb)
			{
				if (c.gameObject.activeInHierarchy) Deactivate(mb);
				if (mb._awoken) Call(mb, "OnDestroy");
				mb.StopAllCoroutines();
				_behaviours.Remove(mb);
			}
			c._destroyed = true;
			if (!(c is Transform)) c.gameObject._components.Remove(c);
		}

		static void DoLoadLevel()
		{
			string name = _pendingLevel;
			_pendingLevel = null;
			foreach (GameObject go in LiveObjects().ToArray())
				if (go.transform.parent == null && !go._persistent) DestroyNow(go);
			SceneBuilder?.Invoke(name);
		}

		#endregion

		#region what scenes and prefabs would hold

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		static IEnumerable<FieldInfo> Fields(Type type, bool all)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((all && t.Assembly == typeof(EngineHost).Assembly) || IsSerialized(f))
						yield return f;
		}

		/// <summary>
		/// Before Awake, each null serialized field of an engine object type gets what the scene or prefab would have
		/// held: for a game class (a field, not an array or list element, the scene table gives no contents), a component
		/// of that type in the same root hierarchy; else, and always for an engine or add-on part (a text, a sprite), a new
		/// child named after the field.
		/// ownParts: only the engine and add-on parts (the game classes it shares are found at its Awake).
		/// </summary>
		static void FillSerializedFields(MonoBehaviour mb, bool ownParts = false)
		{
			Type owner = mb.GetType();
			foreach (FieldInfo f in Fields(owner, false))
			{
				Type ft = f.FieldType;
				if (ownParts && (ft.IsArray ? ft.GetElementType() : ft).Assembly != typeof(EngineHost).Assembly) continue;
				object value = f.GetValue(mb);
				if (typeof(Object).IsAssignableFrom(ft))
				{
					if (!ReferenceEquals(value, null)) continue;
					f.SetValue(mb, MakeFor(mb, ft, f.Name, true));
				}
				else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
				{
					Array arr = value as Array;
					if (arr != null && arr.Length > 0) continue;
					int n = Length(owner, f.Name);
					arr = Array.CreateInstance(ft.GetElementType(), n);
					for (int i = 0; i < n; i++) arr.SetValue(MakeFor(mb, ft.GetElementType(), f.Name + i, false), i);
					f.SetValue(mb, arr);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
				{
					IList list = value as IList;
					if (list != null && list.Count > 0) continue;
					if (list == null) { list = (IList)Activator.CreateInstance(ft); f.SetValue(mb, list); }
					int n = Length(owner, f.Name);
					for (int i = 0; i < n; i++) list.Add(MakeFor(mb, ft.GetGenericArguments()[0], f.Name + i, false));
				}
				else if (ft.IsArray && value == null)
					f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), Length(owner, f.Name)));
				else if (ft == typeof(int) && (int)value == 0)
					f.SetValue(mb, Length(owner, f.Name)); // an inspector number the scene table gives
			}
		}

		static int Length(Type owner, string field)
		{
			for (Type t = owner; t != null; t = t.BaseType)
				if (ArrayLengths.TryGetValue(t.Name + "." + field, out int n)) return n;
			return 0;
		}

		static string Contents(Type owner, string field)
		{
			for (Type t = owner; t != null; t = t.BaseType)
				if (FieldContents.TryGetValue(t.Name + "." + field, out string c)) return c;
			return "";
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			throw new ArgumentException("no type " + name);
		}

		static object MakeFor(MonoBehaviour mb, Type type, string childName, bool findExisting)
		{
			if (type == typeof(GameObject))
			{
				string contents = Contents(mb.GetType(), childName);
				bool prefab = contents.StartsWith("prefab:");
				Transform made = prefab ? null : mb.transform.FindExisting(childName);	// made already when a part the table puts under it came first
				GameObject child = made != null ? made.gameObject : new GameObject(childName, prefab);
				if (made != null) child.SetActive(contents.StartsWith("active:"));
				else if (!prefab)
				{
					child._activeSelf = contents.StartsWith("active:");
					child.transform.SetParent(mb.transform, false);
				}
				GameObject holder = child;	// "child:X": the parts listed after it are on X, an inactive child of the object
				foreach (string c in contents.Replace("prefab:", "").Replace("active:", "").Split(',', StringSplitOptions.RemoveEmptyEntries))
					if (c.StartsWith("name:")) child.name = c.Substring(5);
					else if (c.StartsWith("parent:")) child.transform.SetParent(mb.transform.Find(c.Substring(7)), false);
					else if (c.StartsWith("child:")) { holder = new GameObject(c.Substring(6), false) { _activeSelf = false }; holder.transform.SetParent(child.transform, false); }
					else if (c.StartsWith("text:")) { Component part = holder.GetComponents<Component>().Last(); part.GetType().GetProperty("text").SetValue(part, c.Substring(5)); }
					else holder.AddComponent(FindType(c));
				return child;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				// A game class is one object the scene shares (unless the scene table gives the field its own); an engine or add-on part (a text, a sprite) is the field's own.
				if (findExisting && type.Assembly != typeof(EngineHost).Assembly && Contents(mb.GetType(), childName) == "")
				{
					Component existing = mb.transform.root.gameObject.GetComponentsInChildren<Component>(true).FirstOrDefault(c => type.IsInstanceOfType(c));
					if (existing != null) return existing;
				}
				if (type.IsAbstract || type.IsInterface) return null;
				string contents = Contents(mb.GetType(), childName);
				GameObject child = new GameObject(contents.Contains("name:") ? contents.Substring(contents.IndexOf("name:") + 5) : childName, false);
				child._activeSelf = !contents.StartsWith("inactive");
				child.transform.SetParent(contents.StartsWith("parent:") ? mb.transform.Find(contents.Substring(7).Split(',')[0]) : mb.transform, false);
				Component part = type == typeof(Transform) ? child.transform : child.AddComponent(type);
				if (contents.Contains("text:")) type.GetProperty("text").SetValue(part, contents.Substring(contents.IndexOf("text:") + 5));
				if (!child._activeSelf && part is MonoBehaviour inactive) FillSerializedFields(inactive, true);	// a scene loads an inactive object's own parts too
				return part;
			}
			if (type == typeof(AudioClip)) return AudioClip.Create(childName, 4410, 1, 44100, false, false); // a blank sound asset (0.1 s)
			if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				Object asset = (Object)Activator.CreateInstance(type);
				asset.name = childName;
				return asset;
			}
			return null;
		}

		#endregion

		#region Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.localPosition = position.Value;
			if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
			copy._isAsset = false;
			if (copy.InScene && copy.activeInHierarchy) ChangeActive(copy, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy._activeSelf = source._activeSelf;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source._components)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc._gameObject = copy;
				if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
				copy._components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform._children)
			{
				if (!Object.Alive(child)) continue;
				GameObject cc = CopyTree(child.gameObject, map);
				cc._isAsset = false;
				cc.transform._parent = copy.transform;
				copy.transform._children.Add(cc.transform);
			}
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType(), true))
			{
				if (f.IsInitOnly || f.IsStatic) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array arr)
			{
				Array a = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) a.SetValue(CopyValue(arr.GetValue(i), map), i);
				return a;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) l.Add(CopyValue(e, map));
				return l;
			}
			return v;
		}

		#endregion
	}
}
