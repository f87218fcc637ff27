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
		/// <summary>
		/// Always true here, unlike Unity, where isDone stays false until the operation finishes.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitFor;
		internal float _resumeAt;
		internal bool _endOfFrame;
		internal bool _finished;
	}

	public static class Time
	{
		internal static float _time, _deltaTime, _realtime;
		public const float FrameSeconds = 1f / 60f;

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		/// <summary>
		/// Advances by a fixed 1/60 s per step here, unlike Unity, which follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started, _onEnableCalled;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine { _owner = this };
			co._stack.Push(routine);
			_coroutines.Add(co);
			EngineHost.Advance(co);
			return co;
		}

		public void StopAllCoroutines() { foreach (Coroutine c in _coroutines) c._finished = true; }
	}
}
