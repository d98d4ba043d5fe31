/*
 * An immutable touch record. It copies a UnityEngine.Touch or takes explicit values, so other
 * input can be described in the same form.
 */
using UnityEngine;

public struct tk2dUITouch
{
	public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime)
	{
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;
	}
	
	public tk2dUITouch(UnityEngine.Touch touch)
	{
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
	}
	
	/// <summary>
	/// These values are set only by the two constructors.
	/// </summary>
	public TouchPhase phase { get; private set; }
	public int fingerId { get; private set; }
	public Vector2 position { get; private set; }
	public Vector2 deltaPosition { get; private set; }
	public float deltaTime { get; private set; }
	public const int MOUSE_POINTER_FINGER_ID = 9999;
	
	public override string ToString()
	{
		// Returns phase, fingerId, position, deltaPosition and deltaTime, comma-separated, in that
		// order.
		return phase.ToString() + "," + 
			fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}
}
