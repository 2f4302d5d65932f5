/*
 * Drives what the player sees of one minifig in the action phase, on top of the base controller's
 * combat rules. Each overridden combat call runs the base logic first, then refreshes the HUD
 * stats bar, queues floating numbers or text, and plays animations. The stats bar is created and
 * subscribed to effect events in OnInitialize, shown by Ready, repositioned every OnUpdate and
 * removed in OnDestroy. Damage and healing numbers pass through a queue, so they appear one at a
 * time 0.2 seconds apart. Kill and Revive chain game tasks for the death animation and respawn,
 * and MoveToOriginalPosition walks back to the transform captured in Ready.
 */
using Common;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using static Game.GameDatabase;
using Game.Components.UI;
using UserInterface;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Animation;
using System.Linq;
using static UserInterface.Easing;

namespace Game
{
    /// <summary>
    /// Component to control the front end of game logic for what the
    /// player will see of a minifig.
    /// Minifig components should only know about the 1 frame window of time and
    /// any previous frame states (for tracking things like HP changes, z depth etc).
    /// They know nothing about what other minifigs are doing.
    /// </summary>
    [Component("Action Phase/MinifigAPControllerFrontEnd", false)]
    public class MinifigAPControllerFrontEnd : MinifigAPController
    {

        public MinifigAnimationController AnimationController { get; private set; }
        /// <summary>
        /// Resolved from ActionPhaseManager.Instance on every access, so it follows whichever
        /// manager is current.
        /// </summary>
        IAbilityAvailabilityVerificator AbilityAvailabilityVerificator => ActionPhaseManager.Instance;

        /// <summary>
        /// Direct child names whose RenderLayers SetRenderLayer changes; other children keep their
        /// layer.
        /// </summary>
        readonly string[] kMainMeshNodes = new string[] { "lod0", "lod1", "root" };

        private const float kAttackPosOffset = 0.33f;
        private const string kHudAnchorName = "HudAnchor";

        /// <summary>
        /// Played by MoveToOriginalPosition when the animation controller has it. ResetTransform
        /// sets it back to battle_attack_in after each return, so a different value lasts for one
        /// return only.
        /// </summary>
        public string ReturnAnimation = "battle_attack_in";
        public bool bIsInMotion = false;
        public bool OutOfPosition = false;
        /// <summary>
        /// Displayed charge, eased toward CurrentCharge in OnUpdate so the action bar fills
        /// smoothly instead of jumping.
        /// </summary>
        public float PreviousCharge;

        /// <summary>
        /// Fraction shown on the action bar, clamped to 0..1. For example, PreviousCharge 50 with
        /// MaxTurnCharge 100 gives 0.5, and any value past the maximum shows as 1.
        /// </summary>
        public float ActionPercentage => GameMath.Clamp(0, 1, PreviousCharge / MaxTurnCharge);

        public event Action<MinifigAPControllerFrontEnd> OnTrySelectMinifig;
        public event EventHandler<MinifigAPController> OnMovementComplete;

        /// <summary>
        /// Pending batches of floating-number tasks. CurrentTextTask is null only while no batch is
        /// running, and QueueFloatingText uses that to decide whether to start one.
        /// </summary>
        Queue<List<GameTask>> TextTasks = new Queue<List<GameTask>>();
        List<GameTask> CurrentTextTask = null;

        public bool bInitialized = false;

        public NodeSpawnLocation SpawnNode;

        /// <summary>
        /// Adds an ActorComponent on first access if the object has none, so reading this property
        /// can change the object.
        /// </summary>
        public ActorComponent Actor => GameObject.GetComponent<ActorComponent>() ?? GameObject.AddComponent<ActorComponent>();

        public Ixtarex.VSS.AudioActorComponent AudioActor => GameObject.GetComponent<Ixtarex.VSS.AudioActorComponent>();

        private float mHPLowThreshold = 0.3f;
        /// <summary>
        /// Forwarded to the stats bar only when the value actually changes and the bar exists.
        /// </summary>
        public float HPLowThreshold
        {
            get { return mHPLowThreshold; }
            set
            {
                if (value != mHPLowThreshold)
                {
                    mHPLowThreshold = value;
                    if (mStatsBar != null)
                    {
                        mStatsBar.HPLowThreshold = value;
                    }
                }
            }
        }

        // UI
        public Game.Components.UI.APCharacterStatsHudController mStatsBar = new Game.Components.UI.APCharacterStatsHudController();
        private MinifigAPHelper mHelper = new MinifigAPHelper();

