using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class BaddieController : MonoBehaviour
{
		public GameObject head;
		public GameObject body;
		public GameObject rightArm;
		public GameObject leftArm;
		public GameObject rightLeg;
		public GameObject leftLeg;	
		public GameObject state;
		public GameObject blood;	
		public MainHUDHandler hud;
		
		public AudioClip[] hitSounds;
		public AudioClip deathSound;
		public GrayscaleEffect grayscale;
		public AudioSource voicePlayer;
		public AudioClip[] idleSounds;
		public AudioClip[] reviveSounds;
		public AudioClip[] health3_4Sounds;
		public AudioClip[] health1_2Sounds;
		public AudioClip[] health1_4Sounds;
		public AudioClip[] deathSounds;
		private DateTime idleSoundTimeout;
		private float idleDelay = 20f;
		
		private const float standUpTimeout = 3f;
		
		[SerializeField]	// I have to serialize this and show in inspector for different opponent types. Each might have different body parts
		private GameObject[] children;
		[SerializeField]
		public ParticleSystem[] tears;
		private DragCharacterController[] dragCharacterControllers;
		private float cumulativeTime;
		private Vector3 originalBodyTransform;
		private DragCharacterController headDragController;
		private tk2dSpriteAnimator stateAnimator;
		private tk2dSpriteAnimator headAnimator;
		private tk2dSpriteAnimator[] allAnimators;
		private bool isFaceAnimating = false;
		private int recentlyHit = 0;
		private DateTime nextPossibleVoiceSound;
		private Animator animator;
		private static System.Object Lock = new System.Object();
		
		public float headBuoyancy = 10f;
		public float health = 100f;
		[HideInInspector]
		public bool showBlood = true;
		public bool shouldResetCounter { get; set; }
		
		public float originalCoinMultiplier = 1f;
		public float coinMultiplier = 1f;
		public float damageMultiplier = 1f;
		public float coinMultiplierCap = 0.2f;
		public float damageCap = 5f;
		public float coinCap = 5f;
		
		private DateTime nextPossibleDamage;
		private bool isCrying;
		private bool isElectrocuted;
		private bool isReviving;
		private bool isDead;
		private WeaponType lastWeaponType;
	
		void Start() 
		{
				originalBodyTransform = body.transform.localPosition;
		
				// So he is not left hovering as he falls, we gravitate him up using this buoyancy.
				// When he revives we again lower it to the original gravity.
				head.rigidbody2D.gravityScale = -headBuoyancy;
				
				headDragController = head.GetComponent<DragCharacterController>();
				
				// this is important to reference BEFORE we add the appendage components to the body script below.
				// That's because appendages have their own DragCharacterController, and we don't want it doing it twice.
				dragCharacterControllers = GetComponentsInChildren<DragCharacterController>();
		
				idleSoundTimeout = DateTime.Now.AddSeconds(idleDelay);
				
				children = new GameObject[]{head, body, leftArm, leftLeg, rightArm, rightLeg};
				stateAnimator= state.GetComponent<tk2dSpriteAnimator>();
				headAnimator = head.GetComponent<tk2dSpriteAnimator>();
				
				animator = GetComponent<Animator>();
				allAnimators = GetComponentsInChildren<tk2dSpriteAnimator>();
				
				if (AVPrefs.HasKey("CoinMultiplier")) {
						coinMultiplier = AVPrefs.GetFloat("CoinMultiplier", 0.0f);
						lastWeaponType = (WeaponType)AVPrefs.GetInt("LastWeapon", 0);
				}
		}
		
		public void Reset() 
		{
				body.rigidbody2D.velocity = Vector2.zero;
				body.transform.localPosition = originalBodyTransform;
		}
		
		void Update() 
		{
				cumulativeTime += Time.deltaTime;
				
				if (headDragController.isDragging) 
				{
						StartCoroutine(ResetHit());
						shouldResetCounter = true;
				}
				
				if (shouldResetCounter)
				{
						shouldResetCounter = false;
						cumulativeTime = 0;
						return;
				}
		
				if (cumulativeTime > standUpTimeout)
				{
						cumulativeTime = 0;
						
						if (!headDragController.isDragging)
						{
								headDragController.ResetGravityScale();
								
								StartCoroutine(ReviveIfNeeded());
						
								// Return buoyancy for head so later it floats up if user falls it down
								head.rigidbody2D.gravityScale = -headBuoyancy;
								
								SetState("Ice", false); // in case we were frozen, this ensures we can stand up
					}
				}
				
				if (body.transform.position.y < -10)
				{
						Reset();
				}
				
				foreach (var child in children) 
				{
						// Mechanim animations cause all rigidbodies set to kinematic to fall off the player. We toggle this here
						if (child.rigidbody2D)
								child.rigidbody2D.isKinematic = animator.enabled;
				}
				
				if (DateTime.Now > idleSoundTimeout && health > 0) 
				{
						idleSoundTimeout = DateTime.Now.AddSeconds(idleDelay);
		
						AudioClip sound = PlayRandomSoundFromSet(idleSounds);
						StartCoroutine(TalkFace(sound));
				}
		}

		private void ShowFaceFrame(int frame)
		{
				// Maps health to a face level 1 to 4: 99 gives 4-(100/25)=0 so it is bumped only
				// at exactly 100; 60 gives 4-(61/25)=2; 0 gives 4-(1/25)=4.
				int level = 4 - ((int)(health + 1f) / 25);
			
			if (health == 100)
			{
					level = 1;
			}
			
				UpdateBodyPartsFrames(level);
				// Level 0 happens for health between 99 and 100, and then the head keeps its
				// current clip.
				if (level > 0)
				{
						headAnimator.Play("Head" + level);
						headAnimator.SetFrame(frame);
						headAnimator.Pause();
				}
		}
		
		private IEnumerator TalkFace(AudioClip c) 
		{
				// A null clip means the voice was suppressed or the set was empty, so the mouth
				// does not move.
				if (c == null) yield break;
				
				float totalSoundLength = 0;
				// Each pass takes 0.2 seconds, so a 0.5 second clip runs three passes and the
				// mouth can outlast the sound by up to 0.2 seconds.
				do
				{
						ShowFaceFrame(4);
						yield return new WaitForSeconds(0.1f);
						ShowFaceFrame(1);
						yield return new WaitForSeconds(0.1f);
						totalSoundLength += 0.2f;
				} while (totalSoundLength < c.length);
				
				ShowFaceFrame(0);
				
		}
		
		public AudioClip PlayRandomSoundFromSet(AudioClip[] sounds) 
		{
				// Voice lines are rate-limited: after a clip, nothing else plays until its length
				// plus 1.5 seconds has passed.
				if (DateTime.Now < nextPossibleVoiceSound)
				{
						return null;
				}
				
				if (sounds.Length == 0)
				{
						return null;
				}
			
			// Range with int bounds excludes the upper bound, so every index is valid.
			int soundIndex = UnityEngine.Random.Range(0, sounds.Length);
			AudioClip sound = sounds[soundIndex];
			if (sound == null)
			{
					return null;
			}
			// Use clip so we can disable mouth animation of the head when the sound is over
			audio.PlayOneShot(sound);
			// Returning the clip lets callers time the mouth animation to the sound length.
			nextPossibleVoiceSound = DateTime.Now.AddSeconds(sound.length + 1.5f);
			return sound;
		}
		
		public void PlayRandomHitSound() 
		{
				 PlayRandomSoundFromSet(hitSounds);	
		}
		
		IEnumerator FadeToGray() 
		{
			yield break;
		}
		
		IEnumerator FadeToColour() 
		{
			yield break;
		}
		
		/// <summary>
		/// Runs once per death because Hit only calls it while isDead is false; ReviveIfNeeded
		/// clears the flag.
		/// </summary>
		private void StartDeathSequence(WeaponController weapon)
		{
				isDead = true;
			
				int deathCount = 0;
				// The death count persists across sessions and grows by one per death.
				if (AVPrefs.HasKey("DeathCount"))
				{
						deathCount = AVPrefs.GetInt("DeathCount", 0);
				}
				deathCount++;
				AVPrefs.SetInt("DeathCount", deathCount);
			
				// The rate popup is shown at most once, from the third death on, and marks the
				// flag so later deaths show an interstitial instead.
				if (!AVPrefs.HasKey("UserHasRated") && hud.gameVersion.asksToRate && deathCount >= 3)
				{
						AVRateMe.ShowRateMePopup(null);
						AVPrefs.SetBool("UserHasRated", true);
				}
				else if (AVPrefs.HasKey("UserHasRated"))
				{
						hud.ShowInterstitial();
				}
			
				AVPrefs.Save();
			
				// Important this occurs before the coin multiplier is decreased
				if (weapon != null)
				{
						Singleton<StatisticsController>.Instance.AddKill(weapon);
				}
				
				// Upward kick with a random sideways part between -5000 and 5000 so each death
				// flings the body differently.
				Vector2 randomForce = new Vector2(UnityEngine.Random.Range(-5000f, 5000f), 5000f);
				body.rigidbody2D.AddForce(randomForce);
			
			 	ShowDeadHead();
				StartCoroutine(FadeToGray());
				Singleton<SlowMotionController>.Instance.ToggleSlowMotion(true);
				PlayRandomSoundFromSet(deathSounds);
				
				// We don't need to heal, or remove his colour as he will when coming back to life
		
				StartCoroutine(ResetHit());
		}
		
		/// <summary>
		/// Damage 3 with multiplier 0.5 gives 1.5 coins; damage 200 with multiplier 1 and coinCap 5
		/// gives 5; a zero result still pays 0.01.
		/// </summary>
		private void CapDamageAndAwardCoinsBasedOnDamage(float damage)
		{
				// Cap damage at 100%, not less than 0.01
				damage = Mathf.Max(0.01f, Mathf.Min(100, damage));
				float coins = damage * coinMultiplier;
				
				// Cap at coinCap, not less than 0.01
				coins = Mathf.Max(0.01f, Mathf.Min(coinCap, coins));
				
				Singleton<CurrencyController>.Instance.AddCoins(coins);
		}
		
	private void PlayHitSound(float previousHealth)
	{
				// Play sound every 25% we lose, so we're on 3/4 now
				if (health < 75 && previousHealth >= 75)
				{
						audio.Stop();
						// Moving the voice cooldown into the past lets the milestone line
						// interrupt whatever voice was playing.
						nextPossibleVoiceSound = DateTime.Now.AddSeconds(-1);
					
						PlayRandomSoundFromSet(health3_4Sounds);
				}
				else if (health < 50 && previousHealth >= 50)
				{
						audio.Stop();
						nextPossibleVoiceSound = DateTime.Now.AddSeconds(-1);
					
						PlayRandomSoundFromSet(health1_2Sounds);
				}
				else if (health < 25 && previousHealth >= 25)
				{
						audio.Stop();
						nextPossibleVoiceSound = DateTime.Now.AddSeconds(-1);
					
						PlayRandomSoundFromSet(health1_4Sounds);
				}
				else
				{
						// Play a little sound for each hit on body
						PlayRandomHitSound();	
				}
	}
	
	private void ShowBloodOrTears(GameObject bodyPart)
	{
			// Show bloody mess if it's not an electrocution or dragging of enemy - only on weapon attacks
			if (!state.activeInHierarchy)
			{
					// Show blood bleeding
					if (bodyPart && showBlood)
					{
							Vector3 bloodPosition = bodyPart.transform.position;
							bloodPosition.z -= 1;
							GameObject.Instantiate(blood, bloodPosition, Quaternion.identity);
					}
					
					// Start crying if we're not
					if (!isCrying)
					{
							StartCoroutine(AnimatePain());
					}
			}
	}
	
	private void CauseToFallToFloor()
	{
			foreach (var dcc in dragCharacterControllers)
			{
					dcc.LowerGravityScale();
			}
	}
	
	private void UpdateCoinMultiplier(WeaponController weapon)
	{
			// New weapon, restart coinMultiplier
			if (weapon != null)
			{
					// Repeated hits with the same weapon scale the multiplier by
					// coinMultiplierSpeed each time, never below coinMultiplierCap; switching
					// weapons restores the original value.
					if (weapon.weaponType == lastWeaponType)
					{
							coinMultiplier *= weapon.coinMultiplierSpeed;
							if (coinMultiplier < coinMultiplierCap) 
							{
								coinMultiplier = coinMultiplierCap;
							}
					}
					else
					{
							coinMultiplier = originalCoinMultiplier;
					}
					
					lastWeaponType = weapon.weaponType;
			}
	}
	
	private void PlayWeaponSound(AudioClip sound)
	{
					// Play sound when hit
			if (sound && !audio.isPlaying) 
			{
					audio.PlayOneShot(sound);
			}
	}
	
	private void UpdateHealth(float damage)
	{
				health -= damage * damageMultiplier;
				// Health is clamped at 0 so the death check can compare with exactly 0.
				health = Mathf.Max(health, 0);
	}
	
	private void HitBody(GameObject bodyPart, Vector2 force)
	{
				// Only add force if body was tapped
				if (bodyPart)
				{
						bodyPart.rigidbody2D.AddForce(force);
				}
	}
		
	/// <summary>
	/// Order matters: the multiplier is updated before coins are awarded, and previous health is
	/// captured before damage so voice milestones can be detected.
	/// </summary>
	public void Hit(GameObject bodyPart, Vector2 force, float damage, AudioClip sound, WeaponController weapon)
		{			
				UpdateCoinMultiplier(weapon);
				PlayWeaponSound(sound);
				HitBody(bodyPart, force);
				CauseToFallToFloor();
				ShowBloodOrTears(bodyPart);
				
				float previousHealth = health;
				UpdateHealth(damage);
				
				// Play death sequence if health is 0, and we haven't revived (health = 100)
				if (health == 0 && !isReviving && !isDead)
				{
						StartDeathSequence(weapon);
				}
				else
				{
						// Update global statistics
						Singleton<StatisticsController>.Instance.AddToStat(Statistic.TotalHits, 1);
					
						CapDamageAndAwardCoinsBasedOnDamage(damage);
						
						PlayHitSound(previousHealth);
				}
			
				// Any hit postpones the next idle line by the full idle delay.
				idleSoundTimeout = DateTime.Now.AddSeconds(idleDelay);
		}
		
	private IEnumerator ReviveIfNeeded()
	{
				// We reset the grayscale and health together
				if (health > 0)
				{
						yield break;
				}
					
				// Revive steps the face from level 4 to 1 over 0.8 seconds; isReviving stays true
				// until the end so hits during it cannot kill again.
				Singleton<SlowMotionController>.Instance.ToggleSlowMotion(false);
			
				// We need to fade this as we revive - to feel right
				StartCoroutine(FadeToColour());
				PlayRandomSoundFromSet(reviveSounds);
				
				// First state is sad face.. and do body part animations
				Revive(4);
				
				yield return new WaitForSeconds(0.2f);
				Revive(3);
				
				yield return new WaitForSeconds(0.2f);
				Revive(2);
				
				yield return new WaitForSeconds(0.2f);
				Revive(1);
				
				yield return new WaitForSeconds(0.2f);
				isReviving = false;
				isDead = false;
				isFaceAnimating = false;
			
				// Return health bar to 100
				health = 100;
		}
		
		private void Revive(int state)
		{
				isReviving = true;
				
				if (state > 0)
				{
						headAnimator.Play("Head" + state);
						// The frame index equals the level here, unlike other callers.
						headAnimator.SetFrame(state);
						headAnimator.Pause();
				}
				UpdateBodyPartsFrames(state);
		}
		
		private IEnumerator ResetHit() 
		{
				// A counter rather than a flag, so overlapping calls each hold it for their own
				// 1.5 seconds.
				recentlyHit ++;
				yield return new WaitForSeconds(1.5f); 
				recentlyHit --;
		}
		
		private void ShowDeadHead()
		{
					// Dead face
				UpdateBodyPartsFrames(4);
				isFaceAnimating = true;
				
				headAnimator.Play("HeadDead");
				headAnimator.SetFrame(0);
				headAnimator.Pause();
		}
		
		IEnumerator AnimatePain()
		{
				// Only one pain animation runs at a time; ShowDeadHead sets the flag so pain never
				// replaces the dead face.
				if (isFaceAnimating)
				{
						yield break;
				}
			
				// Leave state blank if dead
				if (health == 0)
				{
						ShowDeadHead();
						yield break;
				}
			
				isFaceAnimating = true;
			
				// Face animations are on 25, 50, 75 and 100 frames separately as each face has a limited set
				int iState = 4 - (int)health / 25;
				if (iState != 0)
				{
					// Random frame between 1 and 6.
					int frame = UnityEngine.Random.Range(1, 7);
					headAnimator.Play("Head" + iState);
					headAnimator.SetFrame(frame);
					headAnimator.Pause();
				}
				
				UpdateBodyPartsFrames(iState);
			
				// Waits one frame before the half-second hold.
				yield return null;
				yield return new WaitForSeconds(0.5f);
				
				headAnimator.SetFrame(0);
				headAnimator.Pause();
				
				isFaceAnimating = false;
		}
		
		private void UpdateBodyPartsFrames(int level)
		{
				// Level 0 and out-of-range values leave body parts unchanged.
				if (level < 1 || level > 4)
				{
						return;
				}
			
				foreach (var animator in allAnimators)
				{
					// The state overlay animator runs its own clip and must not be forced to a
					// level frame.
					if (animator != stateAnimator)
					{
						// Body part frames are zero-based, so level 1 uses frame 0.
						animator.SetFrame(level - 1);
					}
				}
		}
		
		private void SetState(string stateAnim, bool active)
		{
				foreach (var child in children) 
				{
						if (child.renderer)
						{
								// Body parts are hidden while an effect overlay shows, and shown
								// again when it ends.
								child.renderer.enabled = !active;
						}
				}
				state.SetActive(active);
				stateAnimator.PlayFrom(stateAnim, 0);
		}
	
		public void Electrocute(bool active)
		{		
				if (active) 
				{
						// Do a little test here to prevent infinite electrocution coroutines (e.g. moving arm bar across electrocuted object)
						if (!isElectrocuted)
						{
								SetState("Elec", active);
								isElectrocuted = true;
								StartCoroutine(ElectricAnim());
						}
				}
				else
				{
						isElectrocuted = false;
						SetState("Elec", active);
				}
		}
	
		private IEnumerator ElectricAnim() 
		{
				// Alternates overlay and body every 0.1 seconds until Electrocute(false) clears
				// the flag.
				while (isElectrocuted)
				{
						state.SetActive(true);
						stateAnimator.PlayFrom("Elec", UnityEngine.Random.Range(1, 3));
						foreach (var child in children) 
						{
								if (child.renderer)
								{
										child.renderer.enabled = false;
								}
						}
						
						yield return new WaitForSeconds(0.1f);
						state.SetActive(false);
						foreach (var child in children) 
						{
								if (child.renderer)
								{
										child.renderer.enabled = true;
								}
						}
						yield return new WaitForSeconds(0.1f);
				}
		}
	
		public void SetAlight(bool active) 
		{
				SetState("Fire", active);
		}
	
		public void Freeze(bool active) 
		{
				SetState("Ice", active);
		}
		
		public void HandleCollision(GameObject bodypart, Collision2D other) 
		{
				// The lock and 0.1 second cooldown stop several touching parts from dealing damage
				// for the same impact.
				lock (Lock) {
						if (DateTime.Now < nextPossibleDamage)
						{
								return;
						}
				
						// Impacts at relative speed 5 or below are ignored.
						if (other.relativeVelocity.magnitude > 5) 
						{
								// Speed 10 with mass 1 gives 3 damage; any result above damageCap
								// is cut to it. Against a collider with no body, such as the
								// floor, the part's own mass counts.
								float mass = other.rigidbody != null ? other.rigidbody.mass : bodypart.rigidbody2D.mass;
								float damage = Mathf.Min(other.relativeVelocity.magnitude * mass * 0.3f, damageCap);
								WeaponController weapon = null;
								if (other.gameObject)
								{
										weapon = other.gameObject.GetComponent<WeaponController>();
										
										// Apply different statistics if shot by a weapon - for better in game accuracy
										if (weapon != null)
										{
												damage = weapon.weaponDamage;
										}
			
										// The cooldown starts only when the other collider has a
										// GameObject.
										nextPossibleDamage = DateTime.Now.AddSeconds(0.1f);
								}
								
								Hit(bodypart, Vector2.zero, damage, null, weapon);
						}
				}
		}
		
		public void Cry(bool crying) 
		{
				// A dead opponent never cries, and stops its tears.
				if (health == 0)
				{
						crying = false;
				}
				
				isCrying = crying;
				foreach (var tear in tears)
				{
						tear.enableEmission = crying;
				}
				
				if (isCrying)
				{
						int state = 4 - (int)health / 25;
						// Clamped to 1 so full health still picks the first head clip.
						state = Mathf.Max(state, 1);
					
						int frame = 2;
						if (state > 0)
						{
								headAnimator.Play("Head" + state);
								headAnimator.SetFrame(frame);
								headAnimator.Pause();
						}
				}
				else
				{
						if (health == 0)
						{
								ShowDeadHead();
								return;
						}
						
						int state = 4 - (int)health / 25;
						state = Mathf.Max(state, 1);
					
						int frame = 0;
						if (state > 0)
						{
								headAnimator.Play("Head" + state);
								headAnimator.SetFrame(frame);
								headAnimator.Pause();
						}
				}
		}
		
		/// <summary>
		/// Stores the multiplier and last weapon so Start restores the combo next session.
		/// </summary>
		public void SaveCoinMultiplier()
		{
				AVPrefs.SetFloat("CoinMultiplier", coinMultiplier);
				AVPrefs.SetInt("LastWeapon", ((int)lastWeaponType));
				AVPrefs.Save();
		}
}
