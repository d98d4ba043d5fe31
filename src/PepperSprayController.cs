/*
 * Spray that follows the mouse and, while any Player-tagged collider is inside its trigger, hits
 * the baddie every frame with no force. currentColliders tracks those colliders so crying starts
 * on entry and stops only when the last one leaves; blood stays hidden from the first entry until
 * the spray is destroyed on mouse release.
 */
using UnityEngine;
using System.Collections.Generic;

public class PepperSprayController : FlippingWeaponController
{
	[SerializeField]
	private ParticleSystem sprayParticles;
	public AudioClip spraySound;

	public float maxDistanceOfEffect = 1.5f;
	public float waterPower = .1f; // multiplier on the vector between target and water so that normalized vector measured in terms of pixels

    private HashSet<Collider2D> currentColliders = new HashSet< Collider2D>(); 


    protected override void InitWeaponType()
	{
		weaponType = WeaponType.PepperSpray;
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		audio.loop = true;
		audio.clip = spraySound;
		audio.Play();
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (Input.GetButtonUp("Fire1"))
		{
			rigidbody2D.velocity = Vector2.zero;
			Destroy(gameObject);
		}

		UpdateTransform();

		// One hit per frame, so damage per second scales with the frame rate.
		if (currentColliders.Count > 0)
		{
			baddie.Hit(target, Vector2.zero, weaponDamage, null, this);
		}
	}
	
	protected override void UpdateTransform()
	{
		base.UpdateTransform();
		
		Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePosition.z = -2f;
		
		transform.localPosition = mousePosition;
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
		    baddie.showBlood = false;
            currentColliders.Add(other);
            baddie.Cry(true);
		}
	}

    private void OnTriggerExit2D(Collider2D other)
    {
		if (other.gameObject.tag == "Player")
		{
            currentColliders.Remove(other);
            // With two Player colliders inside, one leaving keeps the crying on; the HashSet also
            // ignores a repeated Add of the same collider.
            if (currentColliders.Count == 0) {
                baddie.Cry(false);
            }
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        baddie.showBlood = true;
        baddie.Cry(false);
    }
}