        /// <summary>
        /// The setter updates the stats bar and then the helper, while the getter reads only the
        /// helper, so both stay in sync only when set through this property.
        /// </summary>
        public bool Targeted
        {
            get
            {
                return mHelper.Targeted;
            }
            set
            {
                mStatsBar.SetTargeted(value);
                mHelper.Targeted = value;
            }
        }

        /// <summary>
        /// Same pairing as Targeted: the stats bar shows the selection and the helper holds the
        /// value.
        /// </summary>
        public bool Selected
        {
            get
            {
                return mHelper.Selected;
            }
            set
            {
                mStatsBar.SetSelected(value);
                mHelper.Selected = value;
            }
        }

        public Vector3 WorldPosition
        {
            get
            {
                return GameObject.WorldPosition;
            }
        }

        public Quaternion WorldRotation
        {
            get
            {
                return GameObject.WorldRotation;
            }
        }

        public GameObject TargetNode
        {
            get
            {
                return GameObject.GetChildByName("root").GetChildByName("cog");
            }
        }

        /// <summary>
        /// Setting it also refreshes the HUD manager so the change takes effect on screen.
        /// </summary>
        public bool StatsBarVisible
        {
            get
            {
                return mStatsBar.Visible;
            }
            set
            {
                mStatsBar.Visible = value;
                APUIHudManager.Refresh();
            }
        }

        public override void OnInitialize(MinifigData minifigData, TeamId teamType)
        {
            base.OnInitialize(minifigData, teamType);

            // Created right after the base setup because PlayAnimation and the effect handlers
            // call into it.
            AnimationController = new MinifigAnimationController(this);

            PreviousCharge = CurrentCharge;

            // The bar is spawned and registered with the HUD but kept hidden until Ready shows it.
            mStatsBar.Spawn();
            APUIHudManager.Add(mStatsBar);
            StatsBarVisible = false;

            // Holding the bar opens the info popup; tapping it raises OnTrySelectMinifig.
            mStatsBar.OnHoldMinifig += () => ShowMinifigInfoPopup();
            mStatsBar.OnMinifigTap += OnMinifigTap;

            // These subscriptions keep the bar's modifier icons, the stealth render layer and the
            // taunt reticles current.
            EffectsManager.OnEffectsAdded += OnEffectsAdded;
            EffectsManager.OnEffectsRemoved += OnEffectsRemoved;
            EffectsManager.OnStatusEffectAddedOrUpdated += OnStatusEffectsAddedOrUpdated;
            EffectsManager.OnStatusEffectRemoved += OnStatusEffectsRemoved;


            // Segment count comes from the HP tier table at the starting HP.
            mStatsBar.NumberSegments = GetNumberHealthSegments((int)HP);

            mHelper.Init(this);

         
        }

        /// <summary>
        /// Walks the tier keys in the dictionary's order and compares each with HP. It keeps the
        /// segment value of the last key not above HP, stops at the first key above it, and returns
        /// 1 when no key qualifies. With tiers 0→1, 100→2, 500→3 and HP 250, the result is 2. The
        /// early stop is correct only if keys come in ascending order.
        /// </summary>
        public int GetNumberHealthSegments(int hp)
        {
            IReadOnlyDictionary<long, long> hpDictionary = GameDatabase.Instance.HealthBarTable;
            int ret = 1;
            foreach (long hpTier in hpDictionary.Keys)
            {
                int temp = (int)hpTier;
                if (HP >= temp)
                    ret = (int)hpDictionary[temp];
                else
                    break;
            }
            return ret;
        }

        public override void OnStop()
        {
            // Helper state is cleared before the base controller stops.
            mHelper?.Clear();
            base.OnStop();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Keeps the stats bar following the minifig on screen every frame.
            PositionUI();
            // Charge is smoothed only while a turn is in progress. The lerp factor grows with
            // frame time relative to MaxTurnCharge and is scaled by 5, so PreviousCharge closes
            // part of the gap to CurrentCharge each frame.
            if (ActionPhaseManager.Instance.CurrentTurn != null)
            {
                float dt = World.DeltaTime.Milliseconds / MaxTurnCharge;
                PreviousCharge = GameMath.Lerp(PreviousCharge, CurrentCharge, dt * 5);
                RefreshStats();
            }
        }

