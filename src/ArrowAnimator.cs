/*
 * Bobs the object up to 0.2 units either side of its start position, along its up direction as
 * turned by its z angle.
 */
using UnityEngine;

public class ArrowAnimator : MonoBehaviour {

	Vector3 originalPosition;

	// Use this for initialization
	void Start () {
		originalPosition = gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

		float pulse = Mathf.Sin(Time.time * 3f) * 0.2f;
		Vector3 newPosition = originalPosition;
		float angle = gameObject.transform.localEulerAngles.z * Mathf.Deg2Rad;
		// At 90 degrees this moves it along negative x.
		newPosition.x -= pulse * Mathf.Sin(angle);
		newPosition.y += pulse * Mathf.Cos(angle);
		gameObject.transform.localPosition = newPosition;
	}
}
