// Stand-in for Unity's MonoBehaviour: scripts, their coroutines and the yield instructions they wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (destroyed || !gameObject.InScene || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(routine, this);
			routines.Add(c);
			EngineHost.coroutines.Add(c);
			c.MoveNext();
			return c;
		}

		internal void StopRoutines()
		{
			foreach (Coroutine c in routines) c.done = true;
			routines.Clear();
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running routine; resumed by the host's frames once what it waits on is over.
	public sealed class Coroutine
	{
		readonly IEnumerator routine;
		readonly MonoBehaviour owner;
		internal bool done;
		object waitingOn;
		int yieldFrame;
		float resumeTime;

		internal Coroutine(IEnumerator routine, MonoBehaviour owner) { this.routine = routine; this.owner = owner; }

		internal bool Ready
		{
			get
			{
				Coroutine inner = waitingOn as Coroutine;
				if (inner != null) return inner.done;
				return Time.frameCount > yieldFrame && Time.time >= resumeTime;
			}
		}

		internal void MoveNext()
		{
			if (done) return;
			if (!routine.MoveNext())
			{
				done = true;
				owner.routines.Remove(this);
				return;
			}
			waitingOn = routine.Current;
			yieldFrame = Time.frameCount;
			WaitForSeconds wait = waitingOn as WaitForSeconds;
			// Any other yielded value, null included, resumes on the next frame, so yield
			// instructions that Unity handles in their own way only wait one frame here.
			resumeTime = wait != null ? Time.time + wait.seconds : 0f;
		}
	}
}
