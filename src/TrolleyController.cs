/*
 * A trolley weapon that mirrors itself each frame to face its target horizontally. It plays its
 * AudioSource clip on collisions while moving faster than 2 units per second, limited by a random
 * wait between sounds.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class TrolleyController : FlippingWeaponController {
	float originalLocalScaleX;
	System.DateTime nextAudioPlayTime;

	protected override void InitWeaponType () {
		weaponType = WeaponType.Trolley;
	}

	protected override void Awake () {
		base.Awake();
		// Recorded before any mirroring, so flips are computed from the unflipped width.
		originalLocalScaleX = transform.localScale.x;
	}

	void OnCollisionEnter2D (Collision2D other) {
		if (gameObject.rigidbody2D.velocity.magnitude > 2 && !audio.isPlaying && System.DateTime.Now > nextAudioPlayTime) {
			audio.Play();
			// The wait lies between -0.15 and 0.85 seconds, so sometimes the next impact sound is
			// allowed at once.
			nextAudioPlayTime = System.DateTime.Now.AddSeconds(0.35f + Random.Range(-0.5f, 0.5f));
		}
	}
	protected override void Update () {
		base.Update();
		UpdateTransform();
	}

	protected override void UpdateTransform () {
		Vector3 vectorToTarget = transform.position - target.transform.position;
		Vector3 targetScale = transform.localScale;

		// flip (mirror) the object if necessary
		targetScale.x = originalLocalScaleX * (vectorToTarget.x < 0 ? -1 : 1);
		// Example: a trolley at x 2 with its target at x 5 gives -3, so scale x becomes
		// -originalLocalScaleX.
		if (targetScale.x != transform.localScale.x)
		{
			transform.localScale = targetScale;
		}
	}
}
