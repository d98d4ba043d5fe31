/*
 * A grenade spawned by ClusterBombController. It explodes when its randomised timer runs out, or
 * on any collision while moving faster than explodeVelocity. The explosion pushes target with
 * power that falls linearly to zero at maxDistanceOfEffect, spawns the effect and destroys the
 * grenade.
 */
using System;
using UnityEngine;

public class GrenadeController : MonoBehaviour
{
	public BaddieController baddie;
	public GameObject target;
	[SerializeField]
	private float weaponDamage;
	[SerializeField]
	private float explodeTime;
	[SerializeField]
	private float explodeTimeVariance;
	[SerializeField]
	private float explosionPower;
	[SerializeField]
	private float maxDistanceOfEffect;
	[SerializeField]
	private float explodeVelocity;
	
	public AudioClip soundOnHit;
	public ParticleSystem bombExplosion;
	private float absoluteExplodeTime;
	
	private void Start()
	{
		// Example: an explodeTime of 2 and a variance of 0.5 give a fuse of between 1.5 and 2.5
		// seconds after Start.
		absoluteExplodeTime = Time.time + explodeTime + UnityEngine.Random.Range(-explodeTimeVariance, explodeTimeVariance);
	}
	
	private void Update()
	{
		if (Time.time > absoluteExplodeTime)
		{
			Explode();
		}
	}
	
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (rigidbody2D.velocity.magnitude > explodeVelocity)
		{
			Explode();
		}
	}
	
	private void Explode()
	{
		Vector3 position = target.transform.position;
		Vector3 position2 = gameObject.transform.position;
		Vector3 vector = position - position2;
		Vector2 vector2 = new Vector2(vector.x, vector.y);
		float currentPower = Mathf.Max(0f, maxDistanceOfEffect - vector2.magnitude) * explosionPower;
		AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
		if (currentPower > 0f)
		{
			GameObject weaponObject = new GameObject();
			// A temporary object carrying a ClusterBombController is passed to Hit as the weapon
			// and destroyed right after the call.
			WeaponController weaponController = weaponObject.AddComponent<ClusterBombController>();
			baddie.Hit(target, currentPower * vector2.normalized, weaponDamage, null, weaponController);
			Destroy(weaponObject);
		}
		Instantiate(bombExplosion, transform.position, transform.rotation);
		Destroy(gameObject);
		
	}
}
