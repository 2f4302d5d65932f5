/*
 * Loads achievement and daily-activity definitions from JSON assets, one category at a time, and
 * merges them with the player's saved progress and claims. It keeps three collections in step:
 * every unclaimed achievement link, the achievements currently shown, and the daily activities.
 * Gameplay code reports progress through UpdateAchievements, which raises counters, writes them to
 * the profile's achievement data and marks items Complete. The claim methods then pay rewards,
 * tell the server, record the claim and move achievement chains on to their next link. After each
 * change, notification entries are rebuilt from Complete items and pushed as ActivitiesUpdated.
 * Loading starts only once the profile has loaded, with the tutorial category first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UserInterface;
using Common;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game.Components.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Game.Components.Notifications;
using System;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Game/AchievementManager", false)]
    public class AchievementManager : GameComponent
    {
        /// <summary>
        /// Looked up through the world on every access rather than cached, so it always resolves to
        /// whichever AchievementManager component is active at that moment.
        /// </summary>
        public static AchievementManager Instance
        {
            get
            {
                return GameApplication.Instance.World.GetActiveComponent<AchievementManager>();
            }
        }

        /// <summary>
        /// Filled by ParseJson from Daily entries and never shrunk. RestartDailies and RestartDaily
        /// reset entries in place instead of replacing them.
        /// </summary>
        public List<ActivityInfo> DailyActivities { get; } = new List<ActivityInfo>();
        /// <summary>
        /// At load this holds at most one link per chain: the first unclaimed link, and only if it
        /// is unlocked. Claiming a link removes it and adds its next link. TryUnlockAchievement can
        /// add further entries.
        /// </summary>
        public List<AchievementInfo> AllVisibleAchievements { get; } = new List<AchievementInfo>();
        /// <summary>
        /// Every unclaimed link of every loaded chain, locked ones included. UpdateAchievements and
        /// UpdateSingleAchievement search only this list. HandleChildAchievements removes links
        /// from it once they are claimed.
        /// </summary>
        public List<AchievementInfo> AllInProgressAchievements { get; } = new List<AchievementInfo>();

        private List<AchievementInfo> CurrentlyUnavailableAchievements = new List<AchievementInfo>();
        /// <summary>
        /// Each Setup method replaces these lists wholesale instead of editing them, so every
        /// rebuild starts from empty.
        /// </summary>
        private List<ItemIdNotificationData> mAchievementNotifications = new List<ItemIdNotificationData>();
        private List<ItemIdNotificationData> mDailyNotifications = new List<ItemIdNotificationData>();
        private List<ItemIdNotificationData> mCalendarNotifications = new List<ItemIdNotificationData>();

        /// <summary>
        /// Builds a new list on each read. Free dailies stay in it even after they are claimed;
        /// every other daily leaves once Claimed. Locked dailies are never included.
        /// </summary>
        public List<ActivityInfo> UnclaimedDailyActivities
        {
            get
            {
                if (DailyActivities != null)
                    return DailyActivities.Where(info => !info.locked && (info.activityState != ActivityState.Claimed || info.activitySubtype == ActivitySubType.Free)).ToList();
                else
                    return new List<ActivityInfo>();
            }
        }

        /// <summary>
        /// UpdateNotificationManager calls this with a null-conditional, so pushing is skipped when
        /// no notification manager instance is returned.
        /// </summary>
        private NotificationManager NManager => NotificationManager.Instance;

        /// <summary>
        /// A single popup instance is reused for every claim; SpawnAchievementClaimedPopup clears
        /// its reward list before filling it again.
        /// </summary>
        private APRewardsPopupController mRewardsPopup = new APRewardsPopupController();
        /// <summary>
        /// Holds the categories that have not been loaded yet. UnlockAchievementCategory removes
        /// each entry after loading it, so each category is read at most once per component
        /// lifetime.
        /// </summary>
        private Dictionary<AchievementUnlockCategory, string> mAchievementCategoryFilepathMap = new Dictionary<AchievementUnlockCategory, string>();

        private const string kAchievementJsonFolderPrefix = "Json/";

        protected override void OnCreate()
        {
            base.OnCreate();

            // The subscription is posted to the application context instead of being made here, so
            // PlayerProfile.Instance is only touched when the context later runs the callback. The
            // category map below is filled synchronously and is therefore ready before any
            // profile-load event can trigger loading.
            GameApplication.Instance.Context.Post(x => { PlayerProfile.Instance.OnProfileLoadCompleteEvent += OnProfileLoadComplete; }, null);

            mAchievementCategoryFilepathMap.Add(AchievementUnlockCategory.Tutorial, "TutorialAchievements.json");
            mAchievementCategoryFilepathMap.Add(AchievementUnlockCategory.Main, "Achievements.json");
            mAchievementCategoryFilepathMap.Add(AchievementUnlockCategory.Dailies, "Dailies.json");
            mAchievementCategoryFilepathMap.Add(AchievementUnlockCategory.Challenge, "ChallengeAchievements.json");
        }

        public override void OnPostStart()
        {
            base.OnPostStart();
        }

        /// <summary>
        /// Each call adds another lambda that is never removed, so registering the same key twice
        /// makes the handler run twice on every elapse.
        /// </summary>
        private void TryAddListener(string key, Action handler)
        {
            TimeChecker timeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(key);
            LogUtils.Assert(timeChecker != null, "TimeCheckers should never be null for profile modifications. Only running or not running");
            timeChecker.ElapsedNotification += (sender, args) =>
            {
                handler?.Invoke();
            };
        }

        /// <summary>
        /// The tutorial category must load first, because UnlockAchievementCategory chains on to
        /// Main and Dailies only when the tutorial leaves nothing visible. The four timer hooks
        /// rebuild daily notifications when an energy timer elapses, so the Free daily's entry
        /// appears or disappears on time.
        /// </summary>
        private void OnProfileLoadComplete(object sender, System.EventArgs e)
        {
            UnlockAchievementCategory(AchievementUnlockCategory.Tutorial);

            TryAddListener("FreeEnergy", () => UpdateDailyNotifications());
            TryAddListener("FreeBinEnergy", () => UpdateDailyNotifications());
            TryAddListener("FreeEnergyExpiration", () => UpdateDailyNotifications());
            TryAddListener("FreeBinEnergyExpiration", () => UpdateDailyNotifications());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Reads the whole asset with one Read call, decodes it as UTF-8 and parses it. After the
        /// parsed entries are appended it re-evaluates daily locks, replays a zero-amount progress
        /// pass and rebuilds all notifications. If the file is missing or empty, it logs an error
        /// and leaves every list unchanged.
        /// </summary>
        private void LoadAndParseAchievementJson(string fileName)
        {
            JObject jsonAchievements = new JObject();
            fileName = kAchievementJsonFolderPrefix + fileName;
            if (GlfStream.Exists(fileName))
            {
                using (AssetStream stream = AssetStream.OpenRead(fileName))
                {
                    if (stream.CanRead && stream.Length > 0)
                    {
                        byte[] bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, (int)stream.Length);
                        string json = Encoding.UTF8.GetString(bytes);

                        jsonAchievements = Json.LoadObject(json);
                        stream.Close();

                        ParseJson(jsonAchievements);

                        // Locks must be settled before UpdateAllAchievements, because
                        // UpdateAchievements skips locked dailies.
                        UpdateDailiesLocks();
                        UpdateAllAchievements();
                        UpdateAllActivityNotifications();
                    }
                    else
                    {
                        LogUtils.Error("FAILED TO LOAD DUMMY ACHIEVEMENTS!");
                    }
                }
            }
            else
            {
                LogUtils.Error("DUMMY ACHIEVEMENTS DON'T EXIST!");
            }
        }

        /// <summary>
        /// Does nothing for categories that are already loaded or unknown. The map entry is removed
        /// even when the file failed to load, so a failed category is not retried. Because Tutorial
        /// is removed before the recursion, the recursion cannot loop. Example: a player who has
        /// claimed every tutorial link gets no visible achievements from Tutorial, so Main and
        /// Dailies load straight away.
        /// </summary>
        public void UnlockAchievementCategory(AchievementUnlockCategory category)
        {
            if (!mAchievementCategoryFilepathMap.ContainsKey(category))
                return;

            LoadAndParseAchievementJson(mAchievementCategoryFilepathMap[category]);
            mAchievementCategoryFilepathMap.Remove(category);

            if (category == AchievementUnlockCategory.Tutorial && AllVisibleAchievements.Count == 0)
            {
                UnlockAchievementCategory(AchievementUnlockCategory.Main);
                UnlockAchievementCategory(AchievementUnlockCategory.Dailies);
            }
        }

        /// <summary>
        /// This is the main progress entry point. Achievements are matched by subtype in the
        /// in-progress list without a lock check, so locked achievements still gather progress;
        /// dailies must also be unlocked. Only items that are InProgress advance. Items with a
        /// chaseRequirement advance once for each matching string in chaseRequirements, and never
        /// when that list is null. An amount of 0, as used by UpdateAllAchievements, re-checks
        /// completion and re-saves values without changing them.
        /// </summary>
        public void UpdateAchievements(ActivitySubType type, int amount = 1, List<string> chaseRequirements = null, bool updateNotifications = true)
        {
            List<AchievementInfo> relatedAchievements = AllInProgressAchievements.Where(ach => ach.activitySubtype == type).ToList();
            relatedAchievements.ForEach(ach =>
            {
                if (ach.activityState == ActivityState.InProgress)
                {
                    if (ach.chaseRequirement == null)
                    {
                        ModifyAchievement(ref ach, amount);
                    }
                    else
                    {
                        chaseRequirements?.ForEach(str =>
                        {
                            if (ach.chaseRequirement == str)
                            {
                                ModifyAchievement(ref ach, amount);
                            }
                        });
                    }
                } 
            });

            List<ActivityInfo> relatedDailies = DailyActivities.Where(ach => ach.activitySubtype == type && !ach.Locked).ToList();
            relatedDailies.ForEach(ach =>
            {
                if (ach.activityState == ActivityState.InProgress)
                {
                    if (ach.chaseRequirement == null)
                    {
                        ModifyDaily(ref ach, amount);
                    }
                    else
                    {
                        chaseRequirements?.ForEach(str =>
                        {
                            if (ach.chaseRequirement == str)
                            {
                                ModifyDaily(ref ach, amount);
                            }
                        });
                    }
                }

                // This block runs for CompleteAllDailies whatever its state. Its value is
                // overwritten with 1 when every other unlocked daily is claimed and with 0
                // otherwise, and then amount is added. Example: TryClaimDailies claims the last
                // daily and calls this with amount 1, so the value becomes 1 + 1 = 2 and any
                // target of 2 or less is met.
                if (ach.activitySubtype == ActivitySubType.CompleteAllDailies && !ach.tutorial)
                {
                    ach.currValue = IsClaimAllDailiesAvailable() ? 1 : 0;

                    ModifyDaily(ref ach, amount);
                }
            });

            if (updateNotifications)
            {
                UpdateAllActivityNotifications();
            }
        }

        /// <summary>
        /// Skips the subtype, state and chaseRequirement filters. It only finds items in the
        /// in-progress list and does not rebuild notifications.
        /// </summary>
        public void UpdateSingleAchievement(int id, int amount = 1)
        {
            var relatedAch = AllInProgressAchievements.Find(ach => ach.Id == id);
            if (relatedAch != null)
            {
                ModifyAchievement(ref relatedAch, amount);
            }
        }

        /// <summary>
        /// Runs a zero-amount pass for every subtype. This marks items Complete when their loaded
        /// progress already meets the target, and it recomputes CompleteAllDailies. Notifications
        /// are suppressed inside the loop and only achievement notifications are rebuilt once at
        /// the end; the loader rebuilds the rest afterwards.
        /// </summary>
        public void UpdateAllAchievements()
        {
            foreach (ActivitySubType subType in Enum.GetValues(typeof(ActivitySubType)).Cast<ActivitySubType>())
            {
                if (subType == ActivitySubType.CompleteAllDailies)
                {

                    UpdateAchievements(subType, 0, null, false);
                }
                else
                {
                    UpdateAchievements(subType, 0, updateNotifications: false);
                }
            }
            UpdateAchievementNotifications();
        }
        /// <summary>
        /// Tutorial and Free dailies keep their progress and claim state. Locks and notifications
        /// are not re-evaluated here.
        /// </summary>
        public void RestartDailies()
        {
            for (int i = 0; i < DailyActivities.Count; i++)
            {
                if (!DailyActivities[i].tutorial && DailyActivities[i].activitySubtype != ActivitySubType.Free)
                {
                    RestartDaily(DailyActivities[i]);
                }
            }
        }

        public void RestartDaily(int id)
        {
            var relatedDaily = DailyActivities.Find(d => d.Id == id);
            if (relatedDaily != null)
            {
                RestartDaily(relatedDaily);
            }
        }

        /// <summary>
        /// Does nothing when the profile or its achievement data is unavailable. The state becomes
        /// InProgress unless targetValue is 0 or less, in which case it becomes Complete. Removing
        /// the claim record lets the daily be claimed again. The saved progress in the profile is
        /// left as it was until the next ModifyDaily writes over it.
        /// </summary>
        public void RestartDaily(ActivityInfo activity)
        {
            if (activity != null)
            {
                var data = PlayerProfile.Instance?.AchievementData;
                if (data != null)
                {
                    activity.currValue = 0;
                    activity.activityState = activity.targetValue > activity.currValue ? ActivityState.InProgress : ActivityState.Complete;

                    if (data.GetClaimedAchievements().Contains(activity.Id))
                    {
                        data.RemoveClaimedAchievement(activity.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Forces every InProgress daily except Free and CompleteAllDailies to Complete at its
        /// target value, whether or not it is locked. Claimed dailies are untouched. Progress is
        /// not saved to the profile and notifications are not rebuilt.
        /// </summary>
        public void CompleteDailies()
        {
            foreach (var activity in DailyActivities)
            {
                if (activity.activitySubtype != ActivitySubType.CompleteAllDailies)
                {
                    if (activity.activityState == ActivityState.InProgress && activity.activitySubtype != ActivitySubType.Free)
                    {
                        activity.activityState = ActivityState.Complete;
                        activity.currValue = activity.targetValue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no unlocked daily, other than Free and CompleteAllDailies, is still
        /// unclaimed; locked dailies never block it. The query is lazy, so each Count and Select
        /// re-runs the filter against the current states. The log lists the remaining ids, for
        /// example "There are 2 dailies left. 4, 7, ".
        /// </summary>
        public bool IsClaimAllDailiesAvailable()
        {
            var missingDailiesEnumerable = DailyActivities?.Where(
                    a => a.activitySubtype != ActivitySubType.Free &&
                    a.activitySubtype != ActivitySubType.CompleteAllDailies &&
                    !a.locked &&
                    a.activityState != ActivityState.Claimed
                );

            var missingDailiesCount = missingDailiesEnumerable.Count();

            if (missingDailiesCount != 0)
            {
                string missingDailies = string.Empty;
                missingDailiesEnumerable.Select(d => d.Id + ", ").ForEach(s => missingDailies += s);
                LogUtils.Info($"There are {missingDailiesCount} dailies left. {missingDailies}");
            }

            return missingDailiesEnumerable.Count() == 0;

        }

        /// <summary>
        /// Adds amount, which may be zero, and saves the new total to the profile. The daily turns
        /// Complete once the total reaches the target, unless it is already Claimed. A value that
        /// drops later does not move it back to InProgress. The write-back replaces the first list
        /// entry with the same Id.
        /// </summary>
        private void ModifyDaily(ref ActivityInfo info, int amount)
        {
            int currId = info.Id;
            info.currValue += amount;
            PlayerProfile.Instance.AchievementData.UpdateInProgressAchievement(info.Id, info.currValue);

            if (info.currValue >= info.targetValue && info.activityState != ActivityState.Claimed)
            {
                info.activityState = ActivityState.Complete;
            }
            int index = DailyActivities.FindIndex(0, DailyActivities.Count, ach => ach.Id == currId);
            if (index >= 0)
            {
                DailyActivities[index] = info;
            }
        }

        /// <summary>
        /// Achievement types add the amount. Non-incremental types only keep a larger value: with a
        /// current value of 5, an amount of 3 leaves 5 and an amount of 8 gives 8. Any other type
        /// keeps its value but is still saved and re-checked for completion.
        /// </summary>
        private void ModifyAchievement(ref AchievementInfo info, int amount)
        {
            int currId = info.Id;
            if (info.activityType == ActivityType.Achievement)
                info.currValue += amount;
            else if (info.activityType == ActivityType.NonIncrementalAchievement)
            {
                // Non incremental achievements (e.g. number of levels) are replaced with a maximum value if higher
                if (amount > info.currValue)
                    info.currValue = amount;
            }

            PlayerProfile.Instance.AchievementData.UpdateInProgressAchievement(info.Id, info.currValue);

            if (info.currValue >= info.targetValue && info.activityState != ActivityState.Claimed)
            {
                info.activityState = ActivityState.Complete;
            }
            // The write-back by Id matters because ParseJson builds the visible entry from a
            // separate parse of the chain. It replaces that copy with the in-progress object that
            // was just updated, so both lists then share it.
            int index = AllVisibleAchievements.FindIndex(0, AllVisibleAchievements.Count, ach => ach.Id == currId);
            if (index >= 0)
            {
                AllVisibleAchievements[index] = info;
            }
        }

        /// <summary>
        /// Called after a claim. It removes the link from both lists by Id and makes the next link
        /// visible, whatever that link's Locked flag or state. The added object is the next link of
        /// the in-progress chain, so later progress on it shows without any write-back.
        /// </summary>
        private void HandleChildAchievements(int id)
        {
            var relatedAch = AllInProgressAchievements.Find(ach => ach.Id == id);
            if (relatedAch != null)
            {
                AllInProgressAchievements.Remove(relatedAch);
                AllVisibleAchievements.RemoveAll(ach => ach.Id == id);

                if (relatedAch.next != null && !AllVisibleAchievements.Contains(relatedAch.next))
                {
                    AllVisibleAchievements.Add(relatedAch.next);
                }
            }
        }

        /// <summary>
        /// One New entry for each visible Complete achievement. Ids of 0 or below are skipped,
        /// which includes the -1 default for a missing id. Each notification id is the decimal text
        /// of the achievement Id.
        /// </summary>
        private void SetupAchievementNotifications()
        {
            mAchievementNotifications = new List<ItemIdNotificationData>();
            AllVisibleAchievements.Where(activity => activity.activityState == ActivityState.Complete).ForEach(activity =>
            {
                if (activity.Id > 0)
                {
                    var notificationData = new ItemIdNotificationData { ID = "" + activity.Id, State = NotificationState.New };
                    mAchievementNotifications.Add(notificationData);
                }
            });
        }

        public void UpdateAchievementNotifications()
        {
            SetupAchievementNotifications();
            UpdateNotificationManager();
        }

        /// <summary>
        /// Every Complete non-Free daily gets an entry whether or not it is locked; claimed dailies
        /// get none. Of the Free dailies, only the first one that is unlocked and Complete is
        /// added.
        /// </summary>
        private void SetupDailyNotifications()
        {
            mDailyNotifications = new List<ItemIdNotificationData>();
            DailyActivities.Where(daily => daily.activityState == ActivityState.Complete && daily.activitySubtype != ActivitySubType.Free).ForEach(daily =>
           {
               var notificationData = new ItemIdNotificationData { ID = "" + daily.Id, State = NotificationState.New };
               mDailyNotifications.Add(notificationData);
           });
            var freeDaily = DailyActivities.Find(daily => daily.activitySubtype == ActivitySubType.Free && !daily.Locked && daily.activityState == ActivityState.Complete);
            if (freeDaily != null)
            {
                var notificationData = new ItemIdNotificationData { ID = "" + freeDaily.Id, State = NotificationState.New };
                mDailyNotifications.Add(notificationData);
            }
        }

        public void UpdateDailyNotifications()
        {
            SetupDailyNotifications();
            UpdateNotificationManager();
        }

        /// <summary>
        /// A missing profile or missing login data makes the null-conditional comparison false, so
        /// the list stays empty. Otherwise it holds at most one fixed-id entry, present while
        /// today's login reward is unclaimed.
        /// </summary>
        private void SetupCalendarNotifications()
        {
            mCalendarNotifications = new List<ItemIdNotificationData>();
            var dailyLoginData = PlayerProfile.Instance?.DailyLoginData;
            if (dailyLoginData?.GetHasBeenClaimedToday() == false)
            {
                var notificationData = new ItemIdNotificationData { ID = "sem_lego_daily_login_event", State = NotificationState.New };
                mCalendarNotifications.Add(notificationData);
            }
        }
        public void UpdateCalendarNotifications()
        {
            SetupCalendarNotifications();
            UpdateNotificationManager();
        }

        /// <summary>
        /// Rebuilds all three lists and then pushes once, instead of pushing three times through
        /// the single Update methods.
        /// </summary>
        public void UpdateAllActivityNotifications()
        {
            SetupAchievementNotifications();
            SetupDailyNotifications();
            SetupCalendarNotifications();
            UpdateNotificationManager();
        }

        /// <summary>
        /// A new combined list is built on every push, with achievement entries first and daily
        /// entries after them.
        /// </summary>
        private void UpdateNotificationManager()
        {
            var allNotifications = new CloneableList<ItemIdNotificationData>();
            allNotifications.AddRange(mAchievementNotifications);
            allNotifications.AddRange(mDailyNotifications);
            NManager?.Set(NotificationType.ActivitiesUpdated, allNotifications);
        }

        /// <summary>
        /// Returns false and changes nothing when the daily is missing or not Complete. The rest of
        /// the order matters: rewards are paid, the server is told (except for tutorial dailies),
        /// the daily is marked Claimed, pending rewards are paid either now or when the popup
        /// closes, the claim is recorded, CompleteAllDailies may be bumped, and finally
        /// notifications are rebuilt.
        /// </summary>
        public bool TryClaimDailies(int id)
        {
            var profileData = PlayerProfile.Instance;
            var relatedDaily = DailyActivities.Find(i => i.Id == id);
            LogUtils.Assert(relatedDaily != null, $"Unable to find Daily Activity with id of {id}.");

            LogUtils.Assert(relatedDaily != null ? relatedDaily.activityState == ActivityState.Complete : false, $"Daily not in completed state. Unable to claim. State -> {relatedDaily?.activityState}");
            if (relatedDaily != null && relatedDaily.activityState == ActivityState.Complete)
            {
                // TryClaimAchievement accepts id 0 even before that achievement is Complete.
                // Claiming it also loads the Main and Dailies categories if they are still
                // pending.
                if (relatedDaily.Id == 0)
                {
                    TryClaimAchievement(0); //synchronize Daily completion achievement with dailies.
                }

                GiveActivityRewards(relatedDaily);

                if (!relatedDaily.tutorial)
                {
                    TorNetServerManager.Instance.SendCompleteActivity(relatedDaily.Id, relatedDaily.rewards);
                }

                // Set before IsClaimAllDailiesAvailable below, so this daily no longer counts as
                // missing.
                relatedDaily.activityState = ActivityState.Claimed;

                // For CompleteAllDailies the pending rewards are paid only when the popup closes;
                // for any other daily they are paid at once.
                if (relatedDaily.activitySubtype == ActivitySubType.CompleteAllDailies)
                {
                    SpawnAchievementClaimedPopup(relatedDaily);
                }
                else
                {
                    profileData.ProfileFieldsData.GivePendingRewards();
                }
                profileData.ClaimAchievement(relatedDaily.Id);

                // Example: with three non-Free dailies, claiming the third after the other two
                // leaves none missing. That advances both CompleteAllDailies achievements and the
                // CompleteAllDailies daily by 1.
                if (IsClaimAllDailiesAvailable())
                {
                    UpdateAchievements(ActivitySubType.CompleteAllDailies);
                }

                UpdateDailyNotifications();

                return true;
            }
            return false;
        }

        /// <summary>
        /// The tracking item name comes from an enum member built from the Id. For example,
        /// achievement 12 looks up TRACKING_ITEM_NAME_ACHIEVEMENT_12. When no such member exists,
        /// TryParse sets itemName to the enum default. CompleteAllDailies uses a fixed name
        /// instead.
        /// </summary>
        private void GiveActivityRewards(AchievementInfo info)
        {
            TRACKING_INCOME_SOURCE source = (info.activityType == ActivityType.Daily) ? TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_DAILY_TASK : TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_ACHIEVEMENT;
            TRACKING_ITEM_NAME itemName = default(TRACKING_ITEM_NAME);
            if (source == TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_ACHIEVEMENT)
            {
                Enum.TryParse($"TRACKING_ITEM_NAME_ACHIEVEMENT_{info.Id}", out itemName);
            }
            else if (source == TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_DAILY_TASK)
            {
                if (info.activitySubtype == ActivitySubType.CompleteAllDailies)
                {
                    itemName = TRACKING_ITEM_NAME.TRACKING_ITEM_NAME_DAILY_QUEST_ALL;
                }
                else
                {
                    Enum.TryParse($"TRACKING_ITEM_NAME_DAILY_QUEST_{info.Id}", out itemName);
                }
            }

            RewardUtils.TryGiveRewards(info.rewards, source, itemName);
        }

        /// <summary>
        /// The Claimed state is set before anything else. Id 0 gets no popup and no server message,
        /// and its pending rewards are paid at once. Every other claim shows the popup and defers
        /// pending rewards until it closes. After the chain moves on, claiming id 0 loads Main and
        /// Dailies, which does nothing once they are loaded. Only achievement notifications are
        /// rebuilt.
        /// </summary>
        public bool TryClaimAchievement(int id)
        {
            var profileData = PlayerProfile.Instance;
            var relatedAchievement = AllVisibleAchievements.Find(i => i.Id == id);
            LogUtils.Assert(relatedAchievement != null, $"Unable to find Achievement with id of {id}.");

            LogUtils.Assert(relatedAchievement != null ? relatedAchievement.activityState == ActivityState.Complete : false, $"Achievement not in completed state. Unable to claim. State -> {relatedAchievement?.activityState}");
            // Id 0 passes this check even when it is not Complete, so the complete-all-dailies
            // achievement can be claimed from TryClaimDailies without waiting for its own state to
            // change. It must still be visible and not already claimed.
            if (relatedAchievement != null && (relatedAchievement.activityState == ActivityState.Complete || (id == 0 && relatedAchievement.activityState != ActivityState.Claimed))) //id == 0 is the complete all dailies achievement. Manually claimed by achievement system.
            {
                relatedAchievement.activityState = ActivityState.Claimed;

                GiveActivityRewards(relatedAchievement);
                if (relatedAchievement.Id != 0)
                {
                    SpawnAchievementClaimedPopup(relatedAchievement);
                }
                else
                {
                    profileData.ProfileFieldsData.GivePendingRewards();
                }
                if (id != 0)
                {
                    TorNetServerManager.Instance.SendCompleteActivity(relatedAchievement.Id, relatedAchievement.rewards);
                }
                profileData.ClaimAchievement(relatedAchievement.Id);
                TrackingEventHelper.CreateAchievementUnlockedEvent(relatedAchievement.Id);
                HandleChildAchievements(relatedAchievement.Id);
                if (relatedAchievement.Id == 0)
                {
                    UnlockAchievementCategory(AchievementUnlockCategory.Main);
                    UnlockAchievementCategory(AchievementUnlockCategory.Dailies);
                }
                UpdateAchievementNotifications();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends to the lists and never clears them, so the category map is what stops one file
        /// from adding duplicates. Enum.Parse throws when a type name is unknown, and entry types
        /// other than the two achievement types and Daily are ignored.
        /// </summary>
        private void ParseJson(JObject json)
        {
            foreach (JObject achievement in json[@"achievements"])
            {
                var achievementType = (string)achievement[@"type"];
                ActivityType type = (ActivityType)Enum.Parse(typeof(ActivityType), achievementType);
                if (type == ActivityType.Achievement || type == ActivityType.NonIncrementalAchievement)
                {
                    var firstAchievement = ParseAchievement(achievement);
                    while (firstAchievement != null)
                    {
                        if (!PlayerProfile.Instance.AchievementData.GetClaimedAchievements().Contains(firstAchievement.Id))
                        {
                            AchievementSaveData saveData = PlayerProfile.Instance.GetInProgressAchievementSaveData(firstAchievement.Id);

                            if (saveData != null)
                            {
                                firstAchievement.currValue = saveData.CurrentProgress;
                                if (firstAchievement.currValue >= firstAchievement.targetValue)
                                {
                                    firstAchievement.activityState = ActivityState.Complete;
                                }
                            }

                            // An achievement with a non-blank unlockCondition stays locked until
                            // it has saved progress above 0. Example: saved progress of 3 unlocks
                            // it, while no save or a saved 0 keeps it locked.
                            if (!String.IsNullOrWhiteSpace(firstAchievement.unlockCondition) && (saveData == null || firstAchievement.currValue == 0))
                            {
                                firstAchievement.Locked = true;
                            }

                            AllInProgressAchievements.Add(firstAchievement);
                        }
                        firstAchievement = firstAchievement.next;
                    }
                    // This second parse creates fresh objects that are separate from those in the
                    // in-progress list; ModifyAchievement's write-back by Id later swaps them out.
                    firstAchievement = ParseAchievement(achievement);
                    while (firstAchievement != null)
                    {
                        if (!PlayerProfile.Instance.AchievementData.GetClaimedAchievements().Contains(firstAchievement.Id))
                        {
                            break;
                        }
                        firstAchievement = firstAchievement.next;
                    }
                    // If every link of the chain is claimed, firstAchievement is null here and
                    // nothing from this chain becomes visible.
                    if (firstAchievement != null)
                    {
                        AchievementSaveData saveData = PlayerProfile.Instance.GetInProgressAchievementSaveData(firstAchievement.Id);

                        if (saveData != null)
                        {
                            firstAchievement.currValue = saveData.CurrentProgress;
                            if (firstAchievement.currValue >= firstAchievement.targetValue)
                            {
                                firstAchievement.activityState = ActivityState.Complete;
                            }
                        }

                        if (!String.IsNullOrWhiteSpace(firstAchievement.unlockCondition) && (saveData == null || firstAchievement.currValue == 0))
                        {
                            firstAchievement.Locked = true;
                        }

                        if (!firstAchievement.Locked)
                            AllVisibleAchievements.Add(firstAchievement);
                    }
                }
                else if (type == ActivityType.Daily)
                {
                    var daily = ParseDailyActivity(achievement);
                    if (daily != null)
                    {
                        AchievementSaveData saveData = PlayerProfile.Instance.GetInProgressAchievementSaveData(daily.Id);
                        if (saveData != null)
                        {
                            // Saved progress is ignored for CompleteAllDailies; UpdateAchievements
                            // recomputes it from the states of the other dailies.
                            if (daily.activitySubtype != ActivitySubType.CompleteAllDailies)
                            {
                                daily.currValue = saveData.CurrentProgress;
                                if (daily.currValue >= daily.targetValue)
                                {
                                    daily.activityState = ActivityState.Complete;
                                }
                            }
                        }

                        // A recorded claim overrides any saved progress, so a claimed daily always
                        // shows a full value.
                        if (PlayerProfile.Instance.IsAchievementClaimed(daily.Id))
                        {
                            daily.activityState = ActivityState.Claimed;
                            daily.currValue = daily.targetValue;
                        }

                        DailyActivities.Add(daily);
                    }
                }
            }
        }

        /// <summary>
        /// Title, description and rewards are read directly, while the optional keys fall back to
        /// defaults. Rewards must be a JSON object mapping ids to integer amounts, each stored as a
        /// uint. The expiry is the start of tomorrow in local time, turned into ISO 8601 text and
        /// parsed back with an exact pattern, so that text must match "yyyy-MM-dd HH:mm:ssZ". Free
        /// dailies use the energy subclass.
        /// </summary>
        private ActivityInfo ParseDailyActivity(JObject obj)
        {
            int target = (int)obj[@"targetValue"];
            string typeStr = (string)obj[@"type"];
            string subtypeStr = (string)obj[@"subtype"];
            string title = obj[@"title"].ToString();
            string description = obj[@"description"].ToString();
            string rewardsString = obj[@"rewards"].ToString();
            int id = obj.SafeGetInt(@"id", -1);
            bool tutorial = obj.SafeGetBool(@"tutorial", false);
            ActivityType type = (ActivityType)Enum.Parse(typeof(ActivityType), typeStr);
            ActivitySubType subtype = (ActivitySubType)Enum.Parse(typeof(ActivitySubType), subtypeStr);
            List<Reward> rewards = new List<Reward>();
            Dictionary<string, int> result = JsonConvert.DeserializeObject<Dictionary<string, int>>(rewardsString);
            result.ForEach(rewardObj => rewards.Add(new Reward(rewardObj.Key, (uint)rewardObj.Value)));
            var timeUtcNowInLocal = TimeUtils.GetStartOfTomorrow(DateTimeKind.Local);

            var expire = timeUtcNowInLocal.ToISO8601();
            DateTime newTime = DateTime.ParseExact(expire.ToString(), "yyyy'-'MM'-'dd' 'HH':'mm':'ss'Z'", new System.Globalization.CultureInfo("en-US"));

            ActivityInfo info;
            if (type == ActivityType.Daily && subtype == ActivitySubType.Free)
            {
                info = new DailyEnergyActivityInfo(id, type, subtype, target, ActivityState.InProgress, title, description, rewards, tutorial, newTime);
            }
            else {
                info = new ActivityInfo(id, type, subtype, target, ActivityState.InProgress, title, description, rewards, tutorial, newTime);
            }
            info.activityState = info.currValue < info.targetValue ? ActivityState.InProgress : ActivityState.Complete;
            // A missing key casts to null, which passes this check and is stored as null. Only an
            // explicit empty string leaves the field as constructed.
            string redirectHub = (string)obj[@"redirectHub"];
            if (redirectHub != string.Empty)
            {
                info.redirectHub = redirectHub;
            }
            string chaseRequirement = (string)obj[@"chaseRequirement"];
            if (chaseRequirement != string.Empty)
            {
                info.chaseRequirement = chaseRequirement;
            }
            info.targetMinifigStoreId = obj.SafeGetString(@"targetMinifigStoreId", string.Empty);

            string unlockCondition = obj.SafeGetString(@"unlockCondition", string.Empty);
            info.unlockCondition = unlockCondition;

            int minimumPlayerLevel = obj.SafeGetInt(@"minimumPlayerLevel", 0);
            info.minimumPlayerLevel = minimumPlayerLevel;

            // This is only the initial lock; TryUnlockDaily recomputes it from the player's level
            // and the game state.
            info.locked = (unlockCondition != string.Empty || minimumPlayerLevel != 0);

            // Without the key the daily is locked only at level 9000 or above.
            info.removeAtLevel = obj.SafeGetInt(@"removeAtLevel", 9000);

            return info;
        }

        /// <summary>
        /// Picks the locked in-progress achievements whose condition equals feature. It then drops
        /// every one that is the next link of another picked, unclaimed link. Example: with chain A
        /// to B to C all locked under X and none claimed, B and C are dropped and only A is tried;
        /// B becomes visible later through HandleChildAchievements when A is claimed.
        /// </summary>
        public void UnlockAchievements(string feature)
        {
            var unlockable = AllInProgressAchievements.Where(a => a.Locked && a.unlockCondition == feature).ToList();
            var ChildAchievements = new List<AchievementInfo>();
            unlockable.ForEach(ach =>
            {
                if (ach.next != null)
                {
                    var next = ach.next;
                    next = unlockable.Find(a => a.Id == next.Id);
                    if (next != null && ach.activityState != ActivityState.Claimed && !ChildAchievements.Contains(next))
                    {
                        ChildAchievements.Add(next);
                    }
                }
            });
            unlockable.RemoveAll(unlock => ChildAchievements.Contains(unlock));
            foreach (var info in unlockable)
            {
                TryUnlockAchievement(info);
            }
        }

        /// <summary>
        /// Re-evaluates every daily; it runs after each load so that newly added dailies get a
        /// correct lock.
        /// </summary>
        public void UpdateDailiesLocks()
        {
            foreach (var daily in DailyActivities)
            {
                TryUnlockDaily(daily);
            }
        }

        /// <summary>
        /// Only dailies whose condition exactly equals feature are re-evaluated, and any of them
        /// may end up locked as well as unlocked.
        /// </summary>
        public void UnlockDailies(string feature)
        {
            foreach (var daily in DailyActivities)
            {
                if (daily.unlockCondition == feature)
                {
                    TryUnlockDaily(daily);
                }
            }
        }

        /// <summary>
        /// Acts only when the condition names a TownSquareObjectType and that build object exists.
        /// The lock then simply follows whether it is Built, so this can lock an achievement again,
        /// although it never removes one from the visible list.
        /// </summary>
        private void TryUnlockAchievement(AchievementInfo info)
        {
            if (Enum.TryParse(info.unlockCondition, out TownSquareObjectType town))
            {
                var built = TownSquareBuildObjectManager.Instance?.GetBuildObject(town);
                if (built != null)
                {
                    info.Locked = built.CurrentState != BuildObjectAnimationComponent.BuildState.Built;
                    if (!info.Locked && info.activityState != ActivityState.Claimed && !AllVisibleAchievements.Contains(info))
                        AllVisibleAchievements.Add(info);
                }
            }
        }

        /// <summary>
        /// The checks run in order, and the first one that fails locks the daily and returns.
        /// Example: with removeAtLevel 10, a player at level 12 is locked by the first check; with
        /// minimumPlayerLevel 3, a player at level 2 is locked by the second. A daily that passes
        /// every check is unlocked.
        /// </summary>
        private void TryUnlockDaily(ActivityInfo daily)
        {
            int playerLevel = PlayerProfile.Instance.PlayerLevel;

            if (playerLevel >= daily.removeAtLevel)
            {
                daily.locked = true;
                return;
            }

            if (playerLevel < daily.minimumPlayerLevel)
            {
                daily.locked = true;
                return;
            }

            // ParseDailyActivity defaults unlockCondition to an empty string, which these string
            // calls rely on. A campaign condition must already be present as a key in the campaign
            // progression data.
            if (daily.unlockCondition.ToUpper().StartsWith("CAMPAIGNS.") || daily.unlockCondition.ToUpper().StartsWith("CAMPAIGN"))
            {
                if (!PlayerProfile.Instance.CampaignProfileData.CampaignProgressionData.ContainsKey(daily.unlockCondition))
                {
                    daily.locked = true;
                    return;
                }
            }

            if (!daily.unlockCondition.Equals(string.Empty))
            {
                int levelGate;
                // The level-gated content table can gate the condition by level. A condition
                // missing from that table applies no level gate.
                if (GameDatabase.Instance.LevelGatedContent.TryGetValue(daily.unlockCondition, out levelGate))
                {
                    if (playerLevel < levelGate)
                    {
                        daily.locked = true;
                        return;
                    }
                }

                if (Enum.TryParse(daily.unlockCondition, out TownSquareObjectType town))
                {
                    var built = TownSquareBuildObjectManager.Instance?.GetBuildObject(town);
                    // A missing build object does not lock the daily; only one that exists and is
                    // not Built does.
                    if (built != null && built.CurrentState != BuildObjectAnimationComponent.BuildState.Built)
                    {
                        daily.locked = true;
                        return;
                    }
                }
            }

            daily.locked = false;
        }
        
        /// <summary>
        /// Builds a linked chain by calling itself recursively on the "next" object. Each call
        /// creates new objects, so two parses of one entry never share links. Rewards must be a
        /// JSON object of ids to integers, and unlockCondition is null when the key is absent.
        /// </summary>
        private AchievementInfo ParseAchievement(JObject obj)
        {
            int target = (int)obj[@"targetValue"];
            string typeStr = (string)obj[@"type"];
            string subtypeStr = (string)obj[@"subtype"];
            string title = (string)obj[@"title"]?.ToString();
            string description = (string)obj[@"description"]?.ToString();
            string rewardsString = obj[@"rewards"]?.ToString();
            string unlockCondition = obj[@"unlockCondition"]?.ToString();
            int id = obj.SafeGetInt(@"id", -1);
            ActivityType type = (ActivityType)Enum.Parse(typeof(ActivityType), typeStr);
            ActivitySubType subtype = (ActivitySubType)Enum.Parse(typeof(ActivitySubType), subtypeStr);
            List<Reward> rewards = new List<Reward>();
            Dictionary<string, int> result = JsonConvert.DeserializeObject<Dictionary<string, int>>(rewardsString);
            result.ForEach(rewardObj => rewards.Add(new Reward(rewardObj.Key, (uint)rewardObj.Value)));

            AchievementInfo info = new AchievementInfo(id, type, subtype, target, ActivityState.InProgress, title, description, unlockCondition, rewards);
            info.activityState = info.currValue < info.targetValue ? ActivityState.InProgress : ActivityState.Complete;
            string redirectHub = (string)obj[@"redirectHub"];
            if (redirectHub != string.Empty)
            {
                info.redirectHub = redirectHub;
            }
            string chaseRequirement = (string)obj[@"chaseRequirement"];
            if (chaseRequirement != string.Empty)
            {
                info.chaseRequirement = chaseRequirement;
            }

            JToken child = null;
            if (obj.TryGetValue(@"next", StringComparison.CurrentCulture, out child))
            {
                JObject nextObj = child.ToObject<JObject>();
                info.next = ParseAchievement(nextObj);
            }
            return info;
        }

        /// <summary>
        /// The handler is attached after the popup is queued and detaches itself, so the pending
        /// rewards are paid once when this popup closes.
        /// </summary>
        private void SpawnAchievementClaimedPopup(AchievementInfo info)
        {
            mRewardsPopup.ClearRewards();
            foreach (var reward in info.rewards)
            {
                mRewardsPopup.AddRewardToList(reward.StoreID, (int)reward.Amount);
            }
            mRewardsPopup.PushQueued(new PopupPushParams(false) { AnimatePopUp = false });
            mRewardsPopup.OnExitRequested += MRewardsPopup_OnExitRequested;
        }

        /// <summary>
        /// This is the deferred counterpart to the immediate GivePendingRewards calls in the claim
        /// methods: rewards shown in the popup are paid only after it is dismissed.
        /// </summary>
        private void MRewardsPopup_OnExitRequested()
        {
            mRewardsPopup.OnExitRequested -= MRewardsPopup_OnExitRequested;
            mRewardsPopup.PopIfTopmost(true);
            
            PlayerProfile.Instance.ProfileFieldsData.GivePendingRewards();
        }
    }
}
