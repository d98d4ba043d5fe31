/*
 * A base gun that follows the mouse. Each frame it moves target to the cursor's world position,
 * aims at it, and fires whenever more than delayBetweenShots seconds have passed since the last
 * shot. Each shot plays the sound and the Fire animation, then after delayBeforeFire spawns
 * bulletsAtOnce bullets linked to baddie and this gun. Releasing Fire1 or calling Release destroys
 * the gun.
 */
using System;
using System.Collections;
using UnityEngine;

public class GunController : FlippingWeaponController
{
	public int bulletsAtOnce = 1;
	public float bulletSpeed = 6f;
	public float maxDistanceFromBarrel = 0.1f;
	public AudioClip soundOnFire;
	public tk2dSpriteAnimator fireAnimator;
	public GameObject bulletPrefab;
	public float delayBeforeFire;
	public float delayBetweenShots;
	public float accuracy;
	
	protected DateTime fireTime;
	protected AudioSource audioSource;
	
	protected override void Awake()
	{
		base.Awake();
		audioSource = gameObject.AddComponent<AudioSource>();
		// Guns point toward the cursor, so the aim vector in FlippingWeaponController is reversed.
		aimBehind = true;
	}
	
	protected override void Update()
	{
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		target.transform.position = worldPoint;
		UpdateGun();
		if (Input.GetButtonUp("Fire1"))
		{
			Destroy(gameObject);
		}
	}
	
	protected virtual void UpdateGun()
	{
		UpdateTransform();
		// fireTime starts at DateTime's default value, so this check passes at once and the gun
		// fires on its first frame.
		if (DateTime.Now.Subtract(fireTime).TotalSeconds > delayBetweenShots && !willDestroy)
		{
			Fire();
		}
	}
	
	public override void Release()
	{
		base.Release();
		Destroy(gameObject);
	}
	
	protected virtual void PlayFireSound()
	{
		if (soundOnFire != null)
		{
			audioSource.PlayOneShot(soundOnFire);
		}
	}
	
	protected virtual void Fire()
	{
		PlayFireSound();
		fireTime = DateTime.Now;
		fireAnimator.Play("Fire");
		StartCoroutine(MakeBullet());
	}
	
	protected virtual IEnumerator MakeBullet()
	{
		yield return new WaitForSeconds(delayBeforeFire);
		for (int i = 0; i < bulletsAtOnce; i++)
		{
			Vector2 randomOffset = UnityEngine.Random.insideUnitCircle * maxDistanceFromBarrel;
			// Bullets spawn within maxDistanceFromBarrel of the gun, and never to its left in
			// world x because the x offset is made non-negative.
			Vector3 randomOffsetPosition = new Vector3(Mathf.Abs(randomOffset.x), randomOffset.y, 0f);
			Vector3 spawnPosition = transform.position + randomOffsetPosition;
			spawnPosition.z += 0.01f;
			GameObject bullet = (GameObject)Instantiate(bulletPrefab, spawnPosition, transform.rotation);
			BulletController bulletController = bullet.GetComponent<BulletController>();
			bulletController.baddie = baddie;
			bulletController.weapon = this;
			bulletController.bulletPower = weaponDamage;
			bulletController.soundOnHit = soundOnHit;
		}
	}
}
