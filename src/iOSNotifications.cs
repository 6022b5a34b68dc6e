/*
 * Static entry points for registering for, scheduling and clearing notifications, callable without
 * an instance.
 */
using UnityEngine;

public class iOSNotifications : MonoBehaviour
{
    public static void RegisterForNotifications()
    {
    }

    public static void ScheduleIOSNotification(string notificationText, float delayHours)
    {
    }

    public static void ClearNotifications()
    {
    }
}
