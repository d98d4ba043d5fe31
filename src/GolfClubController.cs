/*
 * A golf club that plays its attached AudioSource when it strikes the player faster than 5 units
 * per second and the sound is not already playing.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GolfClubController : WeaponController
{
	private DateTime nextAudioPlayTime;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.GolfClub;
	}
	
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (gameObject.rigidbody2D.velocity.magnitude > 5 && other.gameObject.tag == "Player" && !audio.isPlaying)
			audio.Play();
	}
}
