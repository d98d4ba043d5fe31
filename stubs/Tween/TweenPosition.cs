// Stand-in for the tween add-on's TweenPosition and EventDelegate: moves localPosition between from and to over duration, then runs the onFinished callbacks.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	private MonoBehaviour target;
	private string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (target != null)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(target, null);
		}
	}
}

public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float factor;
	private float direction = 1f;
	private float lastRealTime;

	public void PlayForward() { Play(1f); }
	public void PlayReverse() { Play(-1f); }

	private void Play(float forward)
	{
		direction = forward;
		lastRealTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	void Start()
	{
		lastRealTime = Time.realtimeSinceStartup;
	}

	// Runs while enabled; at either end it stops and runs the finished callbacks.
	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;
		factor += duration > 0f ? direction * delta / duration : direction;
		bool finished = direction > 0f ? factor >= 1f : factor <= 0f;
		factor = Mathf.Max(0f, Mathf.Min(1f, factor));
		// Always linear; the add-on's TweenPosition also shapes the motion with an animation curve
		// and can loop or ping-pong.
		transform.localPosition = from * (1f - factor) + to * factor;
		if (finished)
		{
			enabled = false;
			foreach (EventDelegate callback in onFinished.ToArray())
				callback.Execute();
		}
	}
}
