/*
 * Thrown snowball that spins 360 degrees per second and, on touching a Player-tagged object, hits
 * the baddie's target with no force, spawns a splash and destroys itself.
 */
using UnityEngine;

public class SnowballController : TargetedProjectileController
{
    public ParticleSystem splashParticles;
	public AudioClip throwSound;

    protected override void InitWeaponType()
	{
		weaponType = WeaponType.Snowball;
	}

	protected override void Awake()
	{
		base.Awake();

		AudioSource.PlayClipAtPoint(throwSound, Vector3.zero);
	}

	protected override void Update()
	{
		base.Update();
        
		transform.Rotate(new Vector3 (0, 0, 360) * Time.deltaTime);   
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
        ParticleSystem newSplash = (ParticleSystem)Instantiate(splashParticles, transform.position, transform.rotation);
	    // The splash inherits the snowball's velocity so it keeps moving along the throw.
	    newSplash.rigidbody2D.velocity = rigidbody2D.velocity;
        Destroy(gameObject);
	}
}
