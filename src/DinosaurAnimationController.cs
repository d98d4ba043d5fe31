/*
 * Takes events from the dinosaur's animation. A stomp spawns particles and a sound at a fixed
 * ground depth, the clip's end destroys the dinosaur, and contact with the player is passed to
 * DinosaurController.HitPlayer.
 */
using System;
using UnityEngine;

public class DinosaurAnimationController : MonoBehaviour
{
	public GameObject dinosaur;
	[SerializeField]
	private ParticleSystem particles;
	public AudioClip stompSound;
	
	private void OnStompHitGround()
	{
		Vector3 position = dinosaur.transform.localPosition;
		position.z = -2.5f;
		position.y = -2.5f;
		UnityEngine.Object.Instantiate(particles, position, transform.localRotation);
		AudioSource.PlayClipAtPoint(stompSound, Vector3.zero);
	}
	
	private void OnAnimFinish()
	{
		UnityEngine.Object.Destroy(dinosaur);
	}
	
	private void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag == "Player")
			dinosaur.GetComponent<DinosaurController>().HitPlayer();
	}
}
