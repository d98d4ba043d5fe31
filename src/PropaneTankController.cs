/*
 * Tank hit by bullets: the first bullet starts its leak particles and sound, the second and later
 * ones call Explode. Hard impacts, relative speed over 2, play a clank.
 */
using UnityEngine;

public class PropaneTankController : ExplosiveWeaponController
{
	private int numberOfTimesHit;
	public ParticleSystem[] particles;
	public AudioClip soundOnHitByBullet;
	public AudioSource hit;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.PropaneTank;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.GetComponent<BulletController>() != null)
		{
			AudioSource.PlayClipAtPoint(soundOnHitByBullet, Vector3.zero);
			numberOfTimesHit++;
			if (numberOfTimesHit == 1)
			{
				Leak();
			    audio.Play();
		    }
			else
			{
				Explode();
			}
			// The bullet is removed whether it caused a leak or an explosion.
			Destroy(other.gameObject);
		}
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.relativeVelocity.sqrMagnitude > 4f && !hit.isPlaying)
		{
			hit.Play();
		}
	}

	private void Leak()
	{
		foreach (ParticleSystem p in particles)
		{
			p.enableEmission = true;
		}
	}
}
