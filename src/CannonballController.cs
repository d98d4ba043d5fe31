/*
 * Cannonball that damages only the first player it collides with and plays its impact sound once
 * per contact.
 */
using UnityEngine;

public class CannonballController : BulletController
{
    bool didHit = false;
    protected bool bulletPenetrates { get { return false; } }
    public AudioSource collisionSound;

    bool canPlaySound = true;

    void OnCollisionEnter2D(Collision2D other)
    {
        // After the first player hit, every later collision is ignored, including its sound.
        if (didHit)
        {
            return;
        }

        if (!collisionSound.isPlaying && canPlaySound) {
            collisionSound.Play();
            // The sound is re-armed only when a contact ends, so resting against a surface does
            // not replay it.
            canPlaySound = false;
        }

        if (other.gameObject.tag == "Player")
        {
            baddie.Hit(other.gameObject, Vector2.zero, bulletPower, null, _weapon);
            didHit = true;
        }
        
    }

    void OnCollisionExit2D(Collision2D other) {
        canPlaySound = true;
    }
}
