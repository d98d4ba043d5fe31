/*
 * Cattle prod that hums while held and shocks players it touches. Picking it up starts the idle
 * sound and shows the electricity. Each new player contact while dragging deals one hit and starts
 * electrocution. Contacts are tracked in a set, so electrocution stops only once the last touching
 * collider leaves. Releasing or destroying the prod clears contacts and turns electrocution off.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class CattleProdController : FlippingWeaponController
{

    public Collider2D electricCollider;
	public GameObject electricity;
	public tk2dSpriteAnimator animator;
    public AudioClip soundOnIdle;

    /// <summary>
    /// Player colliders currently inside the electric trigger. Removing the last one is what stops
    /// electrocution.
    /// </summary>
    HashSet<Collider2D> currentColliders = new HashSet<Collider2D>();


    protected override void InitWeaponType()
    {
        weaponType = WeaponType.CattleProd;
    }

    public override void PickUp()
    {
        base.PickUp();
        audio.clip = soundOnIdle;
        audio.Play();
		electricity.SetActive(true);
    }

    public override void Release()
    {
        base.Release();
        currentColliders.Clear();
        StopElec();
        audio.Stop();
			electricity.SetActive(false);
    }

    /// <summary>
    /// Presses already absorbed by a touch handler are ignored, so the prod is neither picked up
    /// nor released for them.
    /// </summary>
    protected override void OnMouseDown()
    { //when hitting the weapons, trigger the drag event
        if (TouchAbsorber.TouchWasAbsorbed)
        {
            return;
        }
        base.OnMouseDown();
        PickUp();
    }
    protected override void OnMouseUp()
    {
        if (TouchAbsorber.TouchWasAbsorbed)
        {
            return;
        }
        base.OnMouseUp();
        Release();
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        // Damage is dealt once per entry, not continuously. StartElec runs on every entry, even if
        // electrocution is already on.
        if (other.gameObject.tag == "Player" && isDragging)
        {
            currentColliders.Add(other);
            baddie.Hit(other.gameObject, new Vector2(0, 0), weaponDamage, null, this);
            StartElec();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {

        // Exits are counted only while dragging. Release clears the set separately.
        if (other.gameObject.tag == "Player" && isDragging)
        {
            currentColliders.Remove(other);
            if (currentColliders.Count == 0)
            {
                StopElec();
            }
        }
    }

    void StartElec()
    {
        baddie.Electrocute(true);
        animator.Play("ElectricityOn");
        audio.clip = soundOnHit;
        audio.Play();
    }

    void StopElec()
    {
        baddie.Electrocute(false);
        animator.Play("ElectricityOff");
        // Stopping the shock switches back to the idle hum rather than going silent.
        audio.clip = soundOnIdle;
        audio.Play();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        baddie.Electrocute(false);
    }
}
