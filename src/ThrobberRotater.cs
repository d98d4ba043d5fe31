/*
 * Turns the object by fixed degrees each frame, so its speed follows the frame rate.
 */
using UnityEngine;

public class ThrobberRotater : MonoBehaviour {
	public float xSpeed;
	public float ySpeed;
	public float zSpeed = -6f;
	
	void Update () {
		transform.Rotate(new Vector3(this.xSpeed, this.ySpeed, this.zSpeed));
	}
}
