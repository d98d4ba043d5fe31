/*
 * Dragged mower that hits Player-tagged objects on contact or while touching, with velocity times
 * mass as force, at most once every 0.3 s. Each frame it mirrors its y scale toward the target's
 * side and tilts within a 60 degree band.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LawnmowerController : FlippingWeaponController
{
	private float nextPossibleHitTime;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Lawnmower;
	}

	private void Hit(GameObject other)
	{
		if (Time.time < nextPossibleHitTime)
		{
			return;
		}

		nextPossibleHitTime = Time.time + .3f;
		baddie.Hit(other, rigidbody2D.velocity * rigidbody2D.mass, weaponDamage, soundOnHit, this);
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player" && isDragging)
		{
			Hit(other.gameObject);
		}
	}

	private void OnCollisionStay2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player" && isDragging)
		{
			Hit(other.gameObject);
		}
	}


	protected override void UpdateTransform()
	{
		Vector3 relativePositionOfTarget = (transform.position - target.transform.position);
		if (aimBehind)
		{
			// the lawnmower will always be aimed at the target always
			// otherwise dragging around it wont follow in the right direction
			// Figured it out through trial and error
			relativePositionOfTarget = (target.transform.position - transform.position);
		}

		
		Vector3 newLocalScale = transform.localScale;
		newLocalScale.y = originalLocalScaleY*(relativePositionOfTarget.x < 0 ? -1 : 1);
		if (newLocalScale.y != transform.localScale.y)
			transform.localScale = newLocalScale;

		// Tilt grows 20 degrees per unit of x offset; e.g. offset 3 gives 100, less 60 is 40 when
		// the y scale is positive, while offset -3 gives -20, kept within -60 to 0, then 160 when
		// negative.
		float angleInDegrees = (relativePositionOfTarget.x + 2f)*20;
		if (newLocalScale.y < 0)
		{
			angleInDegrees = Mathf.Min(angleInDegrees, 0);
			angleInDegrees = Mathf.Max(angleInDegrees, -60);
			angleInDegrees += 180;
		}
		else
		{
			angleInDegrees -= 60;
			angleInDegrees = Mathf.Max(angleInDegrees, 0);
			angleInDegrees = Mathf.Min(angleInDegrees, 60);
		}
		transform.localRotation = Quaternion.Euler(0, 0, angleInDegrees);
	}
}
