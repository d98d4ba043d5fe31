/*
 * Lightning that follows the mouse, electrocutes the baddie every frame, and deals a hit at most
 * once per second of clock time, the first one second after Awake. It destroys itself on mouse
 * release or Release, and OnDestroy turns the electrocution off.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(AudioSource))]
public class LightningController : WeaponController
{
	public GameObject target;
	private DateTime nextHitTime;
	
	protected override void InitWeaponType ()
	{
		weaponType = WeaponType.Lightning;
	}
	
	protected override void Awake ()
	{
		base.Awake();
		audio.loop = true;
		audio.clip = soundOnHit;
		audio.Play();
		nextHitTime = DateTime.Now.AddSeconds(1);
	}
	
	private void Hit()
	{
        baddie.Electrocute(true);

		// DateTime.Now runs on real clock time, unaffected by Time.timeScale.
		if (DateTime.Now < nextHitTime) 
		{
			return;
		}
		nextHitTime = DateTime.Now.AddSeconds(1);
        baddie.Hit(this.target, new Vector2(.01f, .01f), weaponDamage, null, this);
	}

	protected override void Update()
	{
	    base.Update();

	    Hit();

		Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		this.transform.position = mousePosition;
		
		if (Input.GetButtonUp("Fire1"))
		{
			Destroy(gameObject);
		}
	}

    public override void Release()
    {
        base.Release();
        Destroy(gameObject);
    }

	
	protected override void OnDestroy()
    {
        base.OnDestroy();

        baddie.Electrocute(false);
    }
}
