/*
 * Models one minifig in the action phase: its data, HP, turn charge, tags and attributes, with
 * combat happenings relayed through events. OnInitialize must run first: it creates the effects
 * manager, picks the attributes calculator, sets HP to max and sets up abilities. Ready then
 * raises OnInitialized and hooks the BattleManager handlers. Turn order comes from charge: OnTick
 * adds Speed until MaxTurnCharge is reached, and EndTurn removes a full bar. Ability results
 * arrive through TakeEffects in a fixed order; a death unhooks the BattleManager handlers and a
 * revive hooks them again.
 */
using System;
using System.Linq;
using Ixtarex.Engine;


namespace Game
{
    [Component("Action Phase/MinifigAPController", false)]
    public class MinifigAPController : Ixtarex.Engine.Component
    {
        #region Constants
        /// <summary>
        /// The charge needed to act. OnTick and CanAct compare against it, and AddChargePercentage
        /// scales percentages by it.
        /// </summary>
        public const float MaxTurnCharge = 1000.0f;
        #endregion

        #region Variables

        public MinifigData Data { get; private set; }
        public MinifigGrowth Growth => Data.Growth;
        public string StoreId => Data.StoreId;


        /// <summary>
        /// Raises OnMinifigHPChanged only when the value differs, and before storing it, so
        /// handlers reading HP still see the old value. Writing mHP directly skips the event.
        /// </summary>
        public double HP
        {
            get
            {
                return mHP;
            }
            private set
            {
                if (mHP != value)
                    OnMinifigHPChanged?.Invoke(this, this);
                mHP = value;
            }
        }
        /// <summary>
        /// Divides by the current max HP, which includes effect bonuses; e.g. 250 of 1000 gives
        /// 0.25.
        /// </summary>
        public float HealthPercentage => (float)(HP / Attributes[MinifigAttributeId.MaxHP]);

        /// <summary>
        /// Public with no upper bound, so it can exceed MaxTurnCharge; only AddChargePercentage
        /// clamps it, at 0.
        /// </summary>
        public float CurrentCharge;

        public double WillRevivePercentage { get; protected set; }

        public string[] Tags { get; private set; }

        double mHP;



        public MinifigEffectsManager EffectsManager;


        #endregion
        #region MinifigEvents
        public event EventHandler<MinifigAPController> OnInitialized;
        public event EventHandler<MinifigAPController> OnTakeDamage;
        public event EventHandler<MinifigAPController> OnTakeCritical;
        public event EventHandler<MinifigAPController> OnTurnStart;
        public event EventHandler<MinifigAPController> OnTurnEnd;
        public event EventHandler<MinifigAPController> OnAttack;
        public event EventHandler<MinifigAPController> OnAttackTarget;
        public event EventHandler<MinifigAPController> OnAbilityUsed;
        public event EventHandler<MinifigAPController> OnMinifigKilled;
        public event EventHandler<MinifigAPController> OnMinifigRevived;
        public event EventHandler<MinifigAPController> OnMinifigHPChanged;
        #endregion
        public TeamId TeamType { get; private set; }
        /// <summary>
        /// Any team other than Enemy counts as the player's.
        /// </summary>
        public bool IsPlayerTeam => TeamType != TeamId.Enemy;

        public MinifigAICapability EnemyAIDifficulty { get; set; } = MinifigAICapability.AllAbilities;

        public bool IsDying { get; private set; } = false;
        public bool WillRevive { get; private set; } = false;

        public MinifigAbilitiesComponent AbilitiesComponent;

        public AbilityPassiveComponent CurrentPassive;

        public AbilityComponent LastAbilityUsed = null;

        public MinifigSpawnNode SpawnNodeRef;

        /// <summary>
        /// mBaseAttributes caches the calculator output for the growth, and mAttributes caches that
        /// with effect bonuses applied.
        /// </summary>
        private MinifigAttributes mBaseAttributes = null;
        private MinifigAttributes mAttributes = null;
        private IMinifigAttributesCalculator mAttributesCalculator;
        /// <summary>
        /// Rebuilt on read when the effects manager exists and either nothing is cached or it asks
        /// for a reapply; the base is computed only once per cache clear. Before OnInitialize the
        /// getter returns the stored value, and setting null forces a rebuild on the next read.
        /// </summary>
        public MinifigAttributes Attributes
        {
            get
            {
                if (EffectsManager != null && (mAttributes == null || EffectsManager.ShouldReApplyStats))
                {
                    if (mBaseAttributes == null)
                    {
                        mBaseAttributes = mAttributesCalculator.GetAttributes(Data.Growth);
                    }
                    mAttributes = EffectsManager.ApplyAttributeBonuses(mBaseAttributes);
                }

                return mAttributes;
            }
            set
            {
                mAttributes = value;
            }
        }
        #region Methods

