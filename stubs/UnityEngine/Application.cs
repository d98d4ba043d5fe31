// Stand-in for Unity's Application, Debug and WWW: calls recorded for the host, logs to the console, no network.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	// Done at once: no network, so every download is a blank texture.
	public sealed class WWW
	{
		public WWW(string url) { texture = new Texture2D(8, 8); }
		public Texture2D texture { get; private set; }
		public string error { get { return null; } }
		public void Dispose() { }
	}
}
