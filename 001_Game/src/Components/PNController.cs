/*
 * Schedules local push notifications when the app is minimized and cancels all of them when it
 * resumes. OnStart hooks both to application events and OnStop unhooks them. CreateLocalPNs
 * refills a set of reusable notification records with localized text and a delay, then hands each
 * one to SendLocalPN. A delay comes from one of three sources: a profile time checker, a fixed day
 * count, or missing energy times a regen interval. SendLocalPN drops the notification for
 * age-restricted players, when notifications are disabled in settings, or when the delay is not
 * positive.
 */
using Ixtarex.Engine;
using TimeS = System.TimeSpan;

namespace Game.Components
{
    public sealed class PNController : GameComponent
    {
        /// <summary>
        /// Set only after a registration call is made, so repeat calls skip it. It stays false
        /// while the player is age restricted, so a call made after that changes still registers.
        /// </summary>
        bool mIsRegistered = false;

        /// <summary>
        /// Holds the text and delay for one scheduled notification. Type is the same constant for
        /// every notification sent.
        /// </summary>
        class PNNotification
        {
            public const string Type = "launch";
            public string Subject;
            public string Message;
            public TimeS Offset;
        }

        PNNotification mFreeBlindBag = new PNNotification();
        PNNotification mComeBack = new PNNotification();
        PNNotification mFreeEnergy = new PNNotification();
        PNNotification mFreeEnergyExpire = new PNNotification();
        PNNotification mEnergyFull = new PNNotification();
        PNNotification mFreeBinEnergy = new PNNotification();
        PNNotification mFreeBinEnergyExpire = new PNNotification();
        PNNotification mBinEnergyFull = new PNNotification();

        /// <summary>
        /// Subtracted from expiry times so the expiry warning fires ten minutes before free energy
        /// runs out. For example, 2 h remaining schedules the warning at 1 h 50 min.
        /// </summary>
        TimeS TimeBeforeEnergyExpire = new TimeS(0, 10, 0);

        Ixtarex.Engine.NativeNotificationSystem NotificationController = Ixtarex.Engine.NativeNotificationSystem.Instance;

        public static PNController GetInstance()
        {
            return GameApplication.Instance.World.GetGlobalComponent<PNController>();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Scheduling on minimize and cancelling on resume keeps pending notifications from
            // firing while the player is in the app.
            GameApplication.Instance.AppMinimized += CreateLocalPNs;
            GameApplication.Instance.AppResumed += CancelAllPN;
        }

        public override void OnStop()
        {
            // Mirrors OnStart so a stopped component no longer reacts to minimize or resume.
            GameApplication.Instance.AppMinimized -= CreateLocalPNs;
            GameApplication.Instance.AppResumed -= CancelAllPN;

            base.OnStop();
        }

        public void RegisterForPushNotifications()
        {
            if (!mIsRegistered && !PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
            {
                OizysManager.GetSystem<lannelia.GaiaSystem>().RegisterForPushNotifications();
                mIsRegistered = true;
            }
        }

        public void CancelAllPN()
        {
            if (PlayerProfile.Instance.IsInit)
            {
                NotificationController.CancelAllLocalNotifications();
            }
        }

        public void CreateLocalPNs()
        {
            mFreeBlindBag.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.FREE_BAG_PN_TITLE);
            mFreeBlindBag.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.FREE_BAG_PN);
            // TimeRemaining gives zero when no checker exists under this id, and SendLocalPN then
            // skips the notification.
            mFreeBlindBag.Offset = TimeRemaining("BlindBagRewards_Free");
            SendLocalPN(mFreeBlindBag);