        public override void Ready()
        {
            // This guard makes the setup run once, so a second call neither re-captures the
            // original transform nor shows the bar again.
            if (bInitialized)
                return;
            base.Ready();
            // The captured transform is the home position that MoveToOriginalPosition and
            // ResetTransform return to.
            mOriginalWorldTransform = GameObject.WorldTransform;
            RefreshStats();
            StatsBarVisible = true;
            bInitialized = true;
        }
        public Transform mOriginalWorldTransform;

        public void RefreshStats()
        {
            // Pushes the health fraction and the smoothed action fraction to the bar; it is called
            // after each change to HP or charge.
            mStatsBar.SetValues(HealthPercentage, ActionPercentage);
        }

        public void HideStats()
        {
            StatsBarVisible = false;
        }

        public void DestroyStats()
        {
            // Despawns the bar and unregisters it from the HUD manager; OnDestroy calls this.
            mStatsBar.Despawn();
            APUIHudManager.Remove(mStatsBar);
        }

        private void OnMinifigTap()
        {
            OnTrySelectMinifig?.Invoke(this);
        }

        public override void AddChargePercentage(double percent)
        {
            base.AddChargePercentage(percent);
            // When the charge is spent, the displayed charge drops straight to zero instead of
            // easing down.
            if (CurrentCharge <= 0)
            {
                PreviousCharge = 0;
            }
            RefreshStats();
        }

        protected override void ApplyEffect(AbilityEffectReport report)
        {
            base.ApplyEffect(report);
        }

        public override void SetHP(double value)
        {
            base.SetHP(value);
            RefreshStats();
        }

        public override void TakeHealing(double healing)
        {
            base.TakeHealing(healing);
            RefreshStats();

            // Only non-negative healing shows a number.
            if (healing >= 0)
            {
                // show health gain
                Action generateDigits = () =>
                {
                    FastRandom rng = new FastRandom();
                    // The random offset places the digits up to 7.5 units left or right and 115 to
                    // 125 units above the point a quarter unit over the root, so repeated numbers
                    // don't sit exactly on top of each other.
                    float rx = rng.NextFloat() * 15 - 7.5f;
                    float ry = rng.NextFloat() * 10 - 5;
                    Vector2 health = GetScreenPosition(Vector3.Up * 0.25f);
                    
                    UIUtils.GenerateFloatingDigits((int)healing, health, new Vector2(rx, -120 + ry), 
                        FloatingDigits.AnimationType.FloatUp, 0xcb000);
                };

                QueueFloatingText(generateDigits);
            }
        }

        public override bool TakeDamage(double damage, bool isCriticalHit = false, AbilityEffectModifier damageType = AbilityEffectModifier.Damage)
        {
            bool status = base.TakeDamage(damage, isCriticalHit, damageType);
            // The bar updates at once, but the number appears through the queue, possibly after
            // earlier numbers.
            RefreshStats();

            // show damage taken, if applicable
            Action generateDigits = () =>
            {
                FastRandom rng = new FastRandom();
                float rx = rng.NextFloat() * 15 - 7.5f;
                float ry = rng.NextFloat() * 10 - 5;
                Vector2 health = GetScreenPosition(Vector3.Up * 0.25f);
                // Damage shows as a negative number that falls down, with a separate colour for
                // critical hits.
                UIUtils.GenerateFloatingDigits(-(int)damage, health, new Vector2(rx, -120 + ry), FloatingDigits.AnimationType.FallDown, isCriticalHit? (uint)0xee8e00 : 0xc90000);
                LogUtils.Info($"{"GameObject"} has taken {damage} points of damage with {HP} remaining.");
            };

            QueueFloatingText(generateDigits);

            // Self-inflicted damage plays no animation. Otherwise, an active bodyguard on the
            // current turn animates instead of this minifig. Without a bodyguard, the hit
            // animation plays only while HP is above zero, which leaves a killed minifig to Kill's
            // death animation.
            if (damageType != AbilityEffectModifier.DamageSelf)
            {
                if (ActionPhaseManager.Instance.CurrentTurn?.mBodyguardController != null && ActionPhaseManager.Instance.CurrentTurn.mBodyguardController.mBodyguard)
                {
                    ActionPhaseManager.Instance.CurrentTurn.mBodyguardController.AnimateBodyguard();
                }
                else if (HP > 0)
                {
                    PlayHitAnimation(isCriticalHit);
                }
            }

            return status;
        }

