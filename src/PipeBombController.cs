/*
 * Timed bomb: Awake starts the clock animation and the looping fuse sound, and once the ClockTick
 * animation stops the bomb explodes. Collisions clang once per contact through clangCanPlay.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PipeBombController : ExplosiveWeaponController
{
    public GameObject pipeSprite;
    public GameObject clockSprite;
    public tk2dSpriteAnimator clockAnimator;
    public AudioClip fuseSound;
    public AudioSource collisionSound;

    private bool clangCanPlay = true;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.PipeBomb;
	}

    protected override void Awake()
    {
        base.Awake();
        clockAnimator.Play();
		
		audio.loop = true;
		audio.clip = fuseSound;
		audio.Play();
    }

	protected override void Update()
	{
		base.Update();
        // Explode runs on each frame the clock is stopped and bombExplosion isn't playing.
        if (!clockAnimator.IsPlaying("ClockTick") && !bombExplosion.isPlaying)
        {
            Explode();
        }
	}

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(!collisionSound.isPlaying && clangCanPlay) {
            collisionSound.Play();
        }
        clangCanPlay = false;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        clangCanPlay = true;
    }
}
