// Stand-in for Unity's Time: clocks driven by the host's frames.
namespace UnityEngine
{
	public static class Time
	{
		static double now, realNow;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;

		// The host's frame length is taken as it is (no maximumDeltaTime cap), scaled by timeScale.
		internal static void Advance(float unscaled)
		{
			deltaTime = unscaled * timeScale;
			now += deltaTime;
			realNow += unscaled;
			frameCount++;
		}

		internal static void Reset()
		{
			now = realNow = 0.0;
			deltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
		}
	}
}
