using UnityEngine;

/// <summary>
/// Receives the 3D trigger messages a ContactDelegator forwards, with the object that got them.
/// </summary>
public interface IContactDelegate3DTrigger
{
	void ForwardedOnTriggerEnter(GameObject o, Collider c);
	void ForwardedOnTriggerStay(GameObject o, Collider c);
	void ForwardedOnTriggerExit(GameObject o, Collider c);
}
