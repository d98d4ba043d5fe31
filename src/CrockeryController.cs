/*
 * A thrown piece of crockery that shows a random sprite frame, damages the player on contact and
 * shatters into one of two particle sets.
 */
using System;
using UnityEngine;

public class CrockeryController : TargetedProjectileController
{
	[SerializeField]
	private tk2dSpriteAnimator animator;
	[SerializeField]
	private ParticleSystem[] particlesForCrockery1;
	
	[SerializeField]
	private ParticleSystem[] particlesForCrockery2;
	private int index;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Crockery;
	}
	
	protected override void Awake()
	{
		base.Awake();
		animator.Play();
		// Random.Range with int bounds leaves out the upper bound, so index is a valid frame from
		// 0 to frames.Length - 1.
		index = UnityEngine.Random.Range(0, animator.CurrentClip.frames.Length);
		animator.SetFrame(index);
		animator.Stop();
	}
	
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			baddie.Hit(target, Vector2.zero, weaponDamage, soundOnHit, this);
			Explode();
		}
	}
	
	private void Explode()
	{
		ParticleSystem[] particles = particlesForCrockery1;
		// Only frame index 1 uses the second particle set; every other frame uses the first.
		if (index == 1)
			particles = particlesForCrockery2;
		foreach (ParticleSystem particle in particles)
		{
			ParticleSystem p = (ParticleSystem)Instantiate(particle, transform.position, transform.rotation);
			p.rigidbody2D.velocity = rigidbody2D.velocity;
			Destroy(gameObject);
		}
	}
}
