/*
 * Thrown blade that sticks in what it hits: setting target aims and launches it, and the first
 * Player-tagged collision deals one hit, disables its colliders, parents it to that object and
 * fades it over 2 s. Afterwards Update pins its local pose so it rides along.
 */
using System;
using UnityEngine;

public class SaiController : TargetedProjectileController
{
	public AudioClip throwSound;

    private bool damageDone;

    private Vector3 fixedPosition;
    private Quaternion fixedRotation;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Sai;
	}

    public new GameObject target
    {
        get { return _target; }
        set
        {
            _target = value;
            // Reads the value just stored; the angle is Atan2 of the offset, e.g. (1, 1) gives 45
            // degrees, and velocity is the unit offset times speed.
            Vector2 move = (Vector2) (target.transform.position - transform.position);
            transform.localEulerAngles = new Vector3(0,0,Mathf.Atan2(move.y, move.x)*Mathf.Rad2Deg);
            move.Normalize();
            rigidbody2D.velocity = move * speed;
        }
    }

	protected override void Awake()
	{
		base.Awake();

		AudioSource.PlayClipAtPoint(throwSound, Vector3.zero);
	}

    protected override void Update()
    {
        base.Update();

        if (damageDone)
        {
            transform.localPosition = fixedPosition;
            transform.localRotation = fixedRotation;
        }
    }


    private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player" && !damageDone)
		{
			baddie.Hit(other.gameObject, Vector2.zero, weaponDamage, soundOnHit, this);

			damageDone = true;
            
            var content = GetComponents<Collider2D>();
            foreach (var collider2D in content)
            {
                collider2D.enabled = false;
            }
            transform.parent = other.gameObject.transform;
		    fixedPosition = transform.localPosition;
	        fixedRotation = transform.localRotation;
            StartCoroutine(FadeOut(2));
		}
	}
}
