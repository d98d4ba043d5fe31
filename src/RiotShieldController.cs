/*
 * Shield the player drags into Player-tagged objects, hitting with velocity times mass as force at
 * most once per 0.6 s. Every hitsRequiredToDegrade accepted hits move the paused Break clip
 * forward one frame; passing its last frame marks the shield destroyed, ends dragging and fades it
 * over 2 s. It mirrors its x scale toward the target's side.
 */
using UnityEngine;
using System.Collections;

public class RiotShieldController : FlippingWeaponController
{
	private float originalLocalScaleX;
	public tk2dSpriteAnimator riotShieldStateAnimator;
	private int numberOfAttacks;
	public int hitsRequiredToDegrade = 20;
	private int currentFrame;
	private bool isDestroyed;
    public AudioSource hitAudioPlayer;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.RiotShield;	
	}
	
	protected override void Start()
	{
		base.Start();
		riotShieldStateAnimator.Play("Break");
		riotShieldStateAnimator.SetFrame(0);
		riotShieldStateAnimator.Pause();

		originalLocalScaleX = transform.localScale.x;
	}
	
    protected override void OnMouseDown()
    {
		if (TouchAbsorber.TouchWasAbsorbed)
		{
			return;
		}
		
		// A destroyed shield ignores new presses; OnMouseUp has no such check.
		if (isDestroyed)
		{
			return;
		}

		base.OnMouseDown();
    }
	
    protected override void OnMouseUp()
    {
		if (TouchAbsorber.TouchWasAbsorbed)
		{
			return;
		}
		
		base.OnMouseUp();
    }


	protected override void UpdateTransform()
	{
		Vector3 relativePositionOfTarget = (transform.position - target.transform.position);
		Vector3 newLocalScale = transform.localScale;
		newLocalScale.x = originalLocalScaleX*(relativePositionOfTarget.x < 0 ? -1 : 1);
		// Scale is written only when the side changes, e.g. the target moving from the shield's
		// left to its right negates x.
		if (newLocalScale.x != transform.localScale.x)
			transform.localScale = newLocalScale;
	}
	

	bool canAttack = true;
    private void OnCollisionEnter2D(Collision2D other)
	{
        // Once destroyed, collisions neither clang nor hit.
        if (!isDestroyed) {
            if (!hitAudioPlayer.isPlaying) {
                hitAudioPlayer.Play();
    		}
    		
    		if (isDragging && other.gameObject.tag == "Player")
    		{
                if (!canAttack)
                {
                    return;
                }

                StartCoroutine(DelayAttack());
                baddie.Hit(other.gameObject, rigidbody2D.velocity * rigidbody2D.mass, weaponDamage, null, this);
    
    		}
        }
	}
	
    private IEnumerator DelayAttack()
    {
        numberOfAttacks++;
		if (numberOfAttacks >= hitsRequiredToDegrade)
		{
			int numberOfFrames = riotShieldStateAnimator.CurrentClip.frames.Length;
			currentFrame++;
			// Example with 20 hits per step and a 3-frame Break clip: frames 1 and 2 show at hits
			// 20 and 40, and hit 60 destroys the shield.
			if (currentFrame >= numberOfFrames)
			{
                isDestroyed = true;
			    isDragging = false;
                StartCoroutine(FadeOut(2));
			}
			else
			{
				riotShieldStateAnimator.SetFrame(currentFrame);
			}
			numberOfAttacks = 0;
		}
        // canAttack falls at once, with the hit it guards, then stays false for 0.6 s.
        canAttack = false;
        yield return new WaitForSeconds(0);
        yield return new WaitForSeconds(.6f);
        canAttack = true;
    }
    
}
