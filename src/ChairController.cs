/*
 * A chair that can be dragged and swung at the player, breaking down step by step as it lands
 * hits. Start freezes the break clip on its first frame. Each accepted player collision runs
 * DelayAttack, which counts hits and, every hitsRequiredToDegrade hits, moves the chair to its
 * next break frame. Once the frames run out, the chair fades away. While the chair is dragged,
 * UpdateTransform mirrors the sprite and holds the hook's hinge in a one-degree window whose sign
 * follows which side of target the chair is on.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ChairController : FlippingWeaponController
{
	public Animator animator;
	public tk2dSpriteAnimator chairStateAnimator;
	private int numberOfAttacks;
	public int hitsRequiredToDegrade = 10;
	private int currentFrame;
	private bool isDestroyed;
	private float originalLocalScaleX;
	private bool canAttack = true;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Chair;
	}
	
	protected override void Awake()
	{
		base.Awake();
		originalLocalScaleX = transform.localScale.x;
	}
	
	protected override void Start()
	{
		base.Start();
		animator.enabled = false;
		// Frame 0 is the starting state, and pausing stops the clip so DelayAttack can step
		// through the frames by hand.
		chairStateAnimator.Play("Break");
		chairStateAnimator.SetFrame(0);
		chairStateAnimator.Pause();
	}
	
	protected override void OnMouseDown()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;
		
		// A chair that has fully broken can no longer be picked up.
		if (isDestroyed)
			return;
		
		base.OnMouseDown();
	}
	
	protected override void OnMouseUp()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;
		
		base.OnMouseUp();
	}
	
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			// Contacts that arrive during the 0.6 second lockout are ignored entirely, with no
			// damage and no count.
			if (!canAttack)
				return;
			StartCoroutine(DelayAttack());
			baddie.Hit(other.gameObject, rigidbody2D.velocity * rigidbody2D.mass, weaponDamage, soundOnHit, this);
		}
		else if (other.gameObject.tag == "Bounds")
		{
			if (!audio.isPlaying)
				audio.Play();
		}
	}
	
	private IEnumerator DelayAttack()
	{
		numberOfAttacks++;
		// Example with the default of 10 and a clip of 4 frames: hits 10, 20 and 30 show frames 1,
		// 2 and 3, and the 40th hit starts the fade.
		if (numberOfAttacks >= hitsRequiredToDegrade)
		{
			int numberOfFrames = chairStateAnimator.CurrentClip.frames.Length;
			currentFrame ++;
			if (currentFrame >= numberOfFrames)
			{
				StartCoroutine(FadeOut(2f));
				// Dragging stops, so UpdateTransform no longer steers the fading chair.
				isDragging = false;
			}
			else
			{
				chairStateAnimator.SetFrame(currentFrame);
			}
			numberOfAttacks = 0;
		}
		// canAttack is cleared at once, so other contacts in the same frame are not counted.
		canAttack = false;
		yield return new WaitForSeconds(0f);
		yield return new WaitForSeconds(0.6f);
		canAttack = true;
	}

	protected override void UpdateTransform()
	{
		if (isDragging)
		{
			Vector3 relativePosition = transform.position - target.transform.position;
			Vector3 newScale = transform.localScale;
			// The flip uses the scale captured in Awake, so flipping again and again never
			// compounds.
			newScale.x = originalLocalScaleX * (relativePosition.x < 0f ? -1 : 1);
			transform.localScale = newScale;

			JointAngleLimits2D limits = new JointAngleLimits2D();
			
			if (relativePosition.x > 0f)
			{
				limits.min = 20;
				limits.max = 21;
			}
			else
			{
				limits.min = -21;
				limits.max = -20;
			}
			HingeJoint2D joint = hook.GetComponent<HingeJoint2D>();
			joint.useLimits = true;
			joint.limits = limits;
		}
		else
		{
			HingeJoint2D joint = hook.GetComponent<HingeJoint2D>();
			joint.useLimits = false;
		}
	}
}
