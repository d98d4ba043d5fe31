using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BattleaxeController : FlippingWeaponController {

	[SerializeField] private Animator animator;

	// Need this to make weapons that are held, triggers so that other colliders  flow over them
	public Collider2D[] collidersToMakeTriggerWhileDragging;

	private float originalLocalScaleX;

	public AudioClip soundOnCollision;

	public AudioSource hitAudioPlayer;

	protected override void InitWeaponType() {
		weaponType = WeaponType.Battleaxe;
	}

	protected override void Awake() {
		base.Awake();
		originalLocalScaleX = transform.localScale.x;
	}



	protected override void UpdateTransform() {

		//scale the battleaxe by flipping it on the y axis to be more "dangerous" that is, the head faces when dragging
		var dist = transform.position - target.transform.position;
		Vector3 newScale =  transform.localScale;

		// The head faces the target: x scale is negative when the axe is left of it.
		newScale.x =  originalLocalScaleX * (dist.x < 0 ? -1 : 1);

		// Rescale and restart the slash only when the side changes, not every frame.
		if (newScale.x != transform.localScale.x || newScale.y != transform.localScale.y) {
			// set new animatio here
			transform.localScale = newScale;
			animator.Play(newScale.x < 0 ? "Slash" : "Slash2");
		}
		
	}


	/// <summary>
	/// Touches claimed by TouchAbsorber neither pick up nor release the axe.
	/// </summary>
	protected override void OnMouseDown() { //when hitting the weapons, trigger the drag event
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}else{
			PickUp();
		}
	}
	protected override void OnMouseUp() {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		} else {
			Release();
		}
	}
	

	public override void PickUp() {
		base.PickUp();
		foreach (Collider2D col in collidersToMakeTriggerWhileDragging) {
			col.isTrigger= true;
		}
		animator.enabled = true;
	}

	public override void Release() {
		base.Release();
		foreach (Collider2D col in collidersToMakeTriggerWhileDragging) {
			col.isTrigger= false;
		}
		// Release clears whatever rotation the slash left and turns the animator off until the
		// next pickup.
		transform.localRotation = Quaternion.identity;
		animator.enabled = false;
	}

	void OnCollisionEnter2D(Collision2D other) {
		
		if (other.gameObject.tag == "Bounds") {
			if (!hitAudioPlayer.isPlaying) {
				hitAudioPlayer.Play();

			}
		}
		
	}

	void OnTriggerEnter2D(Collider2D other) {
		
		if (other.gameObject.tag == "Player") {
				// Trigger hits deal damage with no knockback force.
				baddie.Hit(other.gameObject, Vector2.zero, weaponDamage, null, this);
			}
	}
	
	
	public void PlaySound() {
		audio.PlayOneShot(soundOnHit);
	}
}
