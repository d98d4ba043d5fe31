using UnityEngine;

public static class tk2dUITime
{
	private static double lastRealTime;
	private static float _deltaTime = 1.0f / 60.0f; // make something up for the first time
	
	// Returns a delta clamped to no more than a 15fps delta while paused
	public static float deltaTime {
		get {
			return _deltaTime;
		}
	}
	
	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;
	}
	
	public static void Update()
	{
		float realTime = Time.realtimeSinceStartup;
		if (Time.timeScale < 0.001f) // paused
		{
			// Paused: real elapsed time, capped at 1/15 s (about 0.067) after a long stall.
			_deltaTime = Mathf.Min(1.0f / 15.0f, (float)(realTime - lastRealTime));
		}
		else
		{
			// Undo scaling: 0.008 at timeScale 0.5 gives 0.016.
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = realTime;
	}
}
