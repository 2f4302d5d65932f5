/*
 * Treats the three minifig readiness notification types as low priority and every other value of
 * the enum as high priority.
 */
using Newtonsoft.Json;
using Common;

namespace Game
{
    public static class NotificationTypeExtensions
    {
        public static bool GetIsHighPrio(this NotificationType type)
        {
            switch (type)
            {
                case NotificationType.MinifigLevelUpReady:
                case NotificationType.MinifigAbilityRankUpReady:
                case NotificationType.MinifigCanEquipGear:
                    return false;
                default:
                    return true;
            }
        }
    }
}
