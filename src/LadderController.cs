/*
 * Ladder the player drags into Player-tagged objects, each accepted hit passing velocity times
 * mass as force. DelayAttack spaces hits at least 0.6 s apart and counts them; every
 * hitsRequiredToDegrade hits advance the Break clip one frame, and stepping past its last frame
 * marks the ladder destroyed, ends the drag and fades it out.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class LadderController : WeaponController
{
	public tk2dSpriteAnimator ladderStateAnimator;
    public int hitsRequiredToDegrade = 15;
    private int numberOfAttacks;
	private int currentFrame;
	private bool isDestroyed;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Ladder;
	}

	protected override void Start()
	{
		base.Start();
		// The Break clip is held paused on frame 0; its frames serve as damage stages stepped by
		// hand.
		ladderStateAnimator.Play("Break");
		ladderStateAnimator.SetFrame(0);
		ladderStateAnimator.Pause();
	}

	protected override void Update()
	{
		base.Update();
		
	    if (isDestroyed && !willDestroy)
	    {
            StartCoroutine(FadeOut(1));
	    }
	}

	protected override void OnMouseDown()
	{
		if (TouchAbsorber.TouchWasAbsorbed)
		{
			return;
		}
		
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
	
	bool canAttack = true;
    private void OnCollisionEnter2D(Collision2D other)
	{
		if (!audio.isPlaying) {
            audio.Play();
        }
		if (other.gameObject.tag == "Player" && isDragging)
		{
			if (!canAttack)
            {
                return;
            }
            
            StartCoroutine(DelayAttack());
            baddie.Hit(other.gameObject, rigidbody2D.velocity * rigidbody2D.mass, weaponDamage, null, this);
		}
	}

    private IEnumerator DelayAttack()
    {
        numberOfAttacks++;
		if (numberOfAttacks >= hitsRequiredToDegrade)
		{
			int numberOfFrames = ladderStateAnimator.CurrentClip.frames.Length;
			currentFrame++;
			// Example: with 4 frames and 15 hits per step, frames 1 to 3 show at hits 15, 30 and
			// 45, and hit 60 destroys the ladder.
			if (currentFrame >= numberOfFrames)
			{
			    isDragging = false;
				isDestroyed = true;
                StartCoroutine(FadeOut(1));
			}
			else
			{
				ladderStateAnimator.SetFrame(currentFrame);
			}
			numberOfAttacks = 0;
		}
        // canAttack falls at once, with the hit it guards, then stays false for 0.6 s.
        canAttack = false;
        yield return new WaitForSeconds(0);
        yield return new WaitForSeconds(0.6f);
        canAttack = true;
    }
}
