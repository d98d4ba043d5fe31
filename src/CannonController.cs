/*
 * Cannon that fires by itself on a timer, playing barrel and base animations. Each shot delays its
 * sound by 0.15 s and spawns bulletsAtOnce cannonballs at the spawn point after delayBeforeFire.
 * The cannonball objects get their baddie, launch velocity and power from this cannon. When the
 * cannon is destroyed, the separate cannon object goes with it.
 */
using UnityEngine;
using System.Collections;

public class CannonController : GunController
{
    /// <summary>
    /// Seconds accumulated since the last shot, advanced in UpdateGun.
    /// </summary>
    private float cumulativeTime;
    public GameObject cannon;
    public GameObject cannonBase;
    public tk2dSpriteAnimator barrelAnimator;
    public tk2dSpriteAnimator baseAnimator;
    public Transform cannonBallSpawnPoint;

    protected override void InitWeaponType()
    {
        weaponType = WeaponType.Cannon;
    }

    protected override void Awake()
    {
        base.Awake();
        // Starting one second short of the delay makes the first shot come about one second after
        // spawning. For example, with a delay of 3 the timer starts at 2.
        cumulativeTime = delayBetweenShots - 1;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void UpdateGun()
    {
        cumulativeTime += Time.deltaTime;
        
        if (cumulativeTime > delayBetweenShots)
        {
            // Resetting to zero, rather than subtracting the delay, drops any overshoot from that
            // frame.
            cumulativeTime = 0;
            Fire();
        }
        UpdateTransform();
    }

    IEnumerator FireSoundDelayed(float delay) {
        yield return new WaitForSeconds(delay);
        PlayFireSound();
    }

    protected override void Fire()
    {

        // The sound is offset by 0.15 s from the start of the fire animations.
        StartCoroutine(FireSoundDelayed(0.15f));

        fireTime = System.DateTime.Now;
        barrelAnimator.Play("BarrelFire");
        baseAnimator.Play("BaseFire");
        StartCoroutine(MakeBullet());
    }

    protected override IEnumerator MakeBullet()
    {
        yield return new WaitForSeconds(delayBeforeFire);
        for (int i = 0; i < bulletsAtOnce; i++)
        {
            GameObject bullet = (GameObject)Instantiate(bulletPrefab, cannonBallSpawnPoint.position, transform.rotation);
            BulletController bulletController = bullet.GetComponent<BulletController>();
            bulletController.baddie = baddie;
            // Assigning weapon launches the ball using this cannon's speed, accuracy and rotation.
            // Power is set from weaponDamage afterwards.
            bulletController.weapon = this;
            bulletController.bulletPower = weaponDamage;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Destroy(cannon);
    }
}
