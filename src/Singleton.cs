using UnityEngine;

/// <summary>
/// Base for scripts that the game reaches through one shared instance. Instance returns the T in
/// the scene, or makes a GameObject named after T holding a new T when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so the scene is searched again.
			if (instance == null)
			{
				T[] found = FindObjectsOfType<T>();
				instance = (found.Length > 0) ? found[0] : new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
