/*
 * A ball that plays its hit sound once per contact. The flag is cleared when a collision starts
 * and set again only when a collision ends.
 */
using UnityEngine;

public class FootballController : WeaponController
{
	private bool canPlaySound = true;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Football;
	}
	
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (!canPlaySound)
			return;
		canPlaySound = false;
		AudioSource.PlayClipAtPoint(soundOnHit, Vector3.zero);
	}
	
	private void OnCollisionExit2D(Collision2D collision)
	{
		canPlaySound = true;
	}
}
