/*
 * Sword the player drags to hit Player-tagged objects. While held, its animator runs and the
 * listed colliders become triggers, so contact reaches OnTriggerEnter2D and calls baddie.Hit with
 * no knockback; release turns both back. The swish sound starts above speed 2, and the blade flips
 * and plays an attack clip whenever the target crosses to its other side.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class KatanaController : FlippingWeaponController
{
	public Collider2D[] collidersToMakeTriggerWhileDragging;
	public Animator animator;
	private float originalLocalScaleX;
	public AudioClip soundOnCollision;
	public AudioSource hitAudioPlayer;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Katana;	
	}

	protected override void Awake()
	{
		base.Awake();

		originalLocalScaleX = transform.localScale.x;
	}

	protected override void Update()
	{
        base.Update();

        if (Mathf.Abs(rigidbody2D.velocity.magnitude) > 2f && !audio.isPlaying) {
            audio.Play();
        }
	}

	protected override void UpdateTransform()
	{
		Vector3 relativePositionOfTarget = (transform.position - target.transform.position);
		Vector3 newLocalScale = transform.localScale;
		newLocalScale.x = originalLocalScaleX*(relativePositionOfTarget.x < 0 ? -1 : 1);
		// Scale is written and a clip played only when the facing changes; e.g. the target moving
		// from the blade's left to its right makes the x offset negative, negates x, and plays
		// KatanaAttack2.
		if (newLocalScale.x != transform.localScale.x ||
			newLocalScale.y != transform.localScale.y)
		{
			transform.localScale = newLocalScale;
			animator.Play(newLocalScale.x > 0 ? "KatanaAttack1" : "KatanaAttack2");
		}
	}

	public override void PickUp()
	{
		base.PickUp();
		animator.enabled = true;
		foreach (Collider2D col in collidersToMakeTriggerWhileDragging)
		{
			col.isTrigger = true;
		}
	}

	public override void Release()
	{
		base.Release();
	    animator.enabled = false;
		foreach (Collider2D col in collidersToMakeTriggerWhileDragging)
		{
			col.isTrigger = false;
		}
	}

    protected override void OnMouseDown()
    {
		// A touch already absorbed elsewhere leaves the drag state as it is.
		if (TouchAbsorber.TouchWasAbsorbed)
		{
			return;
		}
		
        base.OnMouseDown();
        // PickUp runs after the base handler, so the trigger switch follows each accepted press.
        PickUp();
    }
	
    protected override void OnMouseUp()
    {
		if (TouchAbsorber.TouchWasAbsorbed)
		{
			return;
		}
		
        base.OnMouseUp();
        Release();
    }
	
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Bounds" && !hitAudioPlayer.isPlaying)
		{
			hitAudioPlayer.Play();
        }
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			baddie.Hit(other.gameObject, Vector2.zero, weaponDamage, null, this);
		}
	}
	
	private void PlaySound()
	{
		AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
	}
}
