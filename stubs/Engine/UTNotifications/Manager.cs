// Stand-in for the UTNotifications plug-in: the notifications manager initialises and reports
// notifications enabled. No push service exists here: the registration id (push token) that arrives,
// in the next frame, is the setting PUSH_REGISTRATION_ID (unset: none), and no notification is
// received or clicked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public string text;
    }

    public class Manager
    {
        public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);
        public delegate void OnNotificationClickedHandler(ReceivedNotification notification);
        public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

        private static readonly Manager instance = new Manager();

        public static Manager Instance { get { return instance; } }

        public event OnSendRegistrationIdHandler OnSendRegistrationId;
        public event OnNotificationClickedHandler OnNotificationClicked;
        public event OnNotificationsReceivedHandler OnNotificationsReceived;

        private bool initialized;

        private Manager()
        {
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            initialized = true;
            string id = Environment.GetEnvironmentVariable("PUSH_REGISTRATION_ID");
            if (string.IsNullOrEmpty(id))
                Debug.Log("UTNotifications: initialised; PUSH_REGISTRATION_ID not set, so no registration id will arrive");
            else
                EngineHost.RunOnMainThread(() => OnSendRegistrationId?.Invoke("FCM", id));
            return true;
        }

        public bool NotificationsEnabled()
        {
            return initialized;
        }
    }
}
