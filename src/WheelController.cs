/*
 * Runs a prize wheel that is turned by dragging or by ForceSpin. A release that is fast enough
 * counts as a spin: it uses one spin, picks the next prize from a saved cyclic order, and presets
 * the wheel angle. Update then slows the wheel so it comes to rest on that prize, and shows and
 * awards it. Slower releases, and any spin attempt with no spins left, only coast and award
 * nothing. Update also greys the wheel and may offer a free-spins button when the balance is zero.
 */
using UnityEngine;

public class WheelController : MonoBehaviour {

	public Camera hudCamera;
	
	const float spinThreshold = 70.0f;
	bool reachedSpinThreshold = false;
	
	float startAngle;
	float startTransformAngle;
	float lastAngle;
	
	float spinSpeed = 0;
	
	public SpinPrize[] prizes;
	
	public int[] prizeOrder;
	
	public tk2dSprite wheelSprite;
	
	bool hasReachedZero = false;
	bool isSpinning = false;
	
	public GameObject freeSpinsButton;
	private bool failToSpin = false;
	
	private enum SpinDirection {
		Clockwise,
		Anticlockwise
	}
	
	private SpinDirection direction;
	
	
	public AudioClip prizeSound;
	
	public GameObject winPanel;
	
	public tk2dSprite prizeIcon;
	public tk2dSprite prizeIcon2;
	
	public tk2dTextMesh prizeLabel;
	
	private bool isSlowSpinning = false;

	
	public MainHUDHandler hud;

	

	public void ForceSpin() {
		if (isSpinning) return;

		// Random.Range with ints excludes the upper bound, so the speed is 71–77, above
		// spinThreshold; with no spins, 69 stays below it and the wheel only coasts.
		spinSpeed = spinThreshold + UnityEngine.Random.Range(1, 8);
		
		if (SpinCountController.Instance.spins == 0) {
			spinSpeed = 69;
		}
		
		Spin ();		
	}
	

	
	public void Spin() {
		hasReachedZero = false;
		
		direction = spinSpeed < 0 ? SpinDirection.Clockwise : SpinDirection.Anticlockwise;
		
		
		if (Mathf.Abs(spinSpeed) > spinThreshold) {
			
			var randomAngle = (float)(UnityEngine.Random.Range(0, 360));
			
			if (!failToSpin) {
				isSpinning = true;
				
				SpinCountController.Instance.Spin();
				
				int nextIndex = 0;
				
				if (AVPrefs.HasKey("NextIndex")) {
					nextIndex = AVPrefs.GetInt ("NextIndex", 0);
				}
				
				// prizeOrder holds 1-based prize slots, read at positions 0–19 in turn, with the
				// position kept across sessions.
				var number = prizeOrder[nextIndex] - 1;
			
				nextIndex++;
				nextIndex %= 20;
			
			
				AVPrefs.SetInt("NextIndex", nextIndex);
				AVPrefs.ScheduleSave();
			
				
				randomAngle = -(number * 20);
			}
			else {
				// With no spins the wheel still turns, as a coast that awards nothing.
				isSlowSpinning = true;
			}
			// The wheel starts at ±720 and slows by 120 degrees per second squared, so it turns
			// about 720²/(2·120) = 2160 degrees, six full turns, and rests near this preset angle.
			// The ±6 offset keeps it inside the slot's 20-degree band.
			transform.localEulerAngles = new Vector3(0, 0, randomAngle + (direction == SpinDirection.Clockwise ? - 6 :  6));
			
			spinSpeed = (direction == SpinDirection.Clockwise) ? -720 : 720;
			
			
			reachedSpinThreshold= true;
		}
		else {
			isSlowSpinning = true;
		}
	}
	
	
	void Update() {
		if (isSpinning || (isSlowSpinning)) {

			if (!hasReachedZero) {
				
				var reachedZero = (direction == SpinDirection.Clockwise) ? spinSpeed > 0 : spinSpeed < 0;
				
				if (reachedZero) {
					hasReachedZero = true;
					spinSpeed = 0;
					
					isSpinning = false;
					isSlowSpinning = false;
					if (reachedSpinThreshold && (!failToSpin)) {
						// Maps the resting z angle back to an index into prizes, in 20-degree
						// steps; index 0 spans 350–10 degrees.
						var index = (18 - (int)((transform.localEulerAngles.z + 10) / 20)) % 18;
						// Example: prize slot 3 turning clockwise starts at -60 - 6 = -66, which
						// reads back as z 294, and (18 - (int)(304 / 20)) % 18 = (18 - 15) % 18 =
						// 3.
						var prize = prizes[index];
						if (prize.type == SpinPrize.PrizeType.Weapon) {
							var weaponKey = prize.weaponPrize.GetComponent<WeaponController>().GetKeyForWeaponType();
							
							// A weapon the player already owns, marked by its preference key,
							// becomes one extra spin instead.
							if (AVPrefs.HasKey(weaponKey)) {
								prizeIcon.SetSprite("dino");
								prizeIcon2.SetSprite("dino");
								prizeLabel.text = "Free Spin";
								SpinCountController.Instance.spins+= 1;
							}
							else {
								prizeIcon.SetSprite("dino");
								prizeIcon2.SetSprite("dino");
								prizeLabel.text = prize.weaponPrize.name;
							}
							
						}
						else if (prize.type == SpinPrize.PrizeType.Coins) {
							prizeIcon.SetSprite("coin");
							prizeIcon2.SetSprite("coin");
							prizeLabel.text = prize.amount.ToString() + " Coins";
						}
						else if (prize.type == SpinPrize.PrizeType.Gems) {
							prizeIcon.SetSprite("gem");
							prizeIcon2.SetSprite("gem");
							prizeLabel.text = prize.amount.ToString() + " Gems";
						}
						
						prize.Award();
						winPanel.SetActive(true);
						AudioSource.PlayClipAtPoint(prizeSound, Vector3.zero);
					}
					
				}
				else {
					spinSpeed += 120.0f * Time.deltaTime * ((direction == SpinDirection.Clockwise) ? 1 : -1);
				}
			}

			transform.Rotate(new Vector3(0, 0, spinSpeed * Time.deltaTime));
		}
		
		// With no spins left and no full spin under way, failToSpin makes the next release coast
		// instead of using a spin.
		if (SpinCountController.Instance.spins == 0) {
			if (isSlowSpinning || (!isSpinning)) {
				failToSpin = true;
				wheelSprite.color = Color.gray;
				if (hud.gameVersion.offersFreeSpins) {
					freeSpinsButton.gameObject.SetActive(true);
				}
			}
			else {
				failToSpin = false;
				wheelSprite.color = Color.white;
				freeSpinsButton.gameObject.SetActive (false);
			}
		}
		else {
			failToSpin = false;
			wheelSprite.color = Color.white;
			freeSpinsButton.gameObject.SetActive(false);
		}
	}
	
