/*
 * Pairs an item ID with a notification state; Clone makes a shallow member copy.
 */
using System;

namespace Game.Components.Notifications
{
    public class ItemIdNotificationData : ICloneable
    {
        public string ID { get; set; }
        public NotificationState State { get; set; }
        public object Clone() => MemberwiseClone();
    }
}
