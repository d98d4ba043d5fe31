/*
 * Cat weapon that follows the mouse and is destroyed when the fire button is released or it is let
 * go. While it overlaps a player, it plays a sound and hits the target every fifth physics step.
 * On destruction it switches the baddie's electrocution off.
 */
using UnityEngine;



[RequireComponent(typeof(AudioSource))]
public class CatController : FlippingWeaponController
{

    private int currentFrame = 0;
    private int framesToSkipBetweenHits = 5;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Cat;
	}

    protected override void Update()
    {
        base.Update();
		var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		// Fixing z at -2 keeps the cat at a set depth in front of other sprites.
		pos.z = -2;
		transform.position = pos;
		
		if(Input.GetButtonUp("Fire1"))
		{ 
			Destroy(gameObject);
		}

    }

    public override void Release()
    {
        base.Release();
        Destroy(gameObject);
    }

    void PlayFireSound()
    {
        // The clip is started only if it exists and nothing is already playing.
        if (!audio.isPlaying && soundOnHit)
        {
            audio.clip = soundOnHit;
            audio.Play();
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {

        if (other.gameObject.tag == "Player")
        {
            currentFrame++;
            // The counter is shared across all overlapping player colliders, so hits land on every
            // fifth stay callback overall. For example, the 5th, 10th and 15th calls each produce
            // a hit.
            if (currentFrame % framesToSkipBetweenHits == 0)
            {
                PlayFireSound();
                baddie.Hit(target, new Vector2(0, 0), weaponDamage, null, this);
            }
        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        baddie.Electrocute(false);
    }
}
