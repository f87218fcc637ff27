using UnityEngine;

#pragma warning disable 0169
#pragma warning disable 0414
#pragma warning disable 0105

public static class tk2dUITime
{
	private static double lastRealTime = 0;
	private static float _deltaTime = 1.0f / 60.0f;
	
	public static float deltaTime {
		get {
			return _deltaTime;
		}
	}
	
	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime; // so that it doesn't think player has been
		// stuck in awake / loading screens forever
	}
	
	public static void Update()
	{
		double currentRealTime = Time.realtimeSinceStartup;
		// Near zero scale, Time.deltaTime is unusable, so real elapsed time is used instead,
		// capped at 1/15 s.
		if (Time.timeScale < 0.001f)
		{
			// This is unfortunate. But there isn't a separate API for retrieving this
			_deltaTime = Mathf.Min((1.0f/15.0f), (float)(currentRealTime - lastRealTime));
		}
		else
		{
			// Undoes scaling: 0.008 s at scale 0.5 gives 0.016 s.
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = currentRealTime;
	}
}
