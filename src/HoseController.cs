using UnityEngine;

/// <summary>
/// Tracks the pointer while held, loops the hose sound, and pushes the target away while the spray
/// overlaps it.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class HoseController : FlippingWeaponController
{
	private float originalLocalScaleX;

	[SerializeField]
	private ParticleSystem waterParticles;
	public AudioClip hoseSound;
	private bool isFading;

	public float maxDistanceOfEffect = 1.5f;
	public float waterPower = 4.0f; // multiplier on the vector between target and water so that normalized vector measured in terms of pixels
	public float maxY = 2.3f; // limit it because the garden hose cuts off in height

	protected override void InitWeaponType()
	{
		weaponType = WeaponType.Hose;
	}

	protected override void Awake()
	{
		base.Awake();

		// Only the sign of localScale.x changes to face the target, so the unsigned starting value
		// is cached here.
		originalLocalScaleX = transform.localScale.x;

		audio.loop = true;
		audio.clip = hoseSound;
		audio.Play();
	}

	protected override void Update()
	{
		base.Update();
		UpdateTransform();
	
		// isFading is never cleared here, so after release only the base update and pointer
		// tracking run.
		if (isFading)
		{
			return;  // no need to do the rest after it has been released
		}

		if (Input.GetButtonUp("Fire1"))
		{
			rigidbody2D.velocity = Vector2.zero;
		    isFading = true;           // this will make sure that the properties in WeaponController doesnt get set again in Update
            StartCoroutine(FadeOut(0.5f));
			return;
		}
	}

    public override void Release()
    {
        base.Release();
        StartCoroutine(FadeOut(0.5f));
        isFading = true;       // this will make sure that the properties in WeaponController doesnt get set again in Update
    }

	protected override void UpdateTransform()
	{
		Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// z is pinned at -2 whatever depth ScreenToWorldPoint returns.
		mousePosition.z = -2f;
		
		transform.localPosition = mousePosition;
		if (transform.localPosition.y > maxY)
		{
			Vector3 newPosition = transform.localPosition;
			newPosition.y = maxY;
			transform.localPosition = newPosition;
		}
		
	    Vector3 relativePositionOfTarget = (transform.position - target.transform.position);
	    Vector3 newLocalScale = transform.localScale;
		// The hose faces away from the target on the x axis, and the particle yaw at 82 turns the
		// water the same way.
		newLocalScale.x = originalLocalScaleX*(relativePositionOfTarget.x < 0 ? -1 : 1);
		transform.localScale = newLocalScale;

	    Vector3 newLocalEulerAngles = waterParticles.transform.localEulerAngles;
		newLocalEulerAngles.y = relativePositionOfTarget.x < 0 ? 90: -90;
		waterParticles.transform.localEulerAngles = newLocalEulerAngles;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
		    baddie.showBlood = false;
			
			Vector3 relativePosition = (target.transform.position - transform.position);
			Vector2 relativePositionInPixels = new Vector2(relativePosition.x, relativePosition.y);

		    // The push grows as the target gets closer. Example: with 1.5 and 4.0, a distance of
		    // 1.0 gives (1.5 - 1.0) * 4 = 2.0, and any distance of 1.5 or more gives 0.
		    float effectSize = Mathf.Max(0, maxDistanceOfEffect - relativePositionInPixels.magnitude)*waterPower;
		    if (effectSize > 0)
		    {    // if we are outside the effect area, then we dont consider it a hit
		        // the closer the target, the stronger the effect. At the limit, the effect power of the hose should be 0
		        baddie.Hit(target, effectSize*relativePositionInPixels, weaponDamage, null, this);
		    }
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
	    // Reusing the enter handler applies the push on every physics step while the spray
	    // overlaps the player.
	    OnTriggerEnter2D(other);
	}

    protected override void OnDestroy() {
        base.OnDestroy();

        // Turns blood back on, since contact with the water switched it off.
        baddie.showBlood = true;
    }
}
