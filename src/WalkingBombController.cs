/*
 * A bomb that plays a looping fuse sound from Awake. Once it rests on a Bounds object and is not
 * being dragged, it lights its spark and pushes itself sideways toward its target with bombSpeed
 * each frame. Touching a Player makes it explode.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WalkingBombController : ExplosiveWeaponController {
	public GameObject spark;
	/// <summary>
	/// Number of Bounds objects currently touching the bomb; dragging resets it to 0.
	/// </summary>
	int touchFloorCount;
	public AudioClip fuseSound;
	public float bombSpeed = 30f;

	protected override void InitWeaponType () {
		weaponType = WeaponType.WalkingBomb;
	}

	protected override void Awake () {
		base.Awake();
		audio.loop = true;
		audio.clip = fuseSound;
		audio.Play();
	}

	protected override void Update () {
		base.Update();
		if(!isDragging && touchFloorCount > 0)
		{
			spark.SetActive(true);
			// walk toward target
			Vector3 targetPosition = target.transform.position;
			Vector3 position = gameObject.transform.position;

			// walk to either side
			Vector3 direction = Vector2.zero;
			direction.x = (targetPosition.x < position.x ? -bombSpeed : bombSpeed);

			rigidbody2D.AddForce(direction);

			// flip the sprite if we're moving in the reverse direction
			transform.localScale = new Vector3(direction.x < 0 ? -1 : 1, 1, 1);
		}
	}

	protected override void OnMouseDrag () {
		base.OnMouseDrag();
		touchFloorCount = 0;
	}

	void OnCollisionEnter2D (Collision2D other) {
		if (other.gameObject.tag == "Bounds") {
			touchFloorCount += 1;
		}
		if (other.gameObject.tag == "Player") {
			Explode();
		}
	}

	void OnCollisionExit2D (Collision2D other) {
		if (other.gameObject.tag == "Bounds") {
			touchFloorCount -= 1;
			// Clamped because a drag zeroes the count while contacts remain, and their later exits
			// would otherwise take it below zero.
			touchFloorCount = Mathf.Max(0, touchFloorCount);
		}
	}
}
