/*
 * Thrown boomerang that spins as it flies horizontally toward a target and eases vertically toward
 * it. It wraps around the left and right edges and damages the target on touching a player.
 * Setting target both stores it and launches the boomerang. Update reads the stored target, so
 * target must be assigned before the first Update.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BoomerangController : WeaponController
{
    public float speed;
    private GameObject _target;
    public AudioClip throwSound;
    public AudioClip flySound;

    [SerializeField]
    public GameObject target
    {
        get
        {
            return _target;
        }

        set
        {
            _target = value;
            // The launch direction ignores the vertical gap, so the initial velocity is purely
            // horizontal at the given speed.
            Vector2 direction = (Vector2)target.transform.position - (Vector2)transform.position;
            direction.y = 0;
            direction.Normalize();
            rigidbody2D.velocity = direction * speed;
        }
    }

    protected override void InitWeaponType()
    {
        weaponType = WeaponType.Boomerang;
    }

    protected override void Awake()
    {
        base.Awake();
        // Plays the throw sound once, then loops the flying sound on the same source.
        PlaySounds();
    }

    void PlaySounds()
    {
        audio.PlayOneShot(throwSound);
        audio.loop = true;
        audio.clip = flySound;
        audio.Play();
    }

    protected override void Update()
    {
        base.Update();
        // Spins one full turn per second of game time.
        transform.Rotate(new Vector3(0, 0, 360 * Time.deltaTime));

        var difference = (Vector2)(_target.transform.position - transform.position);
        // Only a tenth of the vertical gap drives vertical speed. For example, a gap of 2 with
        // speed 4 gives a vertical velocity of 0.8, while horizontal velocity stays as launched.
        difference.y /= 10;
        rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, difference.y * speed);

        // Leaving past x = -5 or x = 5 teleports it to the opposite edge, keeping y and z.
        if (transform.position.x < -5)
        {
            transform.position = new Vector3(5, transform.position.y, transform.position.z);
        }
        else if (transform.position.x > 5)
        {
            transform.position = new Vector3(-5, transform.position.y, transform.position.z);
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The hit is applied to the stored target rather than to the collided object, and the
            // boomerang is then removed.
            baddie.Hit(target, Vector2.zero, weaponDamage, soundOnHit, this);
            Destroy(gameObject);
        }
    }
}