	float GetAngle() {
		Vector3 mousePosition = hudCamera.ScreenToWorldPoint(Input.mousePosition);
		
		Vector3 vec = mousePosition - this.transform.position;
		float ang = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
		

		// This is the pointer angle relative to the press, added to the wheel angle at the press,
		// so dragging turns the wheel by the pointer's own angular change.
		return ang - startAngle + startTransformAngle;
	}
	
	void OnMouseDown() {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		
		if (isSpinning) {
			return;
		}
		reachedSpinThreshold = false;
		
		startAngle = 0;
		lastAngle = 0;
		startTransformAngle = 0;
		
		lastAngle = startAngle = GetAngle();
		startTransformAngle = this.transform.localEulerAngles.z;
	}
	
	void OnMouseDrag() {
		if (isSpinning) {
			return;
		}
		float angle = GetAngle ();

		
		if (lastAngle == angle) {
			return;
		}
		
		transform.localEulerAngles = new Vector3(0, 0, angle);
		
		lastAngle = angle;
	}
	
	void OnMouseUp() {
		if (TouchAbsorber.TouchWasAbsorbed) {
			return;
		}
		
		if (isSpinning) {
			 return; 
		}
		
		float angle = GetAngle ();
		float angleDiff = angle - lastAngle;

		// The speed comes from the last drag step only, and its sign sets the direction; for
		// example, a final 15-degree step gives 75, past the threshold of 70.
		spinSpeed = angleDiff * 5.0f;
		
		
		Spin ();
	}
	
	
	void DidClickDismissWinPanel() {
		winPanel.SetActive(false);
	}
}
