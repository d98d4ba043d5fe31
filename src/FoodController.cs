/*
 * A spinning food projectile whose foodType sets both its sprite frame and the weapon type it
 * reports. When it hits the player, it damages baddie, spawns every splash particle system
 * carrying the food's velocity, and destroys itself.
 */
using UnityEngine;

public class FoodController : TargetedProjectileController
{
	public FoodType foodType;
	[SerializeField]
	private tk2dSpriteAnimator animator;
	public ParticleSystem[] splashParticles;
	
	[SerializeField]
	protected override void InitWeaponType()
	{
		// Value 0 is Burger, Coconut maps to Coconut, anything else to Pineapple.
		weaponType = ((int)foodType != 0) ? ((foodType != FoodType.Coconut) ? WeaponType.Pineapple : WeaponType.Coconut) : WeaponType.Burger;
	}
	
	protected override void Awake()
	{
		base.Awake();
		animator.Play();
		int i = (int)foodType;
		// The enum's integer value is used as the frame index, so the enum order must match the
		// frame order in the clip.
		animator.SetFrame(i);
		animator.Stop();
	}
	
	protected override void Update()
	{
		// It turns 5 degrees per frame, so the spin speed depends on the frame rate.
		transform.Rotate(new Vector3(0f, 0f, 5f));
	}
	
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			baddie.Hit(target, Vector2.zero, weaponDamage, soundOnHit, this);
			Explode();
		}
	}
	
	protected virtual void Explode()
	{
		ParticleSystem[] array = splashParticles;
		for (int i = 0; i < array.Length; i++)
		{
			ParticleSystem particle = array[i];
			ParticleSystem particleSystem = (ParticleSystem)Instantiate(particle, transform.position, transform.rotation);
			particleSystem.rigidbody2D.velocity = rigidbody2D.velocity;
		}
		Destroy(gameObject);
	}
}
