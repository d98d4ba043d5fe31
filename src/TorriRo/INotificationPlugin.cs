using System;

namespace TorriRo
{
	/// <summary>
	/// The platform code NotificationController schedules and cancels local notifications with.
	/// </summary>
	public interface INotificationPlugin
	{
		Notification ScheduleNotification(string action, string body, DateTime time);
		void CancelNotification(Notification note);
		void CancelAllLocalNotifications();
	}
}
