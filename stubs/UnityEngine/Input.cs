// Stand-in for Unity's Input: the pointer and the presses the host sets for a frame.
namespace UnityEngine
{
	public static class Input
	{
		internal static bool fire1Up, escapeDown;
		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Any other name gives false; Unity throws for a button not set up.
		/// </summary>
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && fire1Up; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escapeDown; }

		internal static void EndFrame() { fire1Up = escapeDown = false; }
		internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
	}

	public enum KeyCode { Escape = 27 }

	public enum TouchPhase { }

	public struct Touch
	{
		public int fingerId { get; private set; }
		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public float deltaTime { get; private set; }
		public TouchPhase phase { get; private set; }
	}
}
