using UnityEngine;
using System.Collections;

public class TableController : WeaponController {
	public int hitsRequiredToDegrade = 20;
	public tk2dSpriteAnimator tableStateAnimator;
	bool canAttack = true;
	int numberOfAttacks;
	int currentFrame;
	public Collider2D[] colliders;
	public AudioClip soundOnBreak;

	protected override void InitWeaponType () {
		weaponType = WeaponType.Table;
	}

	protected override void Start () {
		base.Start();
		// Holds the break clip on frame 0 so each damage step can advance one frame by hand.
		tableStateAnimator.Play("Break");
		tableStateAnimator.SetFrame(0);
		tableStateAnimator.Pause();
	}

	/// <summary>
	/// Empty override keeps the base drag from starting on press.
	/// </summary>
	protected override void OnMouseDown () {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
	}

	protected override void OnMouseUp () {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		base.OnMouseUp ();
		// Resets any tilt or scale left from dragging.
		transform.localRotation = Quaternion.identity;
		transform.localScale = new Vector3(1, 1, 1);
	}

	void OnCollisionEnter2D (Collision2D other) {
		if (!canAttack) {
			return;
		}

		// Only impacts from a body faster than 2.5 units per second count as attacks; a wall or
		// floor has no body and never counts.
		if(other.rigidbody != null && other.rigidbody.velocity.magnitude > 2.5)
		{
			AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
			StartCoroutine(DelayAttack());
		}
	}

	IEnumerator DelayAttack () {
		numberOfAttacks += 1;
		// Every hitsRequiredToDegrade counted attacks moves the table one break frame forward.
		if (numberOfAttacks >= hitsRequiredToDegrade) {
			AudioSource.PlayClipAtPoint(soundOnBreak, Vector3.zero);
			int numberOfFrames = tableStateAnimator.CurrentClip.frames.Length;
			currentFrame += 1;
			// Reaching the second-to-last frame starts the fade and, below, stops further attacks.
			if (currentFrame >= numberOfFrames - 1) {
				StartCoroutine(FadeOut(2));
			}
			tableStateAnimator.SetFrame(currentFrame);

			// Only the collider matching the current frame stays active, so colliders must hold
			// one entry per frame.
			foreach (Collider2D c in colliders) {
				c.enabled = false;
			}
			if (currentFrame < numberOfFrames) {
				colliders[currentFrame].enabled = true;
			}

			numberOfAttacks = 0;
			if (currentFrame >= numberOfFrames - 1) {
				canAttack = false;
				yield break;
			}
		}
		// Attacks are blocked at once for 0.6 seconds so a single impact is not counted several
		// times.
		canAttack = false;
		yield return new WaitForSeconds(0);
		yield return new WaitForSeconds(0.6f);
		canAttack = true;
	}
}
