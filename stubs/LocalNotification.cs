// Stand-in for the LocalNotification plug-in (Android local notifications): the notification is
// printed, not posted.
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Inexact
    }

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Host.Print("[notification] " + title + " " + message);
    }
}
