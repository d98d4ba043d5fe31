/*
 * An explosive weapon that blows up when a collision's relative speed exceeds
 * forceRequiredToExplode, and plays its clang once per contact, since clangCanPlay stays false
 * until the bodies separate.
 */
using UnityEngine;

public class IEDController : ExplosiveWeaponController
{
    public AudioSource collisionSound;

	[SerializeField]
	private float forceRequiredToExplode = 10f;

    private bool clangCanPlay = true;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.IED;
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		if(other.relativeVelocity.magnitude > this.forceRequiredToExplode)
		{
            Explode();
		}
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
