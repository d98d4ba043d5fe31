/*
 * A summoned dinosaur that roars when it is created and damages baddie at most once, however many
 * times the animation's collisions call HitPlayer.
 */
using UnityEngine;

public class DinosaurController : WeaponController
{
	[SerializeField]
	private Animator animator;
	private bool hasDoneDamage;
	public AudioClip roarSound;
	
	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Dinosaur;
	}
	
	protected override void Awake()
	{
		base.Awake();
		AudioSource.PlayClipAtPoint(roarSound, Vector3.zero);
	}
	
	public void HitPlayer()
	{
		if (!hasDoneDamage)
		{
			baddie.Hit(null, Vector2.zero, weaponDamage, null, this);
			hasDoneDamage = true;
		}
	}
}
