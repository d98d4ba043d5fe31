/*
 * Gun whose fire sound loops: PlayFireSound starts it once and returns early while audioSource is
 * already playing.
 */
using UnityEngine;

public class MinigunController : GunController
{
    protected override void InitWeaponType()
	{
		weaponType = WeaponType.Minigun;
	}

	protected override void PlayFireSound()
	{
		if (audioSource.isPlaying)
		{
			return;
		}
		if (soundOnFire)
		{
		  audioSource.loop = true;
		  audioSource.clip = soundOnFire;
		  audioSource.Play();
        }
	}
}
