/*
 * Fire area that throws Player-tagged objects upward: entering calls baddie.Hit with upForce, and
 * each physics step inside adds a tenth of that force. Ten seconds after Awake the collider shuts
 * off and the volume drops every frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class IncendiaryFireController : MonoBehaviour
{
	public BaddieController baddie;
	public AudioClip soundOnHit;

	[SerializeField]
	private float upForce;


	[SerializeField]
	private Collider2D fireCollider;

	private float turnOffColliderTime;

	private void Awake()
	{
		turnOffColliderTime = Time.time + 10;
	}

	private void Update()
	{
		if(Time.time > turnOffColliderTime)
		{
			fireCollider.enabled = false;
			audio.volume -= .01f;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			var thing = new GameObject();
			// Hit gets a throwaway grenade controller as its weapon argument, and its holder
			// object is destroyed right after the call.
			WeaponController weaponController = thing.AddComponent<IncendiaryGrenadeController>();
			baddie.Hit(other.gameObject, new Vector2(0, upForce), 1f, soundOnHit, weaponController);
			Destroy(thing);
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			other.gameObject.rigidbody2D.AddForce(new Vector2(0, upForce / 10));
		}
	}
}
