/*
 * A timed bomb whose fuse restarts in Awake and on every frame it is dragged, so it explodes
 * fuseTime seconds after it was last held. Explode runs once per bomb. It pushes target with a
 * force that falls off with distance, hides the bomb, and after 0.1 seconds sets off other
 * explosive weapons in range from generator.weapons before removing itself.
 */
using System.Collections;
using UnityEngine;

public class ExplosiveWeaponController : WeaponController
{
	public GameObject target;
	public ParticleSystem bombExplosion;
	public float maxDistanceOfEffect = 3f;
	public float explosionPower = 4000f;
	public float fuseTime = 4f;
	private float explodeTime;
	public bool exploded;
	
	protected override void Awake()
	{
		base.Awake();
		explodeTime = Time.time + fuseTime;
	}
	
	protected override void Update()
	{
		base.Update();
		if (isDragging)
		{
			explodeTime = Time.time + fuseTime;
		}
		if (Time.time > explodeTime)
		{
			Explode();
		}
	}
	
	protected virtual void Explode()
	{
		if (exploded)
			return;
		exploded = true;
		AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
		CheckTarget(target);
		StartCoroutine(CheckNear());
		Vector3 position = transform.position;
		position.z -= 0.1f;
		Instantiate(bombExplosion, position, transform.rotation);
		
	}
	
	private bool CheckTarget(GameObject t)
	{
		if (t == null)
		{
			return false;
		}
		Vector3 position = t.transform.position;
		Vector3 position2 = gameObject.transform.position;
		Vector3 vector = position - position2;
		Vector2 vector2 = new Vector2(vector.x, vector.y);
		
		// Power drops linearly to zero at maxDistanceOfEffect. With the defaults of 3 and 4000, a
		// target 1 unit away gets (3 - 1) * 4000 = 8000, and a target 3 or more units away gets 0.
		float currentPower = Mathf.Max(0f, maxDistanceOfEffect - vector2.magnitude) * explosionPower;
		
		// Apply the force.
		if (currentPower > 0f)
		{
			if (t == target)
			{
				baddie.Hit(target, currentPower * vector2.normalized, weaponDamage, null, this);
			}
			else
			{
				ExplosiveWeaponController projectile = t.GetComponent<ExplosiveWeaponController>();
				if (projectile != null)
				{
					if (projectile.exploded)
					{
						return false;
					}
					// Returning true stops the scan in CheckNear, so each explosion sets off at
					// most one neighbour that has not yet exploded, and that neighbour then checks
					// its own neighbours.
					projectile.Explode();
					return true;
				}
			}
		}
		return false;
	}
	
	private IEnumerator CheckNear()
	{
		if (gameObject.renderer != null)
			gameObject.renderer.enabled = false;
		if (sprite != null && sprite.renderer != null)
		{
			sprite.renderer.enabled = false;
		}
		Destroy(gameObject, 2f);
		yield return new WaitForSeconds(0.1f);
		foreach (GameObject ge in generator.weapons)
		{
			if (CheckTarget(ge))
			{
				break;
			}
		}
		Destroy(gameObject);
		yield break;
	}
}
