using UnityEngine;
using System;
using System.Collections.Generic;

namespace TorriRo{
/// <summary>
/// Record of one scheduled reminder. It does not override equality, so two notes with the same
/// fields are still different keys.
/// </summary>
public class Notification
{
	public string action { get; set; }
	public string body { get; set; }
	public System.DateTime time { get; set; }

	public Notification(string action, string body, DateTime time) 
	{
		this.action = action;
		this.body = body;
		this.time = time;
	}
}


public class NotificationController : Singleton<NotificationController>
{
	//The plugin instance used by the notification controller for all platform
	//specific calls.
	private INotificationPlugin _pluginInstance;
	
	//A safe plugin instance accessor is needed because you can't cache the plugin
	//reference in Awake (Awake is sometimes called during initialization of new
	//class instances, before the object instance is actually instantiated)
	private INotificationPlugin PluginInstance
	{
		get
		{
			if(_pluginInstance == null)
			{
				// Created only on first access; every later call reuses this component.
				var go = new GameObject();
				go.name = "Notification Controller";
				_pluginInstance = go.AddComponent<NotificationPluginAndroid>();
			}
			return _pluginInstance;
		}
		set
		{
			_pluginInstance = value;
		}
	}

	public Notification ScheduleNotification(string action, string body, System.DateTime time)
	{
		return PluginInstance.ScheduleNotification(action, body, time);
	}

	public void CancelNotification(Notification body)
	{
		PluginInstance.CancelNotification(body);
	}

	public void CancelAllLocalNotifications()
	{
		PluginInstance.CancelAllLocalNotifications();
	}	
	
}


public class NotificationPluginAndroid : MonoBehaviour, INotificationPlugin {

	//Local notifications are registered when created. The scheduled
	//notifications are tracked here with their handles so that they can be
	//cancelled individually.
	private Dictionary<Notification, int> notifications = new Dictionary<Notification, int>();

	
	public Notification ScheduleNotification(string action, string body, System.DateTime time)
	{
		// The platform handle is kept so this note can later be cancelled on its own.
		int handle = AVAndroidInterface.Notifications.ScheduleNotification(
			action, body, time);
		
		var n = new Notification(
			action, body, time);
		
		// Keyed by reference, so only the exact instance returned here can find its handle again.
		notifications[n] = handle;
		return n;
	}
	
	public void CancelNotification(Notification note)
	{
		// Throws KeyNotFoundException for a note not returned by this component's
		// ScheduleNotification.
		int nid = notifications[note];
		AVAndroidInterface.Notifications.CancelNotification(nid);
	}
	
	public void CancelAllLocalNotifications()
	{
		AVAndroidInterface.Notifications.CancelAllLocalNotifications();

	}
}

}
