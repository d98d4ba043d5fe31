/*
 * Burst-firing gun: when over delayBetweenBursts seconds have passed since the last burst began,
 * UpdateGun plays the fire animation and starts FireBurst, spacing numberOfBulletsInBurst bullets
 * delayBetweenShots apart.
 */
using UnityEngine;
using System;
using System.Collections;

public class M4GunController : GunController
{
	protected DateTime burstTime;
	public float delayBetweenBursts = 2f;
	public int numberOfBulletsInBurst = 3;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.M4Gun;
	}

	protected override void UpdateGun()
	{
		UpdateTransform();

		if (DateTime.Now.Subtract(burstTime).TotalSeconds > delayBetweenBursts)
		{
			fireAnimator.Play("Fire");
			StartCoroutine(FireBurst());
		}
	}
	
	private IEnumerator FireBurst()
	{
		PlayFireSound();
		// Set before the first yield, so the very next UpdateGun already sees the new burst time.
		burstTime = DateTime.Now;
		for(int bullets=0; bullets < numberOfBulletsInBurst; bullets++)
		{
			Fire();
			yield return new WaitForSeconds(delayBetweenShots);
		}
	}
	
	protected override void Fire()
	{
		fireTime = DateTime.Now;
		StartCoroutine(MakeBullet());
	}
}
