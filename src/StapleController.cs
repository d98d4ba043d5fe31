/*
 * A staple bullet that sticks into the first player it hits. It deals bulletPower damage with
 * knockback, stops its physics and becomes a child of that player. Every frame it then pins its
 * local position and rotation, so it moves with the player.
 */
using UnityEngine;

public class StapleController : BulletController {
	GameObject lastHitObject;
	bool damageDone;
	Vector3 fixedPosition;
	Quaternion fixedRotation;

	protected override void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "Player" && !damageDone) {
			damageDone = true;
			// Must be set before DeleteBullet, which parents the staple to this object.
			lastHitObject = other.gameObject;
			DeleteBullet();
			fixedPosition = transform.localPosition;
			fixedRotation = transform.localRotation;
			float angle = transform.eulerAngles.z;
			angle *= Mathf.Deg2Rad;
			// The knockback runs against the staple's facing: with bulletPower 1 and angle 0 it is
			// (-20, 0).
			float power = -20*bulletPower;
			Vector2 wind = new Vector2(Mathf.Cos(angle)*power, Mathf.Sin(angle)*power);
			baddie.Hit(other.gameObject, wind, bulletPower, soundOnHit, _weapon);
		}
	}

	void Update () {
		if (damageDone) {
			transform.localPosition = fixedPosition;
			transform.localRotation = fixedRotation;
		}
	}

	protected override void DeleteBullet () {
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.isKinematic = true;
		gameObject.transform.parent = lastHitObject.transform;
	}
}