            // The single mComeBack record is refilled and sent several times. This works because
            // each send reads the fields before the next overwrite, so the fill-then-send order
            // must be kept.
            mComeBack.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_3_DAYS_TITLE);
            mComeBack.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_3_DAYS);
            mComeBack.Offset = new TimeS(3, 0, 0, 0);
            SendLocalPN(mComeBack);

            mComeBack.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_1_WEEK_TITLE);
            mComeBack.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_1_WEEK);
            mComeBack.Offset = new TimeS(7, 0, 0, 0);
            SendLocalPN(mComeBack);

            mComeBack.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_2_WEEKS_TITLE);
            mComeBack.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_2_WEEKS);
            mComeBack.Offset = new TimeS(14, 0, 0, 0);
            SendLocalPN(mComeBack);

            mComeBack.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_1_MONTH_TITLE);
            mComeBack.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_GONE_1_MONTH);
            mComeBack.Offset = new TimeS(20, 0, 0, 0);
            SendLocalPN(mComeBack);

            mFreeEnergy.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_CAMPAIGN_ENERGY_TITLE);
            mFreeEnergy.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_CAMPAIGN_ENERGY);
            mFreeEnergy.Offset = TimeRemaining("FreeEnergy");
            SendLocalPN(mFreeEnergy);

            mFreeEnergyExpire.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_CAMPAIGN_ENERGY_END_TITLE);
            mFreeEnergyExpire.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_CAMPAIGN_ENERGY_END);
            // The result is zero or negative when less than ten minutes remain. With no checker it
            // is minus ten minutes. Such notifications are not sent.
            mFreeEnergyExpire.Offset = TimeRemaining("FreeEnergyExpiration") - TimeBeforeEnergyExpire;
            SendLocalPN(mFreeEnergyExpire);

            mEnergyFull.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_CAMPAIGN_ENERGY_FULL_TITLE);
            mEnergyFull.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_CAMPAIGN_ENERGY_FULL);
            // The energy-full notice is only built when a regen interval is configured for this
            // key. Otherwise nothing is sent for it.
            if (GameDatabase.Instance.IntervalRefreshTimes.ContainsKey("PeriodicEnergyRegen"))
            {
                int missingEnergy = PlayerProfile.Instance.InventoryData.GetMissingEnergy("Energy");
                // The delay in seconds is missing energy times the interval. For example, 5
                // missing points at 360 each gives 1800 s, or 30 minutes. Full energy gives zero,
                // which SendLocalPN skips.
                mEnergyFull.Offset = new TimeS(0, 0, missingEnergy * GameDatabase.Instance.IntervalRefreshTimes["PeriodicEnergyRegen"]);
                SendLocalPN(mEnergyFull);
            }


            mFreeBinEnergy.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_BIN_CAMPAIGN_ENERGY_TITLE);
            mFreeBinEnergy.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_BIN_CAMPAIGN_ENERGY);
            mFreeBinEnergy.Offset = TimeRemaining("FreeBinEnergy");
            SendLocalPN(mFreeBinEnergy);

            mFreeBinEnergyExpire.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_BIN_CAMPAIGN_ENERGY_END_TITLE);
            mFreeBinEnergyExpire.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_BIN_CAMPAIGN_ENERGY_END);
            mFreeBinEnergyExpire.Offset = TimeRemaining("FreeBinEnergyExpiration") - TimeBeforeEnergyExpire;
            SendLocalPN(mFreeBinEnergyExpire);

            mBinEnergyFull.Subject = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_BIN_CAMPAIGN_ENERGY_FULL_TITLE);
            mBinEnergyFull.Message = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.PN_BIN_CAMPAIGN_ENERGY_FULL);
            // Same calculation as the energy-full case, using the bin-energy inventory entry and
            // its own regen interval key.
            if (GameDatabase.Instance.IntervalRefreshTimes.ContainsKey("PeriodicBinEnergyRegen"))
            {
                int missingEnergy = PlayerProfile.Instance.InventoryData.GetMissingEnergy("BinEnergy");
                mBinEnergyFull.Offset = new TimeS(0, 0, missingEnergy * GameDatabase.Instance.IntervalRefreshTimes["PeriodicBinEnergyRegen"]);
                SendLocalPN(mBinEnergyFull);
            }
        }
        /// <summary>
        /// Measures the remaining time against server time rather than device time. A missing
        /// checker yields zero instead of failing.
        /// </summary>
        public TimeS TimeRemaining(string id)
        {
            TimeChecker tc = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(id);
            if (tc != null)
            {
                return tc.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime());
            }
            return TimeS.FromSeconds(0);
        }

        void SendLocalPN(PNNotification item)
        {
            // Fractional seconds are truncated by the UInt64 cast, so 1.9 s schedules at 1 s. An
            // offset between 0 and 1 s passes the check but is sent as 0.
            if (!PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted() && PlayerProfile.Instance.SettingsProfileData.NotificationsSetting && item.Offset.TotalSeconds > 0)
            {
                OizysManager.GetSystem<lannelia.GaiaSystem>().SendLocalNotification(item.Subject, item.Message, PNNotification.Type, (System.UInt64)item.Offset.TotalSeconds);
            }
        }
    }
}
