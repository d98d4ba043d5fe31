/*
 * Chainsaw that idles with a looping sound and, while held, revs up, cuts players it overlaps and
 * shows sparks. Picking it up plays the rev sound and the Start animation, and a coroutine then
 * switches to Loop. Its listed colliders become triggers so they pass through other bodies.
 * Overlapping players are tracked in a set. The set decides the cut or idle sound and whether
 * sparks show, and each physics step of overlap deals a momentum-scaled hit. Release plays End,
 * hides sparks, restores solid colliders and frees rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[RequireComponent(typeof(AudioSource))]
public class ChainsawController : FlippingWeaponController {

	public GameObject sparks;
	public tk2dSpriteAnimator spriteAnimator;
	public tk2dSpriteAnimator sparksAnimator;

	public Collider2D[] collidersToMakeTriggersOnDrag;

	public AudioClip idleSound;
	public AudioClip cutSound;
	public AudioClip revSound;

	/// <summary>
	/// Player colliders currently overlapped. A non-empty set selects the cutting sound each frame.
	/// </summary>
	HashSet<Collider2D> currentColliders = new HashSet<Collider2D>();
	
	protected override void InitWeaponType() {
		weaponType = WeaponType.Chainsaw;
	}
	
	protected override void Awake() {
		base.Awake();

		audio.loop = true;
		audio.clip = idleSound;
		audio.Play();
	}
	
	protected override void Update() {
		base.Update();
		// play sounds
		if (currentColliders.Count > 0) {
			audio.clip = cutSound;
		}else {
			audio.clip = idleSound;
		}
		// Playback is restarted whenever the source has stopped, so one of the two clips is always
		// playing.
		if (!audio.isPlaying) {
			audio.Play();
		}
	}
	
	public override void PickUp() {
		base.PickUp();
		audio.PlayOneShot(revSound);
		spriteAnimator.Play("Start");
		StartCoroutine(WaitAndPlayLoop());
		
		foreach (var col in collidersToMakeTriggersOnDrag) {
			col.isTrigger = true;
		}
	}

	public override void Release() {
		base.Release();
		spriteAnimator.Play("End");
		sparks.SetActive(false);
		// Rotation is unlocked again when the saw is let go.
		rigidbody2D.fixedAngle = false;
		currentColliders.Clear();
		foreach (var col in collidersToMakeTriggersOnDrag) {
			col.isTrigger = false;
		}
	}
	
	protected override void OnMouseDown() { //when hitting the weapons, trigger the drag event
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		{
			base.OnMouseDown();
			PickUp();
		}
	}
	protected override void OnMouseUp() {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		} else {
			base.OnMouseUp();
			Release();
		}
	}

	IEnumerator WaitAndPlayLoop() {
		// Waits at least one frame, then keeps waiting until Start has finished before switching
		// to the looping animation.
		do {
			yield return null; 
		}while(spriteAnimator.IsPlaying("Start"));
		spriteAnimator.Play("Loop");
	}
	
	
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (!isDragging) {
			return;
		}
		if( other.gameObject.tag == "Player")
		{
			
			currentColliders.Add(other);
			
			sparks.SetActive(true);
			sparksAnimator.Play("Sparks");
		}
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if (!isDragging) {
			return;
		}

		if (other.gameObject.tag == "Player")
		{
			// Each stay callback hits with a force equal to the saw's velocity times its mass, so
			// faster swings push harder.
			baddie.Hit(other.gameObject, rigidbody2D.velocity * rigidbody2D.mass, weaponDamage, null, this);
		}
	}
	
	void OnTriggerExit2D(Collider2D other)
	{
		// Exits are handled even when not dragging, so the set does not keep stale colliders.
		if (other.gameObject.tag == "Player")
		{
			currentColliders.Remove(other);
			if (currentColliders.Count == 0) {
				sparks.SetActive(false);
			}
		}
	}
}