        /// <summary>
        /// Each batch runs the action, waits 0.2 seconds, then starts the next batch, so three hits
        /// in one frame show numbers at 0, 0.2 and 0.4 seconds. A batch is started here only when
        /// none is running; otherwise the running chain picks it up.
        /// </summary>
        private void QueueFloatingText(Action action)
        {
            List<GameTask> tasks = new List<GameTask>();
            tasks.Add(new GenericGameTask(action));
            tasks.Add(new WaitForTimeTask(0.2f));
            tasks.Add(new GenericGameTask(() => PlayNextFloatingTextTask()));

            TextTasks.Enqueue(tasks);

            if (CurrentTextTask == null)
            {
                PlayNextFloatingTextTask();
            }
        }

        private void PlayNextFloatingTextTask()
        {
            CurrentTextTask = null;
            // Clearing CurrentTextTask first marks the queue idle when nothing is left. A
            // destroyed object stops the chain, and any remaining batches stay unplayed.
            if (TextTasks.Count > 0 && !GameObject.Destroyed)
            {
                CurrentTextTask = TextTasks.Dequeue();
                GameTaskUtils.RunInSequence(CurrentTextTask);
            }
        }

        public void GenerateFloatingText(string text)
        {
            Vector2 screenPos = GetScreenPosition();
            // The text pops in from 1% scale to full size with an elastic ease and a slight tilt,
            // 190 units above the root, for 750 ms.
            var textArgs = new UIUtils.TextAnimationData()
            {
                Position = screenPos,
                Offset = new Vector2(0, -190),
                FontSize = 48,
                TextColor = ColorUtils.Color32FromRGB(0xffffff),
                Font = "LuckiestGuy-Regular",
                StrokeColor = ColorUtils.Color32FromRGB(0x73a9),
                DurationMS = 750,
                Scale = new Vector2(0.01f, 0.01f),
                AnimationArgs = new TweenLiteArgs()
                {
                    RotationZ = -10,
                    ScaleX = 1,
                    ScaleY = 1,
                    Ease = Elastic.EaseOut
                }
            };
            UIUtils.GenerateFloatingText(text, textArgs);
        }

        protected override void Resist()
        {
            base.Resist();
            Vector2 screenPos = GetScreenPosition(Vector3.Up * 0.25f);
            // Same pop-in style as GenerateFloatingText, but with a different stroke colour,
            // placed 185 units above a point a quarter unit over the root, for 500 ms.
            var textArgs = new UIUtils.TextAnimationData()
            {
                Position = screenPos,
                Offset = new Vector2(0, -185),
                FontSize = 48,
                TextColor = ColorUtils.Color32FromRGB(0xffffff),
                Font = "LuckiestGuy-Regular",
                StrokeColor = ColorUtils.Color32FromRGB(0xee8e00),
                DurationMS = 500,
                Scale = new Vector2(0.01f, 0.01f),
                AnimationArgs = new TweenLiteArgs()
                {
                    RotationZ = -10,
                    ScaleX = 1,
                    ScaleY = 1,
                    Ease = Elastic.EaseOut
                }
            };
            UIUtils.GenerateFloatingText(new LocId("Resisted"), textArgs);
            LogUtils.Info($"'{GameObject.Name}' resisted.");
        }

        protected override void Avoid(HitStateType hitState)
        {
            base.Avoid(hitState);
            Vector2 screenPos = GetScreenPosition(Vector3.Up * 0.25f);
            var textArgs = new UIUtils.TextAnimationData()
            {
                Position = screenPos,
                Offset = new Vector2(0, -120),
                FontSize = 48,
                TextColor = ColorUtils.Color32FromRGB(0xffffff),
                Font = "LuckiestGuy-Regular",
                StrokeColor = ColorUtils.Color32FromRGB(0xee8e00),
                DurationMS = 750,
                Scale = new Vector2(0.01f, 0.01f),
                AnimationArgs = new TweenLiteArgs()
                {
                    RotationZ = -10,
                    ScaleX = 1,
                    ScaleY = 1,
                    Ease = Elastic.EaseOut
                }
            };

            // Only Dodged and Miss show text; any other hit state shows none but still reaches the
            // animation below.
            if (hitState == HitStateType.Dodged)
            {
                UIUtils.GenerateFloatingText(new LocId(Game.Localization.ACTIONPHASE.DODGE), textArgs);
                LogUtils.Info($"'{GameObject.Name}' dodges.");
            }
            else if (hitState == HitStateType.Miss)
            {
                UIUtils.GenerateFloatingText(new LocId("Missed"), textArgs);
                LogUtils.Info($"'{GameObject.Name}' doesn't get hit.");
            }

            var turn = ActionPhaseManager.Instance.CurrentTurn;
            // As in TakeDamage, a turn without a bodyguard controller plays the dodge animation.
            if (turn?.mBodyguardController != null && turn.mBodyguardController.mBodyguard)
            {
                turn.mBodyguardController.AnimateBodyguard();
            }
            else
            {
                PlayAnimation("battle_dodge");
            }
        }

