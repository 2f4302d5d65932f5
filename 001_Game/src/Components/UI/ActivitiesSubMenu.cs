/*
 * Abstract base for one sub menu behind a bottom-bar checkbox of an activities screen. The
 * constructor centres the button's text vertically and clears its badge. Subclasses supply
 * visibility, refresh, cleanup and timer updates. RequestRefresh only raises OnRefreshRequested,
 * so a listener decides when the refresh happens.
 */
namespace Game.Components.UI
{
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Text;
    using SwfInterface;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UserInterface;
    using Common;
    internal abstract class ActivitiesSubMenu
    {
        public bool IsEmpty { get; internal set; } = false;

        public ActivitiesSubMenu(SwfInterface.Activities.BottomBarCheckBox btn, SwfMovieClip view)
        {
            Button = btn;
            Button.On.TF.VAlign = TextFormatVAlign.Middle;
            Button.Off.TF.VAlign = TextFormatVAlign.Middle;
            Button.On.TF_Disabled.VAlign = TextFormatVAlign.Middle;
            // SetNotifications is virtual, so a subclass override runs here before the subclass
            // constructor body has run.
            SetNotifications();
        }

        private SwfInterface.Activities.BottomBarCheckBox Button { get; set; }
        public string NotAvailableText { get; internal set; }

        public virtual void SetNotifications(int count = 0)
        {
            (Button.Notification as SwfNotificationClip).SetNotificationCount(count, 0);
        }

        public void RequestRefresh()
        {
            OnRefreshRequested?.Invoke();
        }

        public event Action OnRefreshRequested;

        public abstract void SetVisible(bool visible);
        public abstract void Refresh();
        public abstract void Cleanup();
        public abstract void UpdateTimers();

        internal int NumberCompletedActivities<T>(List<T> list) where T: AchievementInfo
        {
            // Complete, unlocked entries are counted; a Daily entry also needs an Id above 0,
            // while other types count whatever their Id. For example, a complete unlocked Daily
            // with Id 0 is left out.
            var completedActivities = list.Where(act => act.activityState == ActivityState.Complete && !act.Locked && (act.activityType != ActivityType.Daily || act.Id > 0));
            return completedActivities.Count();
        }
    }
}
