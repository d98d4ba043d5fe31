/*
 * Tracks the player's spin balance as a saved purchased count plus at most one daily free spin,
 * and keeps two labels current. Start loads the saved count, then uses the stored next-free-spin
 * time to decide whether the free spin is available. Update re-checks that time every frame and
 * shows a countdown. Spin spends the free spin first, which moves the next one to the following
 * local midnight, and only then touches the saved count.
 */
using UnityEngine;
using System;
using System.Globalization;

public class SpinCountController : Singleton<SpinCountController> {
	
	/// <summary>
	/// Preference key for the next free spin time, stored as local-clock seconds counted from
	/// DateTime's zero value.
	/// </summary>
	const string Key = "NextSpinAvailableAt";
	
	public tk2dTextMesh spinLabel;
	private float _spins = 0;
	public float spins
	{
		get { return _spins + freeSpins; }
		// The setter clamps first and then stores only the purchased part; for example, with a
		// free spin pending, setting 5 keeps 4 in _spins.
		set { if (value > 2000000000) { value = 2000000000; }  _spins = value - freeSpins; UpdateSpins();}
	}
	
	private int freeSpins = 0;
	
	public tk2dTextMesh nextSpinLabel;
	
	
	private void Update() {
		
		if (!AVPrefs.HasKey(Key)) return;

			
		DateTime now = System.DateTime.Now;
		
		var seconds = Double.Parse(AVPrefs.GetString(Key, String.Empty));
		
		DateTime nextDate = new DateTime().AddSeconds(seconds);


		TimeSpan remainingTime = nextDate - now;
		
		// Once that time has passed, the free spin is marked available and saved again on every
		// frame until Spin uses it.
		if (remainingTime.TotalSeconds < 0) {
			if (nextSpinLabel.text != "Free spin now!") {
				nextSpinLabel.text = "Free spin now!";
			}
			freeSpins = 1;
			UpdateSpins();
		}
		else {
			
			var hours = remainingTime.Hours;
			var minutes = remainingTime.Minutes;
			var secs = remainingTime.Seconds;
			
			var timeLabel = "Free spin in \n ";
			if (hours > 0) {
				timeLabel += (hours + "h ");
			}
			if (minutes > 0) {
				timeLabel += (minutes + "m ");
			}
			if (secs > 0) {
				timeLabel += (secs + "s ");
			}
			
			// For example, 1 h 0 m 5 s gives "Free spin in \n 1h 5s", because zero parts are
			// skipped.
			timeLabel = timeLabel.Trim();
			
			if (nextSpinLabel.text != timeLabel){
				nextSpinLabel.text = timeLabel;
			}
			
		}
	}
	
	private void UpdateSpins() {
		NumberFormatInfo fi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		fi.NumberGroupSeparator = " ";
		
		if(_spins + freeSpins == 1) {
			spinLabel.text = "1 Spin";
		}
		else if (_spins + freeSpins == 0){
			spinLabel.text = "No Spins";
		}
		else {
			// For example, 1500 gives "1 500 Spins" through the space group separator.
			spinLabel.text = (_spins + freeSpins).ToString("#,# Spins", fi);
		}
		AVPrefs.SetFloat("Spins", _spins);
		AVPrefs.Save();
	}
	
	private void PrepareTomorrowsSpin() {
		freeSpins = 0;
		var now = System.DateTime.Now;
		var tomorrow = now.Date.AddDays(1);
		
		var remainder = tomorrow - new DateTime();
		var seconds = remainder.TotalSeconds;
		
		AVPrefs.SetString(Key, seconds.ToString());
		AVPrefs.Save();
		
		UpdateSpins();
	}
	
	
	private void Start () {
		
		// This runs while freeSpins is still 0, so _spins receives the whole saved value.
		if (!AVPrefs.HasKey("Spins")) {
			spins = 0;
			spinLabel.text = "0";
		}
		else {
			spins = AVPrefs.GetFloat("Spins", 0);
		}
		
		if (AVPrefs.HasKey(Key)) {
			DateTime now = System.DateTime.Now;
			
			var seconds = Double.Parse(AVPrefs.GetString(Key, String.Empty));
			
			DateTime freeSpinTime = new DateTime().AddSeconds(seconds);
			
			
			if (now > freeSpinTime) {
				freeSpins = 1;
			}
	
		}
		else {
			freeSpins = 1;
		}

		UpdateSpins();
	}
	
	
	/// <summary>
	/// Subtract one spin from the total
	/// </summary>
	/// <returns>Returns false if the spin count is &lt; 1</returns>
	public bool Spin() {
		if (freeSpins == 1) {
			PrepareTomorrowsSpin();
			return true;
		}
		
		if (_spins < 1) { return false; }
		spins--;
		return true;
	}
}
