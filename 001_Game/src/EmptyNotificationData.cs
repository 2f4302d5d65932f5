/*
 * Provides one shared, field-less instance, Default, for notification payloads that carry no data.
 */
using Newtonsoft.Json;
using Common;
using Ixtarex.Engine;

namespace Game
{
    public class EmptyNotificationData
    {
        public static readonly EmptyNotificationData Default = new EmptyNotificationData();

        public EmptyNotificationData(){}
    }   
}
