using UnityEngine;

/// <summary>
/// Receives the 2D collision messages a ContactDelegator forwards, with the object that got them.
/// </summary>
public interface IContactDelegate2DCollision
{
	void ForwardedOnCollisionEnter2D(GameObject o, Collision2D c);
	void ForwardedOnCollisionStay2D(GameObject o, Collision2D c);
	void ForwardedOnCollisionExit2D(GameObject o, Collision2D c);
}