        #region Init
        /// <summary>
        /// Order matters: the effects manager and calculator must exist before the first Attributes
        /// read, and the profile is applied before HP is set. Since mHP starts at 0, the HP
        /// assignment raises OnMinifigHPChanged whenever max HP is non-zero.
        /// </summary>
        public virtual void OnInitialize(MinifigData minifigData, TeamId teamType)
        {
            EffectsManager = new MinifigEffectsManager(this);
            Data = minifigData;
            TeamType = teamType;

            mAttributesCalculator = GameDatabase.Instance.GetMinifigAttributesCalculator(StoreId);
            Tags = Data.GetTags().ToArray();

            if (minifigData.ProfileType != MinifigProfileType.None)
            {
                MinifigProfileManager.Instance.SetProfile(this, minifigData.ProfileType);
            }

            HP = Attributes[MinifigAttributeId.MaxHP];

            SetupAbilities();
            BattleStatisticsManager.Instance.AddMinifig(this);
        }

        /// <summary>
        /// Swaps the minifig's data mid-battle: the MinifigComponent is replaced, the calculator,
        /// tags and abilities are reloaded, cooldowns reset, and the health percentage is kept.
        /// </summary>
        public virtual void OverrideMinifigData(MinifigData data)
        {
            GameObject.RemoveComponent<MinifigComponent>();
            GameObject.AddComponent<MinifigComponent>(data);

            Data = data;
            mAttributesCalculator = GameDatabase.Instance.GetMinifigAttributesCalculator(StoreId);
            Tags = Data.GetTags().ToArray();

            SetupAbilities();
            AbilitiesComponent.Abilities.ForEach(ab => ab.CurrentCooldown = 0);
            // Read before the caches are cleared, so it uses the old max: 50% of 800 becomes 600
            // of a new max of 1200, written to mHP without the change event.
            float hpPercent = HealthPercentage;
            Attributes = null;
            mBaseAttributes = null;
            mHP = Attributes[MinifigAttributeId.MaxHP] * hpPercent;

            //If we're in CAH and it's this minifigs turn, update the UI
            ActionPhaseTurn currentTurn = ActionPhaseManager.Instance.CurrentTurn;
            if (currentTurn != null)
            {
                // Refreshes the HUD only on a player turn with no ability chosen yet, when the
                // acting minifig's StoreId matches the new data.
                if (currentTurn.mIsPlayerTurn && !currentTurn.mAbilitySelected && currentTurn.Attacker.StoreId == data.StoreId)
                {
                    currentTurn.mCombatHudController?.SetActivePlayerFig(currentTurn.mAttacker as MinifigAPControllerFrontEnd);
                }
            }
        }

        /// <summary>
        /// Calling this again subscribes the BattleManager handlers a second time.
        /// </summary>
        public virtual void Ready()
        {
            OnInitialized?.Invoke(this, this);

            BattleManager manager = BattleManager.Instance;

            OnAttack += manager.OnMinifigAttack;
            OnAbilityUsed += manager.OnMinifigAbilityUsed;
            OnTakeDamage += manager.OnMinifigTakeDamage;
            OnMinifigKilled += manager.OnMinifigDeath;
        }

        void SetupAbilities()
        {
            // Stays null when the game object has no such component; Init receives the parent game
            // object.
            AbilitiesComponent = GetComponent<MinifigAbilitiesComponent>();
            AbilitiesComponent?.Init(GameObject.Parent);
        }
        #endregion

        #region Update