        /// <summary>
        /// Will stop the current animation and play the defined animation if next to always play 
        /// beside the idle animation otherwise it will play overtop the desired animation.
        /// </summary>
        public void PlayAnimation(string anim, bool bRandomOffset = false)
        {
            // bRandomOffset selects the controller's random-offset variant of playback.
            if (!bRandomOffset)
            {
                AnimationController.PlayAnimation(anim);
            }
            else
            {
                AnimationController.PlayAnimationWithRandomOffset(anim);
            }
        }

        public void PlayHitAnimation(bool crit)
        {
            string anim = "battle_hit";

            // Uses the controller's interruptible playback for the hit clip.
            AnimationController.PlayAnimationInterruptible(anim);
        }

        public void PlayAnimationInterruptible(string anim)
        {
            AnimationController.PlayAnimationInterruptible(anim);
        }

        public override void StartTurn()
        {
            // Only player-team minifigs show selection, set when the turn starts and cleared when
            // it ends.
            if (IsPlayerTeam)
            {
                Selected = true;
            }
            base.StartTurn();

            //Add all status modifiers
            EffectsManager.StatusEffects.ForEach(e => e.Value.ForEach(se => mStatsBar.AddOrUpdateModifier(se, EffectsManager.GetStatusEffectStackAmount(e.Key))));
        }

        public override void EndTurn()
        {
            if (IsPlayerTeam)
            {
                Selected = false;
            }
            base.EndTurn();
            // Displayed charge is zeroed right after the turn, so the bar doesn't ease down from
            // its old value.
            PreviousCharge = 0;

            RefreshStats();
        }

        protected override void Kill()
        {
            base.Kill();
            // The bar is hidden and targeting dropped at once. Four tasks then run in order: the
            // death animation (passed 3 instead of 1 when a revive is pending), disabling the
            // object, any pending revive, and a sandbox revive.
            HideStats();
            Targeted = false;
            List<GameTask> tasks = new List<GameTask>
            {
                new AnimateMinifigTask(GameObject, AnimationName.kMinifigDie.ToString(), WillRevive? 3 : 1),
                new GenericGameTask(() => GameObject.Enabled = false),
                new GenericGameTask(() =>
                {
                    // currently where the minifig respawn code is
                    if (IsDying)
                    {
                        ToggleIsDying();
                        if (WillRevive)
                        {
                            // Revive sees the state left by ToggleIsDying, and ToggleShouldRevive
                            // runs after it, so the order of these three calls decides which
                            // branch Revive takes.
                            Revive(WillRevivePercentage);
                            ToggleShouldRevive();

                            // If this is the last player controller, end-of-turn state is resolved
                            // again now that it is back.
                            if (ActionPhaseManager.Instance.PlayerControllers.Count == 1)
                                ActionPhaseManager.Instance.TurnManager.ResolveEndOfTurnState();
                        }
                    }
                }),
                new GenericGameTask(() =>
                {
                   //Revive in sandbox if User selected to see a all minifigs revived for testing
                    if(SandboxBootstrapper.InSandboxMode)
                    {
                        // In sandbox mode with ReviveMinifigs set, Revive(100) runs for each
                        // killed minifig.
                        if(SandboxBootstrapper.ReviveMinifigs)
                        {
                            Revive(100);
                        }
                    }
                })
            };
            GameTaskUtils.RunInSequence(tasks);
        }

