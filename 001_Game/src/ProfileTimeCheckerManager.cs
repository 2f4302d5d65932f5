namespace Game
{
    ////// Manager for all the profile timed events
    ////// Use this to setup all tiers of timed events here
    ////// This is to concentrate all timers and decouple Player Profile from Achievement Manager
    ////// This should also make it easier to write unit test

    public class ProfileTimeCheckerManager
    {
        // Get a time checker using its time checker id
        public TimeChecker GetTimeChecker(string id)
        {
            // Returns null when no checker is registered under the id, so callers must check
            // before use.
            TimeChecker timeChecker;

            if (mTimeCheckers.TryGetValue(id, out timeChecker))
            {
                return timeChecker;
            }

            return null;
        }

        // Cheat function that resets all timers
        public void CheatResetAllTimers()
        {
            // Every checker is stopped and its end point cleared first, so the rebuild below
            // computes fresh end points instead of restoring the old ones through SetEndPoint.
            foreach (var entry in mTimeCheckers)
            {
                TimeChecker timeChecker = entry.Value;
                timeChecker.Stop();
                timeChecker.Reset();
            }

            // The rebuild reads saved end points from the profile, but Reset has already pushed
            // null through EndPointChanged, so nothing stale is restored.
            InitializeTimeCheckers();
        }

        // Initialize all time checkers
        public void InitializeTimeCheckers()
        {
            var database = GameDatabase.Instance;
            var profile = PlayerProfile.Instance;

            // Clear all old time checkers and all references
            foreach (var entry in mInventoryChangedActions)
            {
                // Handlers from an earlier initialization are detached before the maps are
                // cleared, otherwise old closures would keep restarting timers that are no longer
                // registered.
                profile.InventoryValueChangedEvent -= entry.Value;
            }
            foreach (var entry in mTimeCheckers)
            {
                TimeChecker timeChecker = entry.Value;
                timeChecker.Stop();
            }
            // Clearing is required because every setup method calls Dictionary.Add, which throws
            // on a duplicate id.
            mTimeCheckers.Clear();
            mInventoryChangedActions.Clear();

            // Free energy setup reads mTimeCheckers[freeEnergyExpirationId] when it fires, so its
            // expiration checker is registered inside the same call before the main timer starts.
            SetupEnergyRefreshTimer(database, profile, "PeriodicEnergyRegen", "Energy");
            SetupEnergyRefreshTimer(database, profile, "PeriodicBinEnergyRegen", "BinEnergy");
            SetupDailyRefreshTimer(database, profile);

            SetupFreeEnergyTimer(database, profile, "FreeEnergy", "FreeEnergyExpiration");
            SetupFreeEnergyTimer(database, profile, "FreeBinEnergy", "FreeBinEnergyExpiration");

            SetupCoppaEnergyRefreshTimer(database, profile);
            SetupCoppaStoreRefreshTimer(database, profile);

            SetupFreeBlindBagCooldownTimer(database, profile);

            SetupPvpBattleAttemptsRefreshTimer(database, profile);
            SetupPvpBattleCooldownTimer(database, profile);

            SetupStoreRefreshTimers(database, profile);

            SetupEnergyPurchaseRefreshPriceResetTimer(database, profile);
        }

    #region Energy Refresh
        // Setup timer for energy refreshing
        private void SetupEnergyRefreshTimer
        (
            GameDatabase database,
            PlayerProfile profile,
            string id,
            string currencyKey
        )
        {
            // Setup the energy timer id and the interval
            var energyRefreshTimeSpan = System.TimeSpan.FromSeconds(database.IntervalRefreshTimes[id]);
            // The interval comes from the database in seconds, for example 300 gives a five-minute
            // regeneration step.
            TimeChecker timer = new TimeChecker(new TimeSchedulerInterval(energyRefreshTimeSpan));

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // Restore the end point from profile
            var energyRefreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            // A saved end point is restored before any handler is attached, so restoring does not
            // write back to the profile.
            if (energyRefreshEndPoint.HasValue)
            {
                timer.SetEndPoint(energyRefreshEndPoint.Value);
            }

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                // The profile receives the end point on every change, including the null written
                // when the timer stops without rescheduling.
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // when the curent amount of stored energy has changed, update the refresh timer accordingly
            PlayerProfile.InventoryChangedAction inventoryChangedAction = (string storeId, long prev, long current) =>
            {
                // Only changes to this timer's own currency matter, because the energy and
                // bin-energy timers share the same inventory event.
                if (storeId == currencyKey)
                {
                    // Refills, purchases and spending all pass through here, so the timer starts
                    // when energy drops below max and stops once it reaches max.
                    UpdateEnergyRefreshTimer(database, profile, timer, currencyKey);
                }
            };

            profile.InventoryValueChangedEvent += inventoryChangedAction;
            mInventoryChangedActions[id] = inventoryChangedAction;

            // Define what to do when timer has finished
            timer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                // The handler is detached while energy is added, because AddEnergy raises the
                // inventory event and UpdateEnergyRefreshTimer would otherwise try to start or
                // stop a timer that is still marked running inside OnTimerFinished.
                profile.InventoryValueChangedEvent -= inventoryChangedAction;

                // executionCount covers missed intervals while the app was closed: a 300 s
                // interval with an end point 1000 s in the past gives 1000/300 + 1 = 4 units.
                profile.InventoryData.AddEnergy((int) executionCount, currencyKey, true);

                // Rescheduling happens only while energy is still missing, otherwise the timer
                // ends and clears its end point.
                if (profile.InventoryData.GetMissingEnergy(currencyKey) > 0)
                {
                    context.Reschedule();
                }

                profile.InventoryValueChangedEvent += inventoryChangedAction;
            };

            // The initial call starts the timer only if the currency exists and is below max, so a
            // full store leaves the timer idle.
            UpdateEnergyRefreshTimer(database, profile, timer, currencyKey);
        }

        // Update the energy refresh timer with the current stored energy
        private void UpdateEnergyRefreshTimer(GameDatabase database, PlayerProfile profile, TimeChecker timer, string currencyKey)
        {
            // Stop timer if stored energy is at max since there's nothing to do
            if (profile.InventoryData.DoesItemExist(currencyKey))
            {
                // A missing currency item leaves the timer in whatever state it already had.
                var energyCount = profile.InventoryData.ItemCount(currencyKey);

                // The max is read with no currency key, so both currencies are compared against
                // the same limit.
                if (energyCount >= profile.InventoryData.GetMaxEnergy())
                {
                    // Stop the timer and reset it
                    if (timer.IsRunning())
                    {
                        // Reset follows Stop because Reset asserts the timer is not running, and
                        // clearing the end point makes the next Start measure a full interval from
                        // then.
                        timer.Stop();
                        timer.Reset();
                    }

                    return;
                }

                // The running check is needed because Start asserts against starting a timer
                // twice.
                if (!timer.IsRunning())
                {
                    timer.Start();
                }
            }
        }
    #endregion

    #region Daily Energy Refresh
        // Setup timer for daily refreshing
        private void SetupDailyRefreshTimer(
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup the daily timer id and schedule (the key is actually "DailyLogin")
            string id = "DailyLogin";

            // Designated schedules fire at fixed times of day shifted by the player's time zone
            // offset.
            TimeChecker timer = new TimeChecker(
                new TimeSchedulerDesignated(
                    database.RegularRefreshTimes[id],
                    profile.TimerProfileData.TimeZoneOffset
                )
            );

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // Restore the end point from profile
            var refreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (refreshEndPoint.HasValue)
            {
                timer.SetEndPoint(refreshEndPoint.Value);
            }

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Define what to do when timer has finished
            timer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                // Reschedule is only a flag here; the next end point is computed after this
                // handler returns.
                context.Reschedule();

                // Restart the dailies!
                AchievementManager.Instance.RestartDailies();

                // Setup the player profile with coppa/daily related shit
                profile.DailyLoginData.DaysLoggedIn++;
                // Shared minifig state and node and daily completion counts are reset once per
                // firing, not once per missed day, even when executionCount is greater than 1.
                profile.CampaignProfileData.SharedMinifigsUsed = 0;
                profile.CampaignProfileData.SharedMinifigIds.Clear();
                profile.CampaignProfileData.ResetAllNodeCompletionCounts();
                profile.CampaignProfileData.ResetDailyCompletions();
            };

            timer.Start();
        }
    #endregion

    #region Free Energy Refresh
        // Setup expiration timer for free energy
        private void SetupFreeEnergyExpirationTimer(
            GameDatabase database, 
            PlayerProfile profile,
            string id
        )
        {
            // Setup the energy expiration timer id and the set it to null because we don't know the endpoint yet
            TimeChecker freeEnergyExpirationTimer = new TimeChecker(null);

            // Register it to the checker
            mTimeCheckers.Add(id, freeEnergyExpirationTimer);

            // When the end point has been changed, push it to profile
            freeEnergyExpirationTimer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                // The handler is attached before the end point is restored, so restoring saves the
                // value back to the profile again.
                profile.TimerProfileData.UpdateEndPoint(id, freeEnergyExpirationTimer);
            };

            // Define what to do when timer has finished
            freeEnergyExpirationTimer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                switch (id)
                {
                    case "FreeEnergyExpiration":
                        // The numbers passed to RestartDaily are used as they stand.
                        AchievementManager.Instance.RestartDaily(5);
                        break;
                    case "FreeBinEnergyExpiration":
                        AchievementManager.Instance.RestartDaily(19);
                        break;
                }
            };

            // Restore the end point from profile
            var freeEnergyExpirationEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (freeEnergyExpirationEndPoint.HasValue)
            {
                freeEnergyExpirationTimer.SetEndPoint(freeEnergyExpirationEndPoint.Value);
                // It only runs when an end point was saved; otherwise it waits for the free energy
                // timer to set one and start it.
                freeEnergyExpirationTimer.Start();
            }
        }

        // Setup timer for free energy refills
        private void SetupFreeEnergyTimer(
            GameDatabase database,
            PlayerProfile profile,
            string freeEnergyId,
            string freeEnergyExpirationId
        )
        {
            // Create timer for free energy expiration
            SetupFreeEnergyExpirationTimer(database, profile, freeEnergyExpirationId);

            // Setup the free energy timer id and the schedule
            string id = freeEnergyId;

            TimeChecker timer = new TimeChecker(
                new TimeSchedulerDesignated(
                    database.RegularRefreshTimes[id],
                    profile.TimerProfileData.TimeZoneOffset
                )
            );

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // Restore the end point from profile
            var refreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (refreshEndPoint.HasValue)
            {
                timer.SetEndPoint(refreshEndPoint.Value);
            }
            else
            {
                // Make sure to trigger the schedule by pushing it yesterday
                System.DateTime currTime = ServerTimeManager.GetInstance().GetCurrentTime();
                // With no saved end point, one day in the past makes Start call OnTimerFinished at
                // once, so a new player is granted free energy on first launch.
                timer.SetEndPoint(currTime - System.TimeSpan.FromDays(1));
            }

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Define what to do when timer has finished
            timer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                // Rescheduling happens first so that the main timer keeps firing daily whatever
                // happens with the expiration below.
                context.Reschedule();

                // Check for expiration timer whether we should reschedule
                TimeChecker expirationTimer = mTimeCheckers[freeEnergyExpirationId];

                // See if we must create a new expiration timer end point (if the current end point has passed already)
                var expirationInterval = System.TimeSpan.FromSeconds(
                    database.IntervalRefreshTimes[freeEnergyExpirationId]
                );

                System.DateTime currTime = ServerTimeManager.GetInstance().GetCurrentTime();
                // The query asks for the first designated time after now minus the expiration
                // window; if that time has already passed, a grant happened inside the window and
                // the window has not yet closed.
                System.DateTime firingTime = timer.TimeScheduler.GetNextFiringTime(
                    currTime - expirationInterval
                );

                // For example, with a 12:00 grant and an 8 h window at 15:00, 07:00 maps to 12:00,
                // which has passed, so expiration is set for 20:00.
                if (firingTime <= currTime)
                {
                    if (expirationTimer.IsRunning())
                    {
                        // The expiration timer must be stopped first because SetEndPoint asserts
                        // the timer is not running.
                        expirationTimer.Stop();
                    }

                    expirationTimer.SetEndPoint(firingTime + expirationInterval);
                    expirationTimer.Start();
                }
            };

            timer.Start();
        }
    #endregion

    #region Coppa Store
        // Setup timer for store availability reset
        private void SetupCoppaStoreRefreshTimer
        (
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup the coppa store timer id and the schedule
            string id = "CoppaStoreCapReset";

            TimeChecker timer = new TimeChecker(
                new TimeSchedulerDesignated(
                    database.RegularRefreshTimes[id],
                    profile.TimerProfileData.TimeZoneOffset
                )
            );

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // Restore the end point from profile
            var refreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (refreshEndPoint.HasValue)
            {
                timer.SetEndPoint(refreshEndPoint.Value);
            }

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Define what to do when timer has finished
            timer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                context.Reschedule();

                // Fires at the designated reset times and clears the daily store refresh counter.
                profile.CoppaProfileData.StoreTimesRefreshed = 0;
            };

            timer.Start();
        }

        // Setup timer for energy availability reset
        private void SetupCoppaEnergyRefreshTimer
        (
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup the coppa energy timer id and the schedule
            string id = "CoppaEnergyCapReset";

            TimeChecker timer = new TimeChecker(
                new TimeSchedulerDesignated(
                    database.RegularRefreshTimes[id],
                    profile.TimerProfileData.TimeZoneOffset
                )
            );

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // Restore the end point from profile
            var refreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (refreshEndPoint.HasValue)
            {
                timer.SetEndPoint(refreshEndPoint.Value);
            }

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Define what to do when timer has finished
            timer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                context.Reschedule();

                // Same reset as the store cap, applied to the energy refresh counter.
                profile.CoppaProfileData.EnergyTimesRefreshed = 0;
            };

            timer.Start();
        }
    #endregion

    #region Blind Bag Cooldowns

        // Setup timer for free blind bag cooldown
        private void SetupFreeBlindBagCooldownTimer
        (
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup the blind bag cooldown timer id and the interval
            string id = "BlindBagRewards_Free";
            var blindBagInterval = System.TimeSpan.FromSeconds(database.IntervalRefreshTimes[id]);

            // This cooldown has no Elapsed handler, so when it ends it simply clears its end point
            // and stops.
            TimeChecker timer = new TimeChecker(new TimeSchedulerInterval(blindBagInterval));

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Restore the end point from profile
            var endPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (endPoint.HasValue)
            {
                timer.SetEndPoint(endPoint.Value);
                // The timer only resumes when a cooldown was saved; whatever starts a new cooldown
                // elsewhere has to start it then.
                timer.Start();
            }
        }
    #endregion

    #region PvP Battle Cooldowns
        // Setup timer for flat time cooldown between 2 PvP battle attempts
        private void SetupPvpBattleCooldownTimer
        (
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup the PvP battle attempt cooldown id and the interval
            string id = "ArenaAttemptCooldown";
            var cooldownInterval = System.TimeSpan.FromSeconds(database.IntervalRefreshTimes[id]);

            // This cooldown resumes only from a saved end point, just like the blind bag timer.
            TimeChecker timer = new TimeChecker(new TimeSchedulerInterval(cooldownInterval));

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Restore the end point from profile
            var endPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (endPoint.HasValue)
            {
                timer.SetEndPoint(endPoint.Value);
                timer.Start();
            }
        }

        // Setup timer for PvP battle attempts refreshing (designated time, daily)
        private void SetupPvpBattleAttemptsRefreshTimer(
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup the PvP battle attempt timer id and the schedule
            string id = "ArenaAttemptsLimit";

            TimeChecker timer = new TimeChecker(
                new TimeSchedulerDesignated(
                    database.RegularRefreshTimes[id],
                    profile.TimerProfileData.TimeZoneOffset
                )
            );

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // Restore the end point from profile
            var refreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (refreshEndPoint.HasValue)
            {
                timer.SetEndPoint(refreshEndPoint.Value);
            }

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Define what to do when timer has finished
            timer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                // Missed days during downtime still trigger a single reset of daily attempts.
                context.Reschedule();

                // Reset daily attempts
                profile.PvpProfileData.ResetDailyRefreshes();
            };

            timer.Start();
        }
    #endregion

    #region Timed Stores
        // Setup all timers for store availability reset
        private void SetupStoreRefreshTimers
        (
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup all the store timers and their schedule (from DB) - make sure they're accurate to the second
            foreach (var entry in database.StoreTimerRefreshTimes)
            {
                string id = entry.Key;
                System.Collections.Generic.List<System.TimeSpan> scheduleInfo = entry.Value;

                // Store timers have no Elapsed handler, so each one fires once and clears its end
                // point; readers rely on the saved end point and DelayedUpdate.
                var timer = new TimeChecker(
                    new TimeSchedulerDesignated(
                        scheduleInfo,
                        profile.TimerProfileData.TimeZoneOffset
                    )
                );

                // Register it to the checker
                mTimeCheckers.Add(id, timer);

                // Restore the end point from profile
                var refreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
                if (refreshEndPoint.HasValue)
                {
                    timer.SetEndPoint(refreshEndPoint.Value);
                }

                // When the end point has been changed, push it to profile
                timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
                {
                    profile.TimerProfileData.UpdateEndPoint(id, timer);
                };

                // A one-second delayed update lets countdown displays tick on whole seconds
                // instead of the default 500 ms.
                timer.DelayedUpdateInterval = System.TimeSpan.FromSeconds(1);
                timer.Start();
            }
        }
    #endregion

    #region Daily Usage Tiers
        // Setup timer for daily purchase price resetting
        private void SetupEnergyPurchaseRefreshPriceResetTimer
        (
            GameDatabase database,
            PlayerProfile profile
        )
        {
            // Setup the daily timer id and schedule (the key is actually "RefreshPriceMatrixReset")
            string id = "RefreshPriceMatrixReset";

            TimeChecker timer = new TimeChecker(
                new TimeSchedulerDesignated(
                    database.RegularRefreshTimes[id],
                    profile.TimerProfileData.TimeZoneOffset
                )
            );

            // Register it to the checker
            mTimeCheckers.Add(id, timer);

            // Restore the end point from profile
            var refreshEndPoint = profile.TimerProfileData.RetrieveSavedEndPoint(id);
            if (refreshEndPoint.HasValue)
            {
                timer.SetEndPoint(refreshEndPoint.Value);
            }

            // When the end point has been changed, push it to profile
            timer.EndPointChanged += (object sender, TimeChecker.EndPointChangedEventArgs args) =>
            {
                profile.TimerProfileData.UpdateEndPoint(id, timer);
            };

            // Define what to do when timer has finished
            timer.Elapsed = (TimeChecker.Context context, long executionCount) =>
            {
                // The energy purchase price tier returns to its base level at each designated
                // reset time.
                context.Reschedule();

                // Reset the price level for all energy purchase refresh dialogs (only done here for energy only shit because they have tiered prices during the day)
                profile.StoreProfileData.TimesRefreshedEnergy = 0;
            };

            timer.Start();
        }
    #endregion
        /// <summary>
        /// Keyed by timer id; Add in the setup methods throws if an id is registered twice.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, TimeChecker> mTimeCheckers = new System.Collections.Generic.Dictionary<string, TimeChecker>();
        /// <summary>
        /// Kept so the inventory handlers can be detached when the timers are rebuilt.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, PlayerProfile.InventoryChangedAction> mInventoryChangedActions = new System.Collections.Generic.Dictionary<string, PlayerProfile.InventoryChangedAction>();
    }
} //namespace Game
