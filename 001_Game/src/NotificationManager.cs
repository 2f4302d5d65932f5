/*
 * Keeps one notification value per NotificationType, saves the whole set to notifications.json,
 * and raises NotificationChanged whenever a value is stored or removed. Set and Get work under a
 * static mutex, and Get hands out clones so callers cannot change the stored values. Values are
 * wrapped in ValueHolder<T> and saved with full type names, which lets Load restore them as their
 * original types. NotificationManagerComponent holds the manager so Instance can reach it through
 * the world's global components.
 */
using Game.Components.Notifications;
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    [Component("Manager/NotificationManagerComponent", false)]
    public class NotificationManagerComponent :
    ObjectHolderComponent<NotificationManager>
    {
    }

    /// <summary>
    /// Carries the changed type and its new value; a null value means the notification was removed.
    /// </summary>
    public class NotificationChangedEventArgs : EventArgs
    {
        private object mData;

        public NotificationType Type { get; private set; }

        public bool IsReset => mData == null;

        public NotificationChangedEventArgs(NotificationType type, object data)
        {
            Type = type;
            mData = data;
        }

        /// <summary>
        /// Casts to T without checking, so the caller must ask for the type that was set.
        /// </summary>
        public T Get<T>() => mData == null ? default(T) : (T)mData;
    }

    public class NotificationManager
    {
        public static NotificationManager Instance => GameApplication.Instance?.World?.GetGlobalComponent<NotificationManagerComponent>()?.RefObject;

        public event EventHandler<NotificationChangedEventArgs> NotificationChanged;

        private class ValueHolder<T>
        {
            public T Value { get; set; }
        }

        private Dictionary<NotificationType, object> mNotifications = new Dictionary<NotificationType, object>();

        private const string kSaveFile = "notifications.json";

        /// <summary>
        /// The mutex is static, so every manager instance shares it. Mutex lets the owning thread
        /// enter again, which allows Set to call Get while holding it.
        /// </summary>
        static Mutex mutex = new Mutex();

        public NotificationManager()
        {
            Load();
        }

        /// <summary>
        /// A non-null value is stored when the type is absent, holds a different type, or Get does
        /// not return an equal value; null removes the entry. Either change saves the file and
        /// raises the event with the new data, while an unchanged value does neither.
        /// </summary>
        public void Set<T>(NotificationType type, T data) where T : ICloneable
        {
            mutex.WaitOne();
            bool changed = false;

            if (data != null)
            {
                if (!Contains(type) || !(mNotifications[type] is ValueHolder<T>) || !(Get<T>(type)?.Equals(data) ?? false))
                {
                    mNotifications[type] = new ValueHolder<T> { Value = data };
                    changed = true;
                }
            }
            else
            {
                changed = mNotifications.Remove(type);
            }

            if (changed)
            {
                Store();
                NotificationChanged?.Invoke(this, new NotificationChangedEventArgs(type, data));
            }
            mutex.ReleaseMutex();
        }

        public T Get<T>(NotificationType type) where T : ICloneable
        {
            mutex.WaitOne();
            var result = default(T);

            // While the tutorial hides notifications, only its allowed types are returned; other
            // types give default(T) even when stored.
            if (Contains(type) && (!TutorialManager.Instance.ShouldHideNotifications || (TutorialManager.Instance.AllowedNotificationTypes?.Contains(type) ?? false)))
            {
                result = (T)((ValueHolder<T>)mNotifications[type]).Value.Clone();
            }
            mutex.ReleaseMutex();
            return result;
        }

        public List<ItemIdNotificationData> GetListByType(NotificationType type)
        {
            return Contains(type) && !TutorialManager.Instance.ShouldHideNotifications ? Get<CloneableList<ItemIdNotificationData>>(type).ToList() : new List<ItemIdNotificationData>();
        }

        public bool Contains(NotificationType type) => mNotifications.ContainsKey(type);

        /// <summary>
        /// Goes through Set with null, so an existing entry is removed, saved and reported with
        /// IsReset true. A missing entry causes no save and no event.
        /// </summary>
        public void Reset(NotificationType type) => Set<ICloneable>(type, null);

        public void Refresh()
        {
            foreach (var n in mNotifications.Keys)
            {
                NotificationChanged?.Invoke(this, new NotificationChangedEventArgs(n, Get<CloneableList<ItemIdNotificationData>>(n)));
            }
        }

        private void Store()
        {
            // TypeNameHandling.All writes the concrete type of each object value so Load can
            // rebuild them; any failure is only logged.
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
            try
            {
                var json = JsonConvert.SerializeObject(mNotifications, settings);
                using (var stream = SaveStream.OpenWrite(kSaveFile))
                    stream.Write(json);
            }
            catch (Exception e)
            {
                LogUtils.Error($"Exception '{e.Message}' thrown during 'NotificationManager' serialization!");
            }
        }
        
        public void ResetAll()
        {
            // Unlike Reset, replaces the whole dictionary without raising NotificationChanged.
            mNotifications = new Dictionary<NotificationType, object>();
            Store();
        }

        private void Load()
        {
            if (SaveStream.Exists(kSaveFile))
            {
                var json = SaveStream.ReadAllText(kSaveFile);
                if (!string.IsNullOrEmpty(json))
                {
                    var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
                    try
                    {
                        // If parsing fails, the error is logged and the empty dictionary from
                        // construction is kept.
                        mNotifications = JsonConvert.DeserializeObject<Dictionary<NotificationType, object>>(json, settings);
                    }
                    catch (Exception e)
                    {
                        LogUtils.Error($"Exception '{e.Message}' thrown during 'NotificationManager' deserialization!");
                    }
                }
            }
        }
        /// <summary>
        /// Adds the free blind bag notification when neither it nor a running free reward timer
        /// exists, and removes it when both exist; the other two cases are left as they are.
        /// </summary>
        public void ResetFreeBlindBagNotification()
        {
            var hasNotification = Contains(NotificationType.FreeGachaReady);
            var hasTimeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("BlindBagRewards_Free").IsRunning();
            if (!hasNotification && !hasTimeChecker)
            {
                var list = new CloneableList<ItemIdNotificationData>();
                var data = new ItemIdNotificationData { ID = "FreeBlindBagLimit", State = NotificationState.New };
                list.Add(data);
                Set(NotificationType.FreeGachaReady, list);
            }
            else if (hasNotification && hasTimeChecker)
            {
                Reset(NotificationType.FreeGachaReady);
            }
        }
    }
}
