// Stand-in for the Plugin.FirebasePushNotification package: the phone's push service.
// Subscribing to a topic prints one line per topic.
using System;

namespace Plugin.FirebasePushNotification
{
    /// <summary>
    /// The device's push notification service.
    /// </summary>
    public interface IFirebasePushNotification
    {
        void Subscribe(string topic);

        void Subscribe(string[] topics);
    }

    /// <summary>
    /// Gives the device's push notification service.
    /// </summary>
    public static class CrossFirebasePushNotification
    {
        private static readonly IFirebasePushNotification current = new PrintedPush();

        public static IFirebasePushNotification Current
        {
            get { return current; }
        }

        /// <summary>
        /// A push service that prints each subscription.
        /// </summary>
        private sealed class PrintedPush : IFirebasePushNotification
        {
            public void Subscribe(string topic)
            {
                Console.WriteLine("[push] subscribed to " + topic);
            }

            public void Subscribe(string[] topics)
            {
                foreach (string topic in topics ?? new string[0])
                {
                    Subscribe(topic);
                }
            }
        }
    }
}
