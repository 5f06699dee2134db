/*
 * Serializable pair of an integer Id and a string Data payload.
 */
using System;

namespace Assets.SimpleAndroidNotifications.Data
{
    [Serializable]
    public class NotificationCallback
    {
        public int Id;
        public string Data;
    }
}
