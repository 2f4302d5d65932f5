/*
 * Static callbacks run when refresh timers complete, and each one updates the shared
 * PlayerProfile.Instance. The daily handler advances the login streaks and resets daily campaign
 * and achievement state. The arena handler resets PvP refreshes, the two energy handlers add
 * regenerated energy, and the free-energy handler restarts the free daily activities. Only the
 * energy handlers use cumulativeInvokes, passing it on as the amount to add.
 */
using System.Linq;
using Game.Components.Online;
using Game.Components.UI;
using Ixtarex;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;
using LorsaRa;

namespace Game.Components.Online
{
    internal class RefreshTimerCompletionEvents
    {
        public static void OnDailyTimerComplete(IRefreshTimer timer, int cumulativeInvokes)
        {
            PlayerProfile profile = PlayerProfile.Instance;

            //Reset daily login streak if a day is missed
            if ((TimeUtils.GetStartOfToday(timer.TimeZone == TimerTimeZone.Global ? System.DateTimeKind.Utc : System.DateTimeKind.Local) - timer.EndTime).Days > 0)
            {
                profile.ProfileStatistics.ResetCurrentLogInStreak();
                profile.DailyStreakData.ResetLoginStreak();
            }

            // The increments run after any reset, so a reset streak counts today's login again.
            profile.ProfileStatistics.IncrementCurrentLogInStreak();
            profile.ProfileStatistics.IncrementDaysLoggedIn();

            AchievementManager.Instance.RestartDailies();

            profile.DailyLoginData.DaysLoggedIn++;
            profile.DailyStreakData.CurrLoginStreak++;

            // When the streak exceeds the number of days in StreakWeek and every day has been
            // claimed, the streak restarts and the database streak is set again. For example, with
            // 7 entries all claimed, the 8th consecutive login resets it.
            if (profile.DailyStreakData.CurrLoginStreak > profile.DailyStreakData.StreakWeek.Count
                && profile.DailyStreakData.StreakWeek.Values.All(x => x.IsClaimed))
            {
                profile.DailyStreakData.ResetLoginStreak();
                GameDatabase.Instance.SetDailyStreak();
            }

            // Per-day campaign limits: shared minifig usage and the node and daily completion
            // counts are cleared.
            profile.CampaignProfileData.SharedMinifigsUsed = 0;
            profile.CampaignProfileData.SharedMinifigIds.Clear();
            profile.CampaignProfileData.ResetAllNodeCompletionCounts();
            profile.CampaignProfileData.ResetDailyCompletions();
        }

        public static void OnArenaTimerComplete(IRefreshTimer timer, int cumulativeInvokes)
        {
            PlayerProfile profile = PlayerProfile.Instance;

            profile.PvpProfileData.ResetDailyRefreshes();
        }

        public static void OnEnergyRegenTimerComplete(IRefreshTimer timer, int cumulativeInvokes)
        {
            PlayerProfile profile = PlayerProfile.Instance;
            
            // The energy added equals cumulativeInvokes rather than a fixed 1.
            profile.InventoryData.AddEnergy(cumulativeInvokes, "Energy", true);
        }

        public static void OnBinEnergyRegenTimerComplete(IRefreshTimer timer, int cumulativeInvokes)
        {
            PlayerProfile profile = PlayerProfile.Instance;

            profile.InventoryData.AddEnergy(cumulativeInvokes, "BinEnergy", true);
        }

        public static void OnNextFreeEnergyTimerComplete(IRefreshTimer timer, int cumulativeInvokes)
        {
            // Only activities with the Free subtype are restarted, with one RestartDaily call per
            // activity Id.
            AchievementManager.Instance.DailyActivities
                .Where(a => a.activitySubtype == ActivitySubType.Free)
                .ForEach(a => AchievementManager.Instance.RestartDaily(a.Id));
        }
    }
}
