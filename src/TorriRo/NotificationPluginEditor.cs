/*
 * Implements INotificationPlugin without scheduling anything: ScheduleNotification only builds and
 * returns a Notification from its arguments, and both cancel calls do nothing beyond an optional
 * log line.
 */
using UnityEngine;
using System;

using TorriRo;

namespace TorriRo
{
    public class NotificationPluginEditor : MonoBehaviour, INotificationPlugin
    {
        /// <summary>
        /// False by default, so every method here stays silent; the flag is static and shared by
        /// all instances.
        /// </summary>
        static bool DisplayEditorNotifications = false;

        public Notification ScheduleNotification(string action, string body, DateTime time)
        {
            if (DisplayEditorNotifications)
            {
                Debug.Log("Editor notification scheduled: <" + action + " : " + body + " : " + time + ">");
            }
            return new Notification(action, body, time);
        }
        public void CancelNotification(Notification note)
        {
            if (DisplayEditorNotifications)
            {
                Debug.Log("Editor notification cancelled: <" + note.action + " : " + note.body + " : " + note.time + ">");
            }
        }
        public void CancelAllLocalNotifications()
        {
            if (DisplayEditorNotifications)
            {
                Debug.Log("All notifications cancelled");
            }
        }
    }
}
