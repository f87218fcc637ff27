// Stand-in for the Unity engine's MonoBehaviour, coroutines, yield instructions and game clock, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get { return true; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal IEnumerator _root;
		internal object _waitFor;
		internal float _resumeAt;
		internal bool _endOfFrame;
		internal bool _finished;
	}

	public static class Time
	{
		internal static float _time, _deltaTime, _realtime, _unscaledDeltaTime;
		internal static int _frameCount;
		public const float FrameSeconds = 1f / 60f;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static float timeSinceLevelLoad { get { return _time; } }
		public static int frameCount { get { return _frameCount; } }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started, _onEnableCalled;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal readonly List<(string method, float at, float repeat)> _invokes = new List<(string, float, float)>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine { _owner = this, _root = routine };
			co._stack.Push(routine);
			_coroutines.Add(co);
			EngineHost.Advance(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return StartCoroutine(m.Invoke(this, args) as IEnumerator);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine._finished = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in _coroutines) if (c._root == routine) c._finished = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in _coroutines) if (c._root != null && c._root.GetType().Name.Contains("<" + methodName + ">")) c._finished = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in _coroutines) c._finished = true; }

		public void Invoke(string methodName, float time) { _invokes.Add((methodName, Time.time + time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { _invokes.Add((methodName, Time.time + time, repeatRate)); }
		public void CancelInvoke() { _invokes.Clear(); }
		public void CancelInvoke(string methodName) { _invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking() { return _invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return _invokes.Exists(i => i.method == methodName); }
	}
}
