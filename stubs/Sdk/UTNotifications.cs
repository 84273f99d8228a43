// Stand-in for the UTNotifications push-notification package (UTNotifications.Manager).
// Sends and shows nothing; keeps whether notifications are enabled.

namespace UTNotifications
{
    public class Manager
    {
        static Manager instance;

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Manager();
                }
                return instance;
            }
        }

        bool notificationsEnabled = true;

        /// <summary>Whether notifications are enabled (the last SetNotificationsEnabled; true at first).</summary>
        public bool NotificationsEnabled()
        {
            return notificationsEnabled;
        }

        public void SetNotificationsEnabled(bool enabled)
        {
            notificationsEnabled = enabled;
        }
    }
}
