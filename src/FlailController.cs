/*
 * A flail on a hinged hook in which the ball does the hitting. Collisions on the ball reach this
 * class through the forwarded contact callbacks and are handled like its own. Player hits deal a
 * fixed 1 damage, at most once every 0.3 seconds. Hitting the bounds plays soundOnCollision, and
 * fast spinning plays the attached AudioSource at jittered intervals.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FlailController : FlippingWeaponController, IContactDelegate2DCollision
{
	public AudioClip soundOnCollision;
	public GameObject ball;

	private float originalLocalScaleX;
	private DateTime nextAudioPlayTime;
	private DateTime nextPossibleDamage;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Flail;
	}
	
	protected override void Awake()
	{
		base.Awake();
		originalLocalScaleX = transform.localScale.x;
	}
	
	protected override void CreateHook()
	{
		base.CreateHook();
		HingeJoint2D joint = hook.GetComponent<HingeJoint2D>();
		joint.useLimits = true;
		JointAngleLimits2D limits = new JointAngleLimits2D();
		// The hinge starts limited to a one-degree window between -31 and -30 degrees, and
		// UpdateTransform switches the sign to match the side of target.
		limits.min = -31f;
		limits.max = -30f;
		joint.limits = limits;
	}
	
	protected override void OnMouseDown()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
			return;
	
		base.OnMouseDown();
		Vector3 rotation = transform.localEulerAngles;
		rotation.z = 0f;
		transform.localEulerAngles = rotation;
	}
	
	protected override void UpdateTransform()
	{
		Vector3 relativePosition = transform.position - target.transform.position;
		Vector3 newScale = transform.localScale;
		newScale.x = originalLocalScaleX * (relativePosition.x < 0f ? -1 : 1);
		JointAngleLimits2D limits = new JointAngleLimits2D();
		if (relativePosition.x > 0f)
		{
			limits.min = 30f;
			limits.max = 31f;
		}
		else
		{
			limits.min = -31f;
			limits.max = -30f;
		}
		HingeJoint2D joint = hook.GetComponent<HingeJoint2D>();
		joint.limits = limits;
	}
	
	protected override void Update()
	{
		base.Update();
		if (Mathf.Abs(rigidbody2D.angularVelocity) > 200f && !audio.isPlaying && DateTime.Now > nextAudioPlayTime)
		{
			audio.Play();
			// Random.Range(-1, 1) on ints returns -1 or 0, so the next play is allowed 0 or 1
			// second later.
			nextAudioPlayTime = DateTime.Now.AddSeconds((double)(1 + UnityEngine.Random.Range(-1, 1)));
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		Debug.Log(collision.gameObject.tag);
		if (collision.gameObject.tag == "Bounds")
		{
			AudioSource.PlayClipAtPoint(soundOnCollision, Vector3.zero);
		}
		if (collision.gameObject.tag == "Player")
		{
			if (DateTime.Now < nextPossibleDamage)
				return;
			// Each accepted hit moves the next allowed hit 0.3 seconds ahead, so contacts in
			// between do nothing.
			nextPossibleDamage = DateTime.Now.AddSeconds(0.3f);
			baddie.Hit(collision.gameObject, Vector2.zero, 1f, soundOnHit, this);
		}
	}
	
	public void ForwardedOnCollisionEnter2D(GameObject o, Collision2D c)
	{
		// Only collisions reported for the ball count; other forwarded objects are ignored.
		if (o == ball)
			OnCollisionEnter2D(c);
	}
	
	public void ForwardedOnCollisionStay2D(GameObject o, Collision2D c)
	{
	}
	
	public void ForwardedOnCollisionExit2D(GameObject o, Collision2D c)
	{
	}
}
