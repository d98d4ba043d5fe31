/*
 * A homing projectile that turns toward _target each frame by easing its angle, moves at speed
 * along that heading, and mirrors its sprite by side. When it touches the player, it damages
 * baddie, spawns both feather particle systems, plays soundOnExplode and destroys itself.
 */
using System;
using UnityEngine;

public class HomingChickenController : TargetedProjectileController
{
	public ParticleSystem featherParticles1;
	public ParticleSystem featherParticles2;
	public ParticleSystem explosionParticles;
	public AudioClip soundOnExplode;
	
	protected float originalLocalScaleY;
	private int angleOffset;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.HomingChicken;
	}
	
	protected override void Awake()
	{
		base.Awake();
		originalLocalScaleY = transform.localScale.y;
		// A random starting heading makes each chicken curve in along a different path.
		transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
	}
	
	protected override void Update()
	{
		Vector3 relativePosition = transform.position - _target.transform.position;
		float angle = Mathf.Atan2(relativePosition.y, relativePosition.x) * 57.29578f;
		float currentAngle = transform.localEulerAngles.z;
		// LerpAngle takes the shorter way round and closes 1.8 * deltaTime of the gap each frame,
		// which at 60 fps is about 3% per frame.
		float newAngle = Mathf.LerpAngle(currentAngle, angle, Time.deltaTime * 1.8f);
		transform.localRotation = Quaternion.Euler(0f, 0f, newAngle);
		
		Vector3 newScale = transform.localScale;
		newScale.y = originalLocalScaleY * (relativePosition.x < 0f ? -1 : 1);
		if (newScale.y != transform.localScale.y)
		{
			transform.localScale = newScale;
		}
		// The angle points from _target toward the chicken, so the minus sign sends it toward
		// _target. 0.0174532924 converts degrees to radians.
		float x = -speed * Mathf.Cos(transform.localEulerAngles.z * 0.0174532924f);
		float y = -speed * Mathf.Sin(transform.localEulerAngles.z * 0.0174532924f);
		rigidbody2D.velocity = new Vector2(x, y);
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
		ParticleSystem particle1 = (ParticleSystem)Instantiate(featherParticles1, transform.position, transform.rotation);
		ParticleSystem particle2 = (ParticleSystem)Instantiate(featherParticles2, transform.position, transform.rotation);
		AudioSource.PlayClipAtPoint(soundOnExplode, Vector3.zero);
		Destroy(gameObject);
	}
}
