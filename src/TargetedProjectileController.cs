/*
 * Fires a projectile straight at a target: assigning target sets the velocity once to speed along
 * the current direction, with no later steering.
 */
using UnityEngine;

public class TargetedProjectileController : WeaponController {
  public float speed;

  protected GameObject _target;
  public GameObject target { 
    set {
      _target = value;
      Vector2 v = (Vector2)(target.transform.position - transform.position);
      v.Normalize();
      rigidbody2D.velocity = v*speed;
    }
    get { return _target; }
  }

	protected override void Update () {
		base.Update();
	}
}
