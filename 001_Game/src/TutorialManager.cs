using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Only one tutorial runs at a time. A prepped tutorial is hooked in but has not started until
    /// CheckAndStartTutorials or StartTutorial runs it.
    /// </summary>
    public class TutorialManager : GameComponent
    {
        // Not taking ownership of current yet. This will be done via CheckAndStartTutorials
        private Tutorial mPreppedTutorial = null;

        //Current running tutorial
        private Tutorial mActiveTutorial;

        //ALL the tutorials
        public List<Tutorial> mTutorials = new List<Tutorial>();

        // This is a collection of tutorials that may have completed but we are still checking requirements for.
        // Ultimately these tutorials need to be send to the server sometime during the session but we don't want that to
        // interrupt gameplay.
        public List<TutorialType> mAwaitingCompletion = new List<TutorialType>();

        private bool mNotificationVisibilityOverride = false;

        [Browsable(false)]
        public bool ManualShopOverride { get; set; } = false;

        [Browsable(false)]
        public bool DisableAPQuit { get; set; } = false;

        [Browsable(false)]
        public bool ForceReturnToPiptown { get; set; } = false;

        [Browsable(false)]
        public bool HideHomeButton { get; set; } = false;

        [Browsable(false)]
        public bool HideBackButton { get; set; } = false;

        public bool DebugDontSaveProgress { get; set; } = false;
        public bool IsTutorialActive => mActiveTutorial != null;

        public bool IsTutorialReady => mActiveTutorial != null || mPreppedTutorial != null;

        public bool ShouldHideNotifications => mActiveTutorial?.AllowedNotificationTypes != null ||
                                               mPreppedTutorial?.AllowedNotificationTypes != null ||
                                               mNotificationVisibilityOverride;

        public List<NotificationType> AllowedNotificationTypes => ShouldHideNotifications ? (mActiveTutorial?.AllowedNotificationTypes ?? mPreppedTutorial?.AllowedNotificationTypes) : null;

        private bool mInitialized = false;

        public static TutorialManager Instance => GameApplication.Instance.World.GetActiveComponent<TutorialManager>();

        public override void OnPostStart()
        {
            // Unsubscribing first keeps the handler from being attached twice if OnPostStart runs
            // again.
            PlayerProfile.Instance.OnProfileLoadCompleteEvent -= Instance_OnProfileLoadCompleteEvent;
            PlayerProfile.Instance.OnProfileLoadCompleteEvent += Instance_OnProfileLoadCompleteEvent;
        }

        protected override void OnDestroy()
        {
            PlayerProfile.Instance.OnProfileLoadCompleteEvent -= Instance_OnProfileLoadCompleteEvent;
        }

        private void Instance_OnProfileLoadCompleteEvent(object sender, System.EventArgs e)
        {
            //Ok so here is where things get a little... unconventional
            //The persistence game state manager keeps prev/curr/active game state during loading the Profile.
            //This is horribly flawed because of the purge that happens at the beginning of the load and then the subequent re-lookup after load

            //So its easier to know we're not in an action phase, by knowing that we wouldn't switch to an action phase before the profile is loaded
            //so we end any stale tutorials, and rebuild the list with non complete tutorials.
            if (!(GameStateManager.Instance.CurrentGameState is GSActionPhase))
            {
                ForceStopCurrentTutorialChain();
                mTutorials = World.EnumerateActiveComponents<Tutorial>(default(ComponentGroupOptions)).Where(t => !IsTutorialCompleted(t.TutorialType)).ToList();
            }
        }

        public void Init()
        {
            if (mInitialized)
                return;

            mInitialized = true;
        }

        public void StartTutorial(TutorialType type)
        {
            StartTutorial(mTutorials.Find(x => x.TutorialType == type));
        }

        public void StartTutorial(Tutorial t)
        {
            if (t != null)
            {
                LogUtils.Info("Starting tutorial with id " + t.TutorialType.ToString());

                mActiveTutorial = t;
                mPreppedTutorial = null;
                // The End subscription is removed before it is added, so a tutorial started more than
                // once keeps a single TutorialEnded handler.
                t.End -= TutorialEnded;
                t.End += TutorialEnded;
                t?.Start();
            }
        }

        /// <summary>
        /// chance to load like 3D content before start. Also hooks into the input, but doesn't enable tutorial yet
        /// </summary>
        /// <param name="requiredScreen"></param>
        /// <returns>whether a tutorial has been hooked and is ready to start</returns>
        public bool CheckAndLoadTutorial(RequiredScreen requiredScreen, bool applyInputHook = true, string activeMinifigId = null)
        {
            if (mActiveTutorial == null)
            {
                Tutorial tut = FindReadyTutorial(requiredScreen, activeMinifigId);

                if (tut != null)
                {
                    mPreppedTutorial = tut;
                    mPreppedTutorial.Prestart(applyInputHook);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts a given tutorial if they apply.
        /// </summary>
        /// <param name="requiredScreen">Screen the tutorial must be shown on</param>
        /// <returns>true if you started a tutorial</returns>
        public bool CheckAndStartTutorials(RequiredScreen requiredScreen, string activeMinifigId = null)
        {
            if (mActiveTutorial == null)
            {
                Tutorial tut = null;

                // either there isn't a tutorial or the screen is different. cleanup
                if (mPreppedTutorial != null)
                {
                    // A prepped tutorial starts only on its required screen, or on its recovery
                    // screen while recovering. On any other screen it is dropped, and no new
                    // search happens in this call.
                    if (mPreppedTutorial.Conditions.RequiredScreen == requiredScreen || (mPreppedTutorial.IsInRecovery && mPreppedTutorial.Conditions.RecoveryScreen == requiredScreen))
                        tut = mPreppedTutorial;
                    else
                        mPreppedTutorial = null;
                }
                else
                    tut = FindReadyTutorial(requiredScreen, activeMinifigId);

                if (tut != null)
                {
                    StartTutorial(tut);
                    return true;
                }
            }
            return false;
        }

        private Tutorial FindReadyTutorial(RequiredScreen screen, string activeMinigId)
        {
            Tutorial tut = null;
            foreach (Tutorial currTut in mTutorials)
            {
                //We check if the tutorial has been completed since if a tutorial keeps failing due to some condition failure, it may be restarted.
                //Keeping the check for completion here allows the tutorial to fail while still being able to restart at start.
                //Also it is a good sanity check in case we end up having duplicate tutorials in the world (Don't know how
                //       but its a good safe guard regardless).
                if (!IsTutorialCompleted(currTut.TutorialType) && currTut.ConditionsMet(screen, activeMinigId))
                {
                    tut = currTut;
                    break;
                }
            }

            return tut;
        }

        private void TutorialEnded(object sender, System.EventArgs e)
        {
            AchievementManager am = AchievementManager.Instance;
            am.UpdateAchievements(
                ActivitySubType.CompleteTutorialStep,
                1,
                new List<string>() { (sender as Tutorial).TutorialType.ToString() },
                true
            );

            // A tutorial that ends in recovery or after a failed gateway is retried on its
            // recovery or required screen. mActiveTutorial must be cleared first, or
            // CheckAndStartTutorials would refuse to start it.
            if (mActiveTutorial != null && (mActiveTutorial.IsInRecovery || mActiveTutorial.HasFailedGateway))
            {
                RequiredScreen screen = mActiveTutorial.IsInRecovery ? mActiveTutorial.Conditions.RecoveryScreen : mActiveTutorial.Conditions.RequiredScreen;
                mActiveTutorial = null;

                string activeMinigId = ActionPhaseManager.Instance?.CurrentTurn?.Attacker?.StoreId;
                CheckAndStartTutorials(screen, activeMinigId);
            }
            else
                mActiveTutorial = null;
        }

        /// <summary>
        /// Check to see if a tutorial has been flagged completed locally or if its waiting for onto the server.
        /// </summary>
        /// <param name="type">The Tutorial type to check.</param>
        public bool IsTutorialCompleted(TutorialType type)
        {
            // Soft completions count as completed, so a tutorial is not offered again before it is
            // saved.
            return mAwaitingCompletion.Contains(type) || PlayerProfile.Instance?.FlaggedEventsData.IsTutorialComplete(type) == true;
        }

        //Soft complete means it is complete in this session, but not in saved progress.
        public void SoftCompleteTutorial(TutorialType type)
        {
            if (!mAwaitingCompletion.Contains(type))
            {
                mAwaitingCompletion.Add(type);
            }
        }

        //Hard complete saves to servers immediately.
        public void HardCompleteTutorial(TutorialType type)
        {
            // When DebugDontSaveProgress is set, nothing is recorded, either locally or on the
            // server.
            if (!PlayerProfile.Instance.FlaggedEventsData.IsTutorialComplete(type))
            {
                if (DebugDontSaveProgress == false)
                {
                     PlayerProfile.Instance.FlaggedEventsData.CompleteTutorial(type);
                     // The server call is not awaited, so a failure does not block gameplay and is
                     // not reported here.
                     TorNetServerManager.Instance.SendCompleteTutorialStep(type).FireAndForgetTask();
                }
            }
        }

        public void ForceStopCurrentTutorial()
        {
            if (IsTutorialActive)
            {
                // The End handler is detached before Kill, so a forced stop does not count toward
                // achievements or trigger a retry.
                mActiveTutorial.End -= TutorialEnded;
                mActiveTutorial.Kill();
                mActiveTutorial = null;
            }
        }

        /// <summary>
        /// Stops the current tutorial and discards the tutorials awaiting completion.
        /// </summary>
        public void ForceStopCurrentTutorialChain()
        {
            ForceStopCurrentTutorial();
            mAwaitingCompletion.Clear();
        }

        public void SetNotificationVisibilityOverride(bool set) => mNotificationVisibilityOverride = set;

        public void SaveAllCompletedTutorials()
        {
            PlayerProfile profile = PlayerProfile.Instance;
            foreach (var tutorialType in mAwaitingCompletion)
            {
                if (DebugDontSaveProgress == false)
                {
                    profile.FlaggedEventsData.CompleteTutorial(tutorialType);
                    TorNetServerManager.Instance.SendCompleteTutorialStep(tutorialType).FireAndForgetTask();
                }
            }

            // The list is cleared even when saving is disabled, so those soft completions are
            // lost.
            mAwaitingCompletion.Clear();
        }
        public void Reset()
        {
            mInitialized = false;
            ForceStopCurrentTutorialChain();
            mAwaitingCompletion.Clear();
        }
    }
}
