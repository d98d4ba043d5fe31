/*
 * A soda bottle weapon that, until it is empty, is pushed every frame by a force applied at
 * forcePosition, and pushes players away with its spray trigger. Its animation sets how long it
 * lasts: GotoLoop frame events keep the Loop clip playing and GotoEnd events count cycles. After
 * life cycles, the End clip plays while FadeOut and FadeOutSound run. FadeOut sets empty, which
 * turns off both the push and the spray hits.
 */
using UnityEngine;
using System.Collections;

public class SodaAndMentosController : WeaponController {
	public tk2dSpriteAnimator anim;
	public GameObject forcePosition;
	public Collider2D spray;
	public float maxDistanceOfEffect;
	public float waterPower;
	public int life = 40;
	int loopCount;
	bool empty = false;
	System.DateTime nextAudioPlayTime;

	protected override void InitWeaponType () {
		weaponType = WeaponType.SodaAndMentos;
	}

	protected override void Awake () {
		base.Awake();
		anim.AnimationEventTriggered = HandleAnimationEvent;
	}

	void HandleAnimationEvent (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
		tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
		if (frame.eventInfo == "GotoLoop") {
			animator.Play("Loop");
		}
		if (frame.eventInfo == "GotoEnd") {
			loopCount++;
			// With life at 40, the 41st GotoEnd event is the one that ends the spray.
			if (loopCount > life) {
				animator.Play("End");
				StartCoroutine(FadeOut(2));
				StartCoroutine(FadeOutSound());
			}
		}
	}

	protected override void Update () {
		base.Update();

		if (empty) {
			return;
		}

		float angle = transform.localEulerAngles.z;
		angle *= Mathf.Deg2Rad;
		// At a z rotation of 0 the force is (0, -10); at 90 degrees it is (10, 0).
		Vector2 wind = new Vector2(10*Mathf.Sin(angle), -10*Mathf.Cos(angle));

		rigidbody2D.AddForceAtPosition(wind, new Vector2(forcePosition.transform.position.x, forcePosition.transform.position.y));
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (empty) {
			return;
		}
		Vector3 dif = other.transform.position - transform.position;
		Vector2 dif2 = new Vector2(dif.x, dif.y);
		// Example: maxDistanceOfEffect 5, distance 3 and waterPower 2 give amt 4, so the push
		// amt*dif2 points away from the bottle with magnitude 12.
		float amt = (Mathf.Max(0, maxDistanceOfEffect - dif2.magnitude))*waterPower;

		if(amt > 0 && other.gameObject.tag == "Player")
		{
			baddie.showBlood = false;
			baddie.Hit(other.gameObject, amt*dif2, weaponDamage, null, this);
			baddie.showBlood = true;
		}
	}

	void OnCollisionEnter2D (Collision2D other) {
		if (other.gameObject.tag == "Player" && System.DateTime.Now > nextAudioPlayTime) {
			AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
			// Random.Range on ints excludes the upper bound, so the next hit sound waits 0 or 1
			// second.
			nextAudioPlayTime = System.DateTime.Now.AddSeconds(1 + Random.Range(-1, 1));
		}
	}

	protected override void WillFadeOut () {
		Debug.Log("Soda will fade out");
	}

	public override IEnumerator FadeOut (float time) {
		empty = true;
		spray.enabled = false;
		yield return StartCoroutine(base.FadeOut(time));
	}

	IEnumerator FadeOutSound () {
		do{
			audio.volume -= 0.05f;
			yield return new WaitForSeconds(0.01f);
		} while (audio.volume > 0);
	}
}
