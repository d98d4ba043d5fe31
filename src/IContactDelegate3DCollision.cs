using UnityEngine;

/// <summary>
/// Receives the 3D collision messages a ContactDelegator forwards, with the object that got them.
/// </summary>
public interface IContactDelegate3DCollision
{
	void ForwardedOnCollisionEnter(GameObject o, Collision c);
	void ForwardedOnCollisionStay(GameObject o, Collision c);
	void ForwardedOnCollisionExit(GameObject o, Collision c);
}