        protected override void Revive(double lifePercent)
        {
            // Re-enables the object disabled by Kill and puts it back on its spawn node when that
            // slot is free.
            GameObject.Enabled = true;
            SpawnNodeManager spawnManager = IsPlayerTeam ? ActionPhaseManager.Instance.PlayerTeamSpawnNodeManager : ActionPhaseManager.Instance.WaveManager.SpawnNodeManager;
            MinifigSpawnNode spawn = spawnManager.GetMinifigsNode(this);

            if (spawn.IsSlotAvailable)
                spawn.SetMinifig(this);

            // If the minifig is dying and not yet flagged, this only records the percentage, sets
            // the revive flag and hands the minifig to its team's Revive; Kill's third task later
            // calls Revive again with that percentage. Otherwise the base revive runs and the bar
            // is shown again.
            if (IsDying && !WillRevive)
            {

                WillRevivePercentage = lifePercent;

                ToggleShouldRevive();

                if (TeamType == TeamId.Enemy )
                {
                    ActionPhaseManager.Instance.EnemyTeam.Revive(this);
                }
                else
                {
                    ActionPhaseManager.Instance.PlayerTeam.Revive(this);
                }                       
            }
            else
            {
                base.Revive(lifePercent);
                StatsBarVisible = true;
                RefreshStats();
            }

        }

        void OnStatusEffectsAddedOrUpdated(object sender, MinifigStatusEffectsEventArgs args)
        {
            // The stack amount is looked up by effect type, so the icon shows the total for that
            // type.
            mStatsBar.AddOrUpdateModifier(args.Effect, EffectsManager.GetStatusEffectStackAmount(args.Effect.Data.Type));
        }
        void OnStatusEffectsRemoved(object sender, MinifigStatusEffectsEventArgs args)
        {
            mStatsBar.RemoveModifier(args.Effect.Data.Type);
        }

        void OnEffectsAdded(object sender, MinifigEffectsEventArgs args)
        {
            // Taunt and Stealth both notify the manager so targeting follows the forced target.
            // Taunt also refreshes the reticles, and Stealth moves the main meshes to render layer
            // 1000.
            foreach (ActiveEffect effect in args.Effects)
            {
                if (effect.Type == AbilityEffectModifier.Taunt)
                {
                    ActionPhaseManager.Instance.OnForcedTargetActivated(this, effect.Type);
                    mHelper.RefreshReticles();
                }
                if (effect.Type == AbilityEffectModifier.Stealth)
                {
                    SetRenderLayer(1000);
                    ActionPhaseManager.Instance.OnForcedTargetActivated(this, effect.Type);
                }
            }
        }

        void OnEffectsRemoved(object sender, MinifigEffectsEventArgs args)
        {
            // Losing Stealth returns the meshes to layer 0, the end of a Stun returns to idle, and
            // the end of a Taunt refreshes the reticles.
            foreach (ActiveEffect effect in args.Effects)
            {
                if (effect.Type == AbilityEffectModifier.Stealth)
                {
                    SetRenderLayer(0);
                }
                else if (effect.Type == AbilityEffectModifier.Stun)
                {
                    AnimationController.PlayIdleAnimation();
                }
                else if (effect.Type == AbilityEffectModifier.Taunt)
                {
                    mHelper.RefreshReticles();
                }
            }
        }

        public void ShowMinifigNamePopup()
        {
            // Does nothing when the database or the item for StoreId is missing; the popup is
            // placed using the stats bar's bounds.
            MinifigItem entry = GameDatabase.Instance?.TryGetMinifigItem(StoreId);
            if (entry != null)
            {
                APUIControllerComponent.Instance?.ShowMinifigNamePopup(entry.MinifigNameLoc, mStatsBar.GetBounds());
            }
        }

        public void ShowMinifigInfoPopup()
        {
            MinifigItem entry = GameDatabase.Instance?.TryGetMinifigItem(StoreId);
            if (entry != null)
            {
                //get all active status effects for this minifig
                var statusEffects = new List<ActiveStatusEffect>();
                // Flattens the per-type lists into one list for the popup.
                foreach (KeyValuePair<StatusEffectType, List<ActiveStatusEffect>> keyVal in EffectsManager.StatusEffects)
                {
                    foreach (ActiveStatusEffect activeStatusEffect in keyVal.Value)
                    {
                        statusEffects.Add(activeStatusEffect);
                    }
                }

                APUIControllerComponent.Instance?.ShowMinifigInfoPopup(entry, Growth, statusEffects);
            }
        }

        /// <summary>
        /// Projects the root node plus an offset into UI screen space. Unlike GetHudPosition, it
        /// assumes the world and camera exist.
        /// </summary>
        private Vector2 GetScreenPosition(Vector3 offset = new Vector3())
        {
            Vector2 screenSize = GameApplication.Instance.World.GetUIScreenSize();
            GameObject root = GameObject.GetChildByName("root");
            return World.MainCamera.WorldToScreen(root.WorldPosition + offset, screenSize);
        }


