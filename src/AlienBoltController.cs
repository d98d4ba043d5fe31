/*
 * Bullet whose deletion step does nothing, so it stays alive after hitting a player.
 */
using UnityEngine;

public class AlienBoltController : BulletController {

	protected override void DeleteBullet() {

	}

	protected override void OnTriggerExit2D(Collider2D other) {
		base.OnTriggerExit2D(other);

	}

	void OnDestroy() {

	}
}
