/*
 * Bomb that bursts into several bananas when its animation raises an event, then removes itself.
 */
using UnityEngine;

public class BananaBombController : WeaponController {

	[SerializeField]
	private GameObject bananaPrefab;
	[SerializeField]
	private int bananasProduced;
	[SerializeField]
	private float maxBananaSpeed;

	protected override void InitWeaponType() {
		weaponType = WeaponType.BananaBomb;
	}

	/// <summary>
	/// Each banana gets a random velocity, with each axis between -maxBananaSpeed and
	/// maxBananaSpeed. It also gets this bomb's baddie and hit sound, and the baddie's body as the
	/// target it measures distance to. With bananasProduced at zero, only the sound plays and the
	/// bomb is destroyed.
	/// </summary>
	void OnAnimationEvent() {

		for (int i  = 0; i < bananasProduced; i++) {

			var banana = (GameObject) Instantiate(bananaPrefab, transform.position, transform.rotation);
			banana.rigidbody2D.velocity = new Vector2(Random.Range(-maxBananaSpeed, maxBananaSpeed), 
													  Random.Range(-maxBananaSpeed, maxBananaSpeed));

			var bananaController = banana.GetComponent<BananaController>();
			bananaController.baddie = baddie;
			bananaController.soundOnHit = soundOnHit;
			bananaController.target = baddie.body;
		}
		AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
		
		Object.Destroy(gameObject);
	}

}
