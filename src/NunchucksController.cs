/*
 * One end of a nunchuck pair that plays its swing sound at speeds over 10, a clip at the world
 * origin on hitting Bounds, and hitSource on touching a Player-tagged object.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class NunchucksController : WeaponController
{
	private DateTime nextAudioPlayTime;
	private bool released;
	public NunchucksController otherEnd;
	public AudioSource hitSource;

	public AudioClip soundOnCollision;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Nunchucks;
	}

	protected override void Update()
	{
        base.Update();

        if (gameObject.rigidbody2D.velocity.magnitude > 10f && !audio.isPlaying) {
            audio.Play();
        }
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Bounds")
		{
			AudioSource.PlayClipAtPoint(soundOnCollision, Vector3.zero);
		}
		
		if (other.gameObject.tag == "Player" && !hitSource.isPlaying)
		{
			hitSource.Play();
		}
	}
}
