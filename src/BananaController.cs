/*
 * Banana fragment that explodes after a randomized fuse and pushes the target away by an amount
 * that shrinks with distance. Its baddie, target and sound are filled in by the bomb that spawns
 * it before the first Update.
 */
using UnityEngine;

public class BananaController : MonoBehaviour {


	public BaddieController baddie;
	public GameObject target;
	public AudioClip soundOnHit;
	public ParticleSystem bombExplosion;

	[SerializeField]
	private float weaponDamage;
	[SerializeField]
	private float explodeTime;
	[SerializeField]
	private float explodeTimeVariance;
	[SerializeField]
	private float explosionPower;
	[SerializeField]
	private float maxDistanceOfEffect;
	[SerializeField]
	private float explodeVelocity;

	

	/// <summary>
	/// Game time at which the fuse runs out, fixed once in Start.
	/// </summary>
	private float absoluteExplodeTime;

	void Start() {
		// The fuse is explodeTime plus or minus up to explodeTimeVariance, so bananas from one
		// bomb go off at slightly different moments.
		absoluteExplodeTime = Time.time + explodeTime + Random.Range(-explodeTimeVariance, explodeTimeVariance);
	}

	void Update() {
	
		if (Time.time > absoluteExplodeTime) {
			Explode();
		}
	}

	void Explode() {
		var pos1 = target.transform.position;
		var pos2 = gameObject.transform.position;
		Vector3 dist = pos1 - pos2;
		var point = new Vector2(dist.x, dist.y);
		// Strength falls off linearly to zero at maxDistanceOfEffect. For example, with a range of
		// 5, a distance of 2 and a power of 10, delta is (5 - 2) * 10 = 30, applied along the
		// banana-to-target direction.
		var delta = Mathf.Max(0, maxDistanceOfEffect - point.magnitude)  * explosionPower;

		AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);

		if (delta > 0) {
			// A short-lived BananaBombController instance is made only so the hit can be passed a
			// weapon, and it is destroyed right after the call.
			var gameObject = new GameObject();
			var weapon = gameObject.AddComponent<BananaBombController>() as WeaponController;
			baddie.Hit(target, delta * point.normalized, weaponDamage, null, weapon  );
			GameObject.Destroy(gameObject);
			
		}
		Instantiate(bombExplosion, transform.position, transform.rotation);
		// The local gameObject above is scoped to the if block, so this destroys the banana
		// itself.
		Destroy(gameObject);
	}
}
