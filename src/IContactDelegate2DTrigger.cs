using UnityEngine;

/// <summary>
/// Receives the 2D trigger messages a ContactDelegator forwards, with the object that got them.
/// </summary>
public interface IContactDelegate2DTrigger
{
	void ForwardedOnTriggerEnter2D(GameObject o, Collider2D c);
	void ForwardedOnTriggerStay2D(GameObject o, Collider2D c);
	void ForwardedOnTriggerExit2D(GameObject o, Collider2D c);
}
