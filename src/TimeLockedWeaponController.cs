/*
 * Keeps a weapon button locked until a set number of days after the first time this lock was seen,
 * and shows a countdown until then. Awake records or reloads that first-seen UTC moment and may
 * schedule a reminder notification. Update unlocks the button and removes this object once the
 * time is reached.
 */
using UnityEngine;
using System;
using TorriRo;

public class TimeLockedWeaponController : MonoBehaviour {

	public tk2dTextMesh label;
	
	public string key;
	
	public int daysToDelay;
	
	public tk2dSprite[] sprites;
	
	private DateTime availableTime;
	
	public WeaponButton button;

	private Notification weaponNotification;
	public bool sendsNotification = true;
	
	void Awake() {
		var seconds = 0.0;
		
		if (AVPrefs.HasKey(key)) {
			seconds = Double.Parse(AVPrefs.GetString(key, String.Empty));
		}
		else {
			// On the first run this stores the current time as UTC seconds since DateTime's zero
			// value, so later runs keep the original start.
			var currentSeconds = DateTime.UtcNow - new DateTime();
			
			seconds = currentSeconds.TotalSeconds;
			
			AVPrefs.SetString(key, seconds.ToString());
			AVPrefs.Save();
		}
		
		var date = new DateTime(0, DateTimeKind.Utc).AddSeconds(seconds);
		
		availableTime = date.AddDays(daysToDelay);
		
		if (sendsNotification){
			if (availableTime > DateTime.UtcNow) {
				sendsNotification = false;
				weaponNotification = NotificationController.Instance.ScheduleNotification("Get your weapon", "A time locked weapon has become available", availableTime);
			}
		}
		
	}

	void Update() {
		var remainingTime = availableTime - DateTime.UtcNow;
		
		// Less than one second left counts as unlocked, and destroying the GameObject ends these
		// per-frame checks.
		if (remainingTime.TotalSeconds < 1) {
			label.enabled = false;
			foreach (var sprite in sprites) {
				sprite.color = Color.white;
			}
			button.buttonIsEnabled = true;
		
			if (weaponNotification != null) {
				NotificationController.Instance.CancelNotification(weaponNotification);
			}
			Destroy(this.gameObject);
		}
		else {

			button.buttonIsEnabled = false;
			var days = remainingTime.Days;
			var hours = remainingTime.Hours;
			var minutes = remainingTime.Minutes;
			var seconds = remainingTime.Seconds;
			
			
			var timeLabel = "Available in \n ";
			if (days > 0) {
				// Whole days are rounded up, so 2 days 3 hours shows "3 days".
				timeLabel += (days + 1) + " days";
			}
			else {
				if (hours > 0) {
					timeLabel += (hours + "h ");
				}
				if (minutes > 0) {
					timeLabel += (minutes + "m ");
				}
				if (seconds > 0) {
					timeLabel += (seconds + "s ");
				}
			}
			timeLabel = timeLabel.Trim();
			label.text = timeLabel;
			
			
		}
		
		
	}
	
}
