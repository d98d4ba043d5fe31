/*
 * A hammer that swings only while it is held. PickUp starts its Animator and looping hit sound and
 * turns its colliders into triggers, and Release undoes all three. A trigger contact with the
 * player while the Animator is running hits baddie and arms a squeak, which PlaySqueak plays once
 * and then disarms.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class HammerController : FlippingWeaponController
{
	public Animator animator;
	private Collider2D[] colliders;
	private float originalLocalScaleX;
	public AudioClip squeakSound;
	private bool playSound;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Hammer;
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The colliders are cached so PickUp and Release can switch isTrigger on every one of
		// them.
		colliders = GetComponents<Collider2D>();
		originalLocalScaleX = transform.localScale.x;
	}
	
	protected override void Start()
	{
		base.Start();
		animator.enabled = false;
		audio.loop = true;
		audio.clip = soundOnHit;
	}
	
	public override void PickUp()
	{
		base.PickUp();
		animator.enabled = true;
		audio.Play();
		foreach (Collider2D collider in colliders)
		{
			collider.isTrigger = true;
		}
	}
	
	public override void Release()
	{
		base.Release();
		animator.enabled = false;
		audio.Stop();
		foreach (Collider2D collider in colliders)
		{
			collider.isTrigger = false;
		}
	}
	
	protected override void OnMouseDown()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;
		
		base.OnMouseDown();
		PickUp();
	}
	
	protected override void OnMouseUp()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;
	
		base.OnMouseUp();
		Release();
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player" && animator.enabled)
		{
			playSound = true;
			baddie.Hit(other.gameObject, rigidbody2D.velocity * rigidbody2D.mass, weaponDamage, null, this);
		}
	}
	
	protected override void UpdateTransform()
	{
		Vector3 relativePosition = transform.position - target.transform.position;
		Vector3 newScale = transform.localScale;
		// Scale x turns negative when the hammer is to the right of target.
		newScale.x = originalLocalScaleX * (relativePosition.x > 0f ? -1 : 1);
		if (newScale.x != transform.localScale.x || newScale.y != transform.localScale.y)
		{
			transform.localScale = newScale;
			// The attack clip restarts only when the facing changes, and it picks the clip for the
			// new side.
			animator.Play(newScale.x > 0f ? "HammerAttack1" : "HammerAttack2");
		}
	}

	public void PlaySqueak()
	{
		if (playSound)
		{
			AudioSource.PlayClipAtPoint(squeakSound, Vector3.zero);
			playSound = false;
		}
	}
}
