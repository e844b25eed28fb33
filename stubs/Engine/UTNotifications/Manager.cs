// Stand-in for the UTNotifications plug-in: the notifications manager initialises and reports
// notifications enabled, but no push service exists here, so no registration id (push token)
// ever arrives and no notification is received or clicked.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public string title;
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
            Debug.Log("UTNotifications: initialised; no push service, so no registration id will arrive");
            return true;
        }

        public bool NotificationsEnabled()
        {
            return initialized;
        }
    }
}
