/*
 * Bat that plays its collision sound on hitting a wall, or on hitting a player while moving faster
 * than 5 units per second.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class BaseballBatController : WeaponController {

	private float originalLocalScaleX;

	public AudioClip soundOnCollision;

	protected override void InitWeaponType() {
		weaponType = WeaponType.BaseballBat;
	}

	void OnCollisionEnter2D(Collision2D other) {

		if (other.gameObject.tag == "Bounds") {
			// The isPlaying checks keep repeated contacts from restarting a sound that is already
			// playing.
			if (!audio.isPlaying) {
				audio.Play();
			}
		}

		if (gameObject.rigidbody2D.velocity.magnitude > 5) {
			if (other.gameObject.tag == "Player" && !audio.isPlaying) {
				audio.Play();
			}
		}

	}
}