        public override void OnStop()
        {
            base.OnStop();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Doesn't reset the charge. Example: with Speed 120 from 0, the ninth tick reaches 1080
        /// and returns true.
        /// </summary>
        public bool OnTick()
        {
            CurrentCharge += (float)Attributes[MinifigAttributeId.Speed];
            if (CurrentCharge >= MaxTurnCharge)
                return true;
            return false;
        }
        #endregion
        #region Actions

        /// <summary>
        /// A miss or dodge stops at once. Otherwise healing, revive, status effects and then damage
        /// follow, and both damage kinds use report.Damage.
        /// </summary>
        public virtual void TakeEffects(AbilityEffectReport report)
        {
            //Miss or dodge, avoid everything else (Buffs/Debuffs included)
            if (report.HitState == HitStateType.Miss || report.HitState == HitStateType.Dodged)
            {
                Avoid(report.HitState);
                return;
            }

            //Resist Debuffs if modifier list contains any and Victim isn't debuff immune
            if (report.ResistedEffect)
            {
                // Resist and Avoid do nothing here; only overriding classes react.
                Resist();
            }

            if (report.Modifiers.Contains(AbilityEffectModifier.Heal) || report.Modifiers.Contains(AbilityEffectModifier.HealLiteral))
            {
                TakeHealing(report.Heal);
                BattleStatisticsManager.Instance.RegisterHealing(report.Assailant, this, report.Heal);
            }


            if (report.Modifiers.Contains(AbilityEffectModifier.Revive))
            {
                Revive(report.ReviveLifePercent);
            }


            // Applied after healing and revive and before any damage.
            ApplyEffect(report);


            if (report.Modifiers.Contains(AbilityEffectModifier.Damage))
            {
                TakeDamage(report.Damage, report.HitState == HitStateType.Critical, AbilityEffectModifier.Damage);
                BattleStatisticsManager.Instance.RegisterDamage(report.Assailant, this, report.Damage);
                // A hit that leaves HP at 0 or below ends processing, so DamageSelf in the same
                // report is neither applied nor recorded.
                if (HP <= 0)
                    return;
            }
            if (report.Modifiers.Contains(AbilityEffectModifier.DamageSelf))
            {
                TakeDamage(report.Damage, false, AbilityEffectModifier.DamageSelf);
                BattleStatisticsManager.Instance.RegisterDamage(report.Assailant, this, report.Damage);
            }
        }

        protected virtual void ApplyEffect(AbilityEffectReport report)
        {
            EffectsManager.ApplyEffectReport(report);
        }

        /// <summary>
        /// Clamps only from above; zero or negative values are kept and don't trigger Kill. Each
        /// changing assignment raises the HP event, so a clamp raises it twice.
        /// </summary>
        public virtual void SetHP(double value)
        {
            HP = value;
            if (HP > Attributes[MinifigAttributeId.MaxHP])
                HP = Attributes[MinifigAttributeId.MaxHP];
        }

        public virtual void TakeHealing(double healing)
        {
            // Example: HP 900, max 1000 and 250 healing give 1150, then 1000, raising the change
            // event twice.
            HP += healing;
            if (HP > Attributes[MinifigAttributeId.MaxHP])
                HP = Attributes[MinifigAttributeId.MaxHP];
        }

        /// <summary>
        /// Damages the minifig
        /// </summary>
        /// <param name="damage">The damage the minifig will take</param>
        /// <param name="isCriticalHit">Whether the hit was a critical or not</param>
        /// <returns>Returns boolean to determine if the minifig IsDead after taking the damage</returns>
        public virtual bool TakeDamage(double damage, bool isCriticalHit = false, AbilityEffectModifier damageType = AbilityEffectModifier.Damage)
        {
            if (HP <= 0)//ignore damage if already dead or decided to die
                return true;
            
            HP -= damage;
            //Calling this here so, that the damage numbers/hit feedback can come up before anything else happens
            if (damageType != AbilityEffectModifier.DamageSelf)
                OnTakeDamage?.Invoke(this, EffectsManager.LastAggressor);

            if (isCriticalHit)
            {
                OnTakeCritical?.Invoke(this, EffectsManager.LastAggressor);
            }

            if (HP <= 0)
            {
                // Deathproof leaves the minifig at 1 HP and removes the status effect that
                // provided it, so each such effect saves it once and the call returns false.
                if (EffectsManager.HasActiveEffect(AbilityEffectModifier.Deathproof))
                {
                    HP = 1;
                    EffectsManager.RemoveStatusEffectWithActiveEffect(AbilityEffectModifier.Deathproof);
                }
                else
                {
                    Kill();
                    return true;
                }
            }

            return false;
        }

        protected virtual void Resist()
        {
        }

        protected virtual void Avoid(HitStateType hitState)
        {
        }

        /// <summary>
        /// Unhooks the attack, ability and damage handlers, resets the spawn node and ends the turn
        /// if the dying minifig is attacking and the turn can complete. OnMinifigKilled is raised
        /// before the death handler is removed, so BattleManager still receives this death.
        /// </summary>
        protected virtual void Kill()
        {
            if (!IsDying)
                ToggleIsDying();

            BattleManager manager = BattleManager.Instance;
            OnAttack -= manager.OnMinifigAttack;
            OnAbilityUsed -= manager.OnMinifigAbilityUsed;
            OnTakeDamage -= manager.OnMinifigTakeDamage;

            SpawnNodeRef.ResetNode();

            ActionPhaseManager cahManager = ActionPhaseManager.Instance;
            if (cahManager != null && cahManager.CurrentTurn != null && cahManager.CurrentTurn.Attacker == this && cahManager.CurrentTurn.CanCompleteTurn())
            {
                cahManager.TurnManager.EndCurrentTurn();
            }

            OnMinifigKilled?.Invoke(this, this);
            OnMinifigKilled -= manager.OnMinifigDeath;
        }

        public void ToggleIsDying() => IsDying = !IsDying;

        protected virtual void Revive(double lifePerecent)
        {
            EffectsManager.ResetEffectsOnRevive();

            // The percent is clamped to 0–100: 50 with max 2000 gives 1000, and 150 gives 2000.
            // IsDying is not changed here.
            HP = Attributes[MinifigAttributeId.MaxHP] * MathUtils.Clamp(lifePerecent / 100d, 0, 1);

            BattleManager manager = BattleManager.Instance;
            // Re-adds the handlers Kill removed.
            OnAttack += manager.OnMinifigAttack;
            OnAbilityUsed += manager.OnMinifigAbilityUsed;
            OnTakeDamage += manager.OnMinifigTakeDamage;
            OnMinifigKilled += manager.OnMinifigDeath;

            OnMinifigRevived?.Invoke(this, this);
        }

        public void ToggleShouldRevive() => WillRevive = !WillRevive;

        public virtual void StartTurn()
        {
            BattleStatisticsManager.Instance.RegisterTurn(this);
            EffectsManager.StartTurn();

            //Update the minifigs abilities cooldown
            AbilitiesComponent.Abilities.ForEach(a => a.ReduceCooldown(1));

            //Check if stunned
            if (EffectsManager.HasActiveEffect(AbilityEffectModifier.Stun))
            {
                EffectsManager?.ProtectedNewEffects.Clear();
                // A stun ends the turn at once, through the TurnManager in a live battle or
                // through CompleteTurn when a combat simulation exists, and OnTurnStart is not
                // raised.
                if (CombatSimulationManager.Instance == null)
                {
                    ActionPhaseManager.Instance.TurnManager.EndCurrentTurn();
                }
                else
                {
                    CombatSimulationManager.Instance.CurrentBattle.CompleteTurn();
                }
            }
            else
            {
                OnTurnStart?.Invoke(this, this);
                EffectsManager?.ProtectedNewEffects.Clear();
            }
        }

        public virtual void EndTurn()
        {
            // Removes 1000 charge, clamped at 0, so overflow carries over: 1080 leaves 80.
            AddChargePercentage(-100);
            EffectsManager.EndTurn();
            OnTurnEnd?.Invoke(this, this);
        }

        public void BroadcastAttack(MinifigAPController target)
        {
            // OnAttack passes the minifig itself, while OnAttackTarget passes the target.
            OnAttack?.Invoke(this, this);
            OnAttackTarget?.Invoke(this, target);
        }

        public void BroadcastAbility(AbilityComponent ability)
        {
            // Stored before the event, so handlers can read LastAbilityUsed.
            LastAbilityUsed = ability;
            OnAbilityUsed?.Invoke(this, this);
        }

        public virtual void AddChargePercentage(double percent)
        {
            // Example: 25 adds 250; -100 from 600 gives -400, clamped to 0.
            double change = MaxTurnCharge * (percent / 100f);
            CurrentCharge += (float)change;

            if (CurrentCharge < 0)
            {
                CurrentCharge = 0;
            }
        }

        public bool CanAct()
        {
            // The same threshold as OnTick, but without adding charge.
            return CurrentCharge >= MaxTurnCharge;
        }
        #endregion
        #endregion
    }
}
