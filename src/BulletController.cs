/*
 * Projectile fired by a gun. Assigning weapon sets its flight velocity from the gun's speed,
 * accuracy and rotation. On touching a player it damages and pushes that player through the
 * baddie, then deletes itself through an overridable step.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public BaddieController baddie;
    public AudioClip soundOnHit;
    public Transform target;
    public float bulletPower;

    protected WeaponController _weapon;
    protected bool bulletPenetrates { get { return false; } }

    /// <summary>
    /// The setter casts to GunController, so only guns may be assigned. Assigning it is what
    /// launches the bullet.
    /// </summary>
    public WeaponController weapon
    {
        get { return _weapon; }

        set
        {
            _weapon = value;
            GunController gun = (GunController)weapon;
            // Speed is negated, so the bullet travels opposite to the gun's local x direction,
            // with up to 0.5 of random variation.
            float speed = -gun.bulletSpeed + Random.Range(-0.5f, 0.5f);
            float angle = _weapon.transform.localEulerAngles.z;
            // The spread adds a random angle of up to plus or minus gun.accuracy degrees before
            // the value is converted to radians.
            angle += Random.Range(-gun.accuracy, gun.accuracy);
            angle *= Mathf.Deg2Rad;
            rigidbody2D.velocity = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle)); //actuall trajectory for the shot
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {

        if (other.tag == "Player")
        {
            float bulletAngle = transform.eulerAngles.z;
            bulletAngle *= Mathf.Deg2Rad;
            // Knockback is bulletPower times -50, directed along the bullet's current rotation.
            // For example, a power of 2 at 0 degrees gives a push of (-100, 0).
            float power = bulletPower * -50f;
            Vector2 directionVec = new Vector2(Mathf.Cos(bulletAngle) * power, Mathf.Sin(bulletAngle) * power);
            baddie.Hit(other.gameObject, directionVec, bulletPower, soundOnHit, _weapon);
            DeleteBullet();
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
    }

    protected virtual void DeleteBullet()
    {
        Destroy(gameObject);
    }

}
