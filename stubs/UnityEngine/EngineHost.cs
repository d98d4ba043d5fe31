// Stand-in for Unity's player loop: the host runs frames, sets input, makes prefabs and empties the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;

		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			List<MonoBehaviour> scripts = SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.onEnabled).ToList();
			foreach (MonoBehaviour b in scripts)
				if (b.onEnabled && !b.started) { b.started = true; CallLogged(b, "Start"); }
			foreach (MonoBehaviour b in scripts)
				if (b.onEnabled && b.started) CallLogged(b, "Update");
			// Bodies here only move by velocity times the frame's delta, and only after Update,
			// with no FixedUpdate calls; Unity steps physics at a fixed rate before Update and
			// applies gravity, drag and collisions.
			foreach (GameObject go in SceneObjects())
			{
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body != null && !body.isKinematic && go.activeInHierarchy)
					go.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			}
			// Each routine resumes at most once a frame; one waiting on a routine that ends resumes in the same frame.
			HashSet<Coroutine> resumed = new HashSet<Coroutine>();
			for (bool again = true; again; )
			{
				again = false;
				foreach (Coroutine c in coroutines.ToList())
					if (!c.done && !resumed.Contains(c) && c.Ready)
					{
						resumed.Add(c);
						again = true;
						try { c.MoveNext(); }
						catch (Exception e) { c.done = true; Debug.LogError(e.ToString()); }
					}
			}
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour b in scripts)
				if (b.onEnabled && b.started) CallLogged(b, "LateUpdate");
			// Destroys asked for by OnDestroy are carried out in the same frame.
			for (int i = pendingDestroys.FindIndex(p => p.Value <= Time.time); i >= 0; i = pendingDestroys.FindIndex(p => p.Value <= Time.time))
			{
				Object dying = pendingDestroys[i].Key;
				pendingDestroys.RemoveAt(i);
				dying.DestroyNow();
			}
			Input.EndFrame();
		}

		public static void RunFrames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++) RunFrame(deltaTime);
		}

		public static void RunFor(float seconds, float deltaTime = 1f / 60f)
		{
			int frames = (int)System.Math.Ceiling(seconds / deltaTime - 0.001);
			RunFrames(frames, deltaTime);
		}

		public static void SetInput(Vector3 mousePosition, bool fire1Up = false, bool escapeDown = false)
		{
			Input.mousePosition = mousePosition;
			Input.fire1Up = fire1Up;
			Input.escapeDown = escapeDown;
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		public static void Clear()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
			pendingDestroys.Clear();
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			PlayerPrefs.Unload();
			OpenedUrls.Clear();
			QuitRequested = false;
			AudioListener.volume = 1f;
			Application.targetFrameRate = -1;
		}

		internal static List<GameObject> SceneObjects() { return objects.Where(go => go.InScene).ToList(); }

		// Brings a script's state in line with its object: Awake, OnEnable, OnDisable, OnDestroy and coroutines.
		internal static void Refresh(MonoBehaviour b)
		{
			bool live = !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
			if (live && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			live = !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy;
			bool on = live && b.enabledSelf;
			if (on != b.onEnabled) { b.onEnabled = on; Call(b, on ? "OnEnable" : "OnDisable"); }
			if (!live) b.StopRoutines();
			if (b.destroyed && b.awoken) { b.awoken = false; Call(b, "OnDestroy"); }
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
		}

		// Calls a message on a script by reflection, private and inherited methods included.
		// As in Unity, an error in one script's message is logged and the frame goes on.
		static void CallLogged(MonoBehaviour b, string name)
		{
			try { Call(b, name); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
		}

		internal static void Call(MonoBehaviour b, string name, object value = null)
		{
			MethodInfo m;
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value))
			{
				Debug.LogError("Failed to call function " + name + " of class " + type.Name + ": wrong argument type");
				return;
			}
			object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new[] { value }, null);
			if (result is IEnumerator && name == "Start") b.StartCoroutine((IEnumerator)result);
		}
	}
}
