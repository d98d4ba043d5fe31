/*
 * Switches the game between normal speed and slow motion by dividing the time scale, physics step
 * and maximum frame delta by slowFactor. While slowed, it matches every audio source's pitch to
 * the time scale. Turning slow motion on drops weapons after a short delay. Turning it off
 * restores the saved values and pitch.
 */
using UnityEngine;
using System.Collections;

public class SlowMotionController : Singleton<SlowMotionController> {

	private float slowTimeScale,
				 slowFixedDelta,
				 slowMaxDelta;

	private float originalTimeScale,
				  originalFixedDelta,
		          originalMaximumDelta;
	public float slowFactor = 2f;

	public MainHUDHandler hud;
	public WeaponGenerator weaponGenerator;

	public bool isSlowMotionOn = false;

	/// <summary>
	/// The saved values are taken from whatever Time holds at Start. For example, with slowFactor
	/// 2, a time scale of 1 and a fixed step of 0.02 become 0.5 and 0.01.
	/// </summary>
	void Start () {
        originalTimeScale = Time.timeScale;
		originalFixedDelta = Time.fixedDeltaTime;
        originalMaximumDelta = Time.maximumDeltaTime;
		slowTimeScale = Time.timeScale/slowFactor;
		slowFixedDelta = Time.fixedDeltaTime/slowFactor;
        slowMaxDelta = Time.maximumDeltaTime/slowFactor;
	}

	static void SetPitch() {
		AudioSource[] sources = FindObjectsOfType<AudioSource>();
		foreach (var source in sources) {
			source.pitch = Time.timeScale;
		}
	}

	void Update () {
		// Only a scale strictly below the slow value triggers a reset, and a paused game (scale 0)
		// does not. With slowFactor 2, the normal slow scale of 0.5 does not trigger it.
		if (Time.timeScale < 1/slowFactor && Time.timeScale != 0) {
			hud.DidClickReset();
		}

		if (Time.timeScale == slowTimeScale) {
			SetPitch();
		}
	}

	public void ToggleSlowMotion(bool slowMotionOn) {
		isSlowMotionOn = slowMotionOn;
		Time.timeScale = slowMotionOn ? slowTimeScale : originalTimeScale;
		Time.fixedDeltaTime = slowMotionOn ? slowFixedDelta : originalFixedDelta;
		Time.maximumDeltaTime = slowMotionOn ? slowMaxDelta : originalMaximumDelta;
		if (slowMotionOn) {
			StartCoroutine(DropWeapons());
		}
		else {
			// Turning slow motion off sets pitch back to the restored time scale.
			SetPitch();
		}
	}

	IEnumerator DropWeapons() {
		// WaitForSeconds runs on scaled time, so this is 0.5 s of game time, which at slowFactor 2
		// is about one real second.
		yield return new WaitForSeconds(0.5f);
		weaponGenerator.DropWeapons();
	}

}
