/*
 * When its animation event fires, the bomb splits into grenadesProduced GrenadeController copies.
 * Each copy gets a random velocity and is given this bomb's baddie, hit sound and baddie.body as
 * its target. The bomb then spawns the explosion effect, plays the sound and destroys itself.
 */
using System;
using UnityEngine;

public class ClusterBombController : WeaponController
{
	[SerializeField]
	private GameObject grenadePrefab;
	[SerializeField]
	private int grenadesProduced;
	[SerializeField]
	private float maxGrenadeSpeed;
	public ParticleSystem explosion;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.ClusterBomb;
	}
	
	private void OnAnimationEvent()
	{
		for (int i = 0; i < grenadesProduced; i++)
		{
			GameObject grenade = (GameObject)Instantiate(grenadePrefab, transform.position, transform.rotation);
			// Each axis is drawn on its own, so the velocities fill a square up to maxGrenadeSpeed
			// on each side, not a circle.
			grenade.rigidbody2D.velocity = new Vector2(UnityEngine.Random.Range(-maxGrenadeSpeed, maxGrenadeSpeed), UnityEngine.Random.Range(-maxGrenadeSpeed, maxGrenadeSpeed));
			GrenadeController grenadeController = grenade.GetComponent<GrenadeController>();
			grenadeController.baddie = baddie;
			grenadeController.soundOnHit = soundOnHit;
			grenadeController.target = baddie.body;
		}
		Instantiate(explosion, transform.position, transform.rotation);
		AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
		Destroy(gameObject);
	}
}
