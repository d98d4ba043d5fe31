/*
 * Explosive that, on its first Explode, plays its sound and spawns the fire prefab, handing it
 * this grenade's baddie so the fire can deal hits; later calls return early through the exploded
 * flag. Collisions clang once per contact.
 */
using UnityEngine;

public class IncendiaryGrenadeController : ExplosiveWeaponController
{
	public GameObject fire;
	public AudioClip soundOnExplode;
    public AudioSource collisionSound;

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.IncendiaryGrenade;
	}

	protected override void Explode()
	{
		if (exploded) 
		{
			return;  // multiple collisions
		}
		base.Explode();

		AudioSource.PlayClipAtPoint(soundOnExplode, Vector3.zero);

		Vector3 instantiatePosition = transform.position;
		// The spawn keeps the grenade's x but takes y and z from the prefab's own stored position,
		// so the fire appears at a fixed height.
		instantiatePosition.y = fire.transform.localPosition.y;
		instantiatePosition.z = fire.transform.localPosition.z;

		var fireObject = (GameObject)Instantiate(fire, instantiatePosition, Quaternion.identity);
		var incendiaryFireController = fireObject.GetComponent<IncendiaryFireController>();
		incendiaryFireController.baddie = baddie;
	}

    private bool clangCanPlay = true;

    private void OnCollisionEnter2D(Collision2D collision) {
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
