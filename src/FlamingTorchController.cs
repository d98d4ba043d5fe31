/*
 * A torch that sets baddie alight when it touches the player and hits the head with zero damage,
 * then turns the alight state off when the torch is destroyed.
 */
using UnityEngine;

public class FlamingTorchController : WeaponController
{
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.FlamingTorch;
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			baddie.SetAlight(true);
			baddie.Hit(baddie.head, Vector2.zero, 0f, soundOnHit, this);
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		baddie.SetAlight(false);
	}
}