        private Vector2? GetHudPosition()
        {
            Vector2 screenSize = GameApplication.Instance.World.GetUIScreenSize();
            // Without a HudAnchor child, the minifig's own local position is used as the offset
            // from the root.
            GameObject anchor = GameObject.GetChildByName(kHudAnchorName) ?? GameObject;

            GameObject root = GameObject.GetChildByName("root");
            Vector3 position = root.WorldPosition + anchor.LocalPosition;
            // The null-conditional calls give null when there is no world or camera, and
            // PositionUI then leaves the bar where it was.
            return World?.MainCamera?.WorldToScreen(position, screenSize);
        }

        private void PositionUI()
        {
            var point = GetHudPosition();
            if (point.HasValue)
                mStatsBar.SetPosition(point.Value, new Vector2(5, -35));
        }

        public void MoveToOriginalPosition()
        {
            // The target is the transform recorded in Ready; nothing happens when the minifig is
            // already exactly there.
            Vector3 targetPoint = mOriginalWorldTransform.Translation;

            if (targetPoint == WorldPosition)
                return;

            // The rotation is built from the direction pointing from the target back to the
            // current position, with up as the reference.
            Quaternion lookRotation = Quaternion.LookRotation(
                                                (WorldPosition - targetPoint).GetNormalized(),
                                                Vector3.Up);

            GameObject.WorldRotation = lookRotation;


            List<GameTask> tasks = new List<GameTask>();

            // The move uses ReturnAnimation when the controller has it; otherwise it is a plain
            // move with 0.1.
            if (AnimationController.HasAnimation(ReturnAnimation))
            {
                tasks.Add(new MoveToTargetAndAnimateMinifigTask(GameObject, targetPoint, ReturnAnimation));
            }
            else
            {
                tasks.Add(new MoveToTargetTask(GameObject, targetPoint, 0.1f));
            }

            // ResetTransform runs after the move task finishes.
            tasks.Add(new GenericGameTask(() => ResetTransform()));

            GameTaskUtils.RunInSequence(tasks);

            // Set after the sequence starts; ResetTransform clears it.
            bIsInMotion = true;
        }

        public void ResetTransform()
        {
            // Tweens any leftover offset to the exact original transform over 0.1, but only if a
            // TweenTransformAction is attached. The flags, the event and the ReturnAnimation reset
            // happen either way.
            TweenTransformAction component = GetComponent<TweenTransformAction>();
            component?.StartTween(new TweenTransform(GameObject.WorldTransform), new TweenTransform(mOriginalWorldTransform), 0.1f, null, null, null);

            bIsInMotion = false;
            OutOfPosition = false;
            OnMovementComplete?.Invoke(this, this);
            ReturnAnimation = "battle_attack_in";
        }

        /// <summary>
        /// Sets the render layers for main meshes of minifig back to the default layer "0" or the string given as an input.
        /// </summary>
        /// <param name="layer">Layer string.</param>
        public void SetRenderLayer(string layer)
        {
            // Only direct children are changed.
            GameObject.Children.Where(c => kMainMeshNodes.Contains(c.Name)).ForEach(c => c.RenderLayers = layer);
        }
        /// <summary>
        /// An integer layer is passed on as its decimal string, so 1000 becomes "1000".
        /// </summary>
        public void SetRenderLayer(int layer) => SetRenderLayer(layer.ToString());

        private void SetShadowBlobEnabled(bool enabled)
        {
            // Registers or unregisters this object as a shadow caster; nothing happens when there
            // is no ShadowBlobManager.
            ShadowBlobManager shadowBlobMgr = ShadowBlobManager.GetInstance();
            if (shadowBlobMgr != null)
            {
                if (enabled)
                {
                    shadowBlobMgr.AddCaster(GameObject);
                }
                else
                {
                    shadowBlobMgr.RemoveCaster(GameObject);
                }
            }
        }

        public override void OnActivate()
        {
            SetShadowBlobEnabled(true);
        }

        public override void OnDeactivate()
        {
            SetShadowBlobEnabled(false);
        }

        protected override void OnDestroy()
        {
            // On destruction, removes the stats bar from the HUD and stops casting a shadow blob.
            DestroyStats();
            SetShadowBlobEnabled(false);
        }
    }
}
