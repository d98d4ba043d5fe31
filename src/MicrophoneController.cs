/*
 * Weapon that plays its sound on a collision unless already playing; canPlaySound blocks repeats
 * until some contact ends, so a resting touch does not retrigger it.
 */
using UnityEngine;

public class MicrophoneController : WeaponController
{
    private bool canPlaySound = true;

    protected override void InitWeaponType()
    {
        weaponType = WeaponType.Microphone;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!canPlaySound)
        {
            return;
        }

        canPlaySound = false;
        if (!audio.isPlaying)
        {
            audio.Play();
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        canPlaySound = true;
    }
}
