/*
 * Drives one minifig's turn in the action phase. OnRun starts the attacker, StartAbilityPhase
 * hands control to the HUD or the AI, and UseAbility resolves the chosen ability, sometimes after
 * waiting for an ally tap. CalculateAbility runs the ability script, redirects the hit to a
 * bodyguard, records damage and healing, and starts the animation. Assist, counter and bonus
 * reactions are queued through an allowance check. When the main animation completes,
 * TryCompleteTurn groups them into waves and runs the waves one after another before completing
 * the turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Components.UI;
using Common;

namespace Game
{
	public class ActionPhaseTurn : ActionPhaseTurnBase
	{
		public event EventHandler AbilityUsed;

		//Properties.
		private ActionPhaseTurn.AllySelectionData AllySelectData;
		public MinifigAPController SelectedAlly;
		public APCombatHudController mCombatHudController;

		protected TargetingManager mTargetingManager;

		//Values.
		public bool mIsPlayerTurn;
		private bool mAutomateTurn;
		public bool mAbilitySelected;
		public bool HasTriggeredTutorial = false;

		public BodyguardComponent mBodyguardController = new BodyguardComponent();

		public AbilityEffectModifier SubTurnType = AbilityEffectModifier.None;
		/// <summary>
		/// Tracks follow-up actions for each acting minifig, created on that minifig's first
		/// sub-turn. It lives as long as this turn object.
		/// </summary>
		private Dictionary<MinifigAPController, SubTurnMinifigAllowance> MinifigSubTurnAllowance = new Dictionary<MinifigAPController, SubTurnMinifigAllowance>();
		/// <summary>
		/// Waves not yet run, taken from the front by SpawnNextSubTurnWave.
		/// </summary>
		private List<SubTurnWave> SubTurnWaves = new List<SubTurnWave>();
		/// <summary>
		/// Accepted sub-turns not yet grouped into waves.
		/// </summary>
		private List<ActionPhaseSubTurn> mSubTurns = new List<ActionPhaseSubTurn>();
		private List<ActionPhaseSubTurn> mSwarmSubTurns = new List<ActionPhaseSubTurn>();
		private SubTurnWave CurrentWave;
		private int ActiveSubTurnCount = 0;

		//Constructors.
		public ActionPhaseTurn(MinifigAPController attacker, MinifigAPController manualEnemyTarget, TargetingManager targetingManager, BattleTeam attackerTeam, BattleTeam defenderTeam, bool isPlayerTurn, bool automateTurn, int round, ActionPhaseAbilityAnimator actionPhaseAttackSequencer, APCombatHudController combatHudController)
		{
			mAttacker = attacker;
			ManualEnemyTarget = manualEnemyTarget;
			mTargetingManager = targetingManager;
			mAttackerTeam = attackerTeam;
			mDefenderTeam = defenderTeam;
			mActionPhaseAttackSequencer = actionPhaseAttackSequencer;
			mCombatHudController = combatHudController;

			mIsPlayerTurn = isPlayerTurn;
			mAutomateTurn = automateTurn;

			mRound = round;

			//Subscribe to events
			mActionPhaseAttackSequencer.AttackComplete += new EventHandler<MinifigAPController>(this.OnAttackComplete);
		}

		//Functions.
		private void OnAttackComplete(object sender, MinifigAPController user)
		{
			// This handler unsubscribes first, so only the main attack's completion arrives here.
			// Later waves re-enter TryCompleteTurn through the callback passed to each wave.
			mActionPhaseAttackSequencer.AttackComplete -= new EventHandler<MinifigAPController>(this.OnAttackComplete);
			TryCompleteTurn();
		}

		/// <summary>
		/// True only when no wave is running, none is queued and no accepted sub-turn is waiting to
		/// be grouped.
		/// </summary>
		public bool CanCompleteTurn() => CurrentWave == null && SubTurnWaves.Count == 0 && mSubTurns.Count == 0;

		private void TryCompleteTurn()
		{
			mCombatHudController.SetUltimateAnimationUI(false);
			ActionPhaseManager apm = ActionPhaseManager.Instance;
			if (apm.CurrentTurn == null)
				return;

			// This runs after the main animation or after a wave ends, so the finished wave is
			// dropped here.
			CurrentWave = null;

			// Queued waves run first. Sub-turns accepted while waves ran are grouped into new
			// waves once the queue is empty, and only then does the turn complete.
			if (SubTurnWaves.Count > 0)
			{
				SpawnNextSubTurnWave();
			}
			else if (HasPendingSubTurns())
			{
				CreateSubTurnWaves();
				// Follow-up motion runs at 1.5 times speed; the else branch restores 1.0 before
				// completing the turn.
				apm.SubturnMotionMultiplier = 1.5f;
				SpawnNextSubTurnWave();
			}
			else
			{
				if (apm.SubturnMotionMultiplier != 1.0f)
					apm.SubturnMotionMultiplier = 1.0f;
				CompleteTurn();
			}
		}

		protected override void OnRun()
		{
			// The counter is reset so the check below starts the ability phase at most once from
			// OnRun.
			mAbilityPhaseCount = 0;

			mAttacker.StartTurn();
			if (mAttacker == null)
			{
				mActionPhaseAttackSequencer.AttackComplete -= OnAttackComplete;
				return;
			}
			else
			{
				// An attacker with an active passive waits for OnTurnStartPassiveComplete instead.
				if (mAttacker.CurrentPassive == null && mAbilityPhaseCount == 0)
				{
					StartAbilityPhase();
				}
			}
		}
		public void OnTurnStartPassiveComplete(MinifigAPController user)
		{
			// Passive completions from other minifigs are ignored.
			if (user == mAttacker)
			{
				StartAbilityPhase();
			}
		}

		private void StartAbilityPhase()
		{
			mAbilityPhaseCount++;
			bool handleAI = false;
			// A manual player turn shows the attacker's abilities on the HUD and waits for input.
			// Automated player turns and enemy turns go to the AI after BeginTurn.
			if (mIsPlayerTurn)
			{
				if (!mAutomateTurn)
				{
					mCombatHudController?.SetActivePlayerFig(mAttacker as MinifigAPControllerFrontEnd);
					ActionPhaseManager.Instance.RefreshTargetOnEnemy();
				}
				else
				{
					handleAI = true;
				}
			}
			else
			{
				handleAI = true;
				mCombatHudController?.AnimateOutAbilities();
			}

			BeginTurn();

			if (handleAI)
			{
				HandleAIAttack();
			}
		}

		public void SetAutomate(bool automate)
		{
			mAutomateTurn = automate;

			// Turning automation on before an ability is chosen lets the AI act now. Otherwise,
			// whatever the new value, a pending ally pick is resolved with a random teammate.
			if (mAutomateTurn && mIsPlayerTurn && !mAbilitySelected)
			{
				HandleAIAttack();
			}
			else if (AllySelectData.IsActive())
			{
				OnSelectAlly(null, ActionPhaseManager.Instance.GetTeammates(AllySelectData.User.TeamType).RandomElement());
			}
		}

		private void HandleAIAttack()
		{
			MinifigAIComponent attackerAI = mAttacker.GetComponent<MinifigAIComponent>();
			// Without an AI component, the turn takes no action here.
			if (attackerAI == null)
				return;

			// Only defenders classed as available targets are offered to the AI.
			MinifigAPController[] defenderTeamEligible = mTargetingManager.FindEligibleTargets(DefenderControllers.ToList(), TargetingManager.TargetingType.AvailableTarget).ToArray();

			AIAttackInput attackInput = new AIAttackInput
			{
				AttackerTeam = AttackerControllers.ToArray(),
				DefenderTeam = defenderTeamEligible,
				Difficulty = GetAIDifficulty(mAttacker.EnemyAIDifficulty)
			};

			AIAttackDecision attackDecision = attackerAI.MakeAttackDecision(attackInput);

			ActionPhaseManager apm = ActionPhaseManager.Instance;
			// On an automated player turn, the AI picks only the ability; the target stays the
			// manually chosen enemy.
			apm.CurrentTarget = mIsPlayerTurn ? apm.ManualEnemyTarget : attackDecision.Target as MinifigAPControllerFrontEnd;
			UseAbility(mAttacker, attackDecision.Ability, apm.CurrentTarget);
		}

		public void UseAbility(MinifigAPController user, AbilityComponent ability, MinifigAPController mainTarget)
		{
			// This is set first so SetAutomate does not start the AI again once an ability is
			// under way.
			mAbilitySelected = true;

			// Ally-targeting abilities wait for a tap only on manual player turns. In every other
			// case a random teammate becomes the selected ally.
			if (ability.Tags.Contains(AbilityTags.AllyTargeting) && mIsPlayerTurn && !mAutomateTurn)
			{
				WaitForAllyTarget(user, ability, mainTarget);
			}
			else
			{
				if (user.EffectsManager.HasActiveEffect(AbilityEffectModifier.Confuse))
				{
					// A confused user hits a random defender instead of the chosen target.
					mainTarget = DefenderControllers.RandomElement();
				}

				if (ability.Tags.Contains(AbilityTags.AllyTargeting))
				{
					BattleManager.Instance.SelectedAlly = ActionPhaseManager.Instance.GetTeammates(user.TeamType).RandomElement();
				}
				CalculateAbility(user, ability, mainTarget);
			}

			// The ultimate UI and AbilityUsed fire even while an ally pick is still pending.
			// TryCompleteTurn turns the UI off again.
			if (ability.IsUltimate)
			{
				mCombatHudController.SetUltimateAnimationUI(true);
			}

			AbilityUsed?.Invoke(this, EventArgs.Empty);
		}

		private void WaitForAllyTarget(MinifigAPController user, AbilityComponent ability, MinifigAPController mainTarget)
		{
			ActionPhaseManager.Instance.GetTeammates(user.TeamType).ForEach(m => (m as MinifigAPControllerFrontEnd).mStatsBar.ArrowVisible = true);
			AllySelectData = new AllySelectionData()
			{
				User = user,
				Ability = ability,
				MainTarget = mainTarget,
			};
			// The tap handler stays attached until a tap on the user's own team arrives.
			ActionPhaseManager.Instance.OnMinifigTapped += OnSelectAlly;
		}

		private void OnSelectAlly(object sender, MinifigAPController minifig)
		{
			// Taps on the other team are ignored and the subscription is kept. SetAutomate also
			// calls this with a random teammate to end the wait.
			if (minifig.IsPlayerTeam == AllySelectData.User.IsPlayerTeam)
			{
				ActionPhaseManager.Instance.GetTeammates(AllySelectData.User.TeamType).ForEach(m => (m as MinifigAPControllerFrontEnd).mStatsBar.ArrowVisible = false);
				ActionPhaseManager.Instance.OnMinifigTapped -= OnSelectAlly;
				BattleManager.Instance.SelectedAlly = minifig;
				CalculateAbility(AllySelectData.User, AllySelectData.Ability, AllySelectData.MainTarget);
				AllySelectData.Clear();
			}
		}

		private void CalculateAbility(MinifigAPController user, AbilityComponent ability, MinifigAPController mainTarget)
		{
			ActionPhaseManager apm = ActionPhaseManager.Instance;

			// With enemy control on, a target on the user's own team is replaced by the first
			// defender.
			if (apm.EnemyControlEnabled && user.TeamType == mainTarget.TeamType)
			{
				mainTarget = DefenderControllers[0];
			}

			AbilityScriptResult result = ability.AbilityScript.UseAbility(user, mainTarget, AttackerControllers.ToList(), DefenderControllers.ToList(), AbilityTrigger.OnAbilityUsed);

			mAbilityReport = result.CalculateReport();
			apm.Context.LastTurnReport = mAbilityReport;
			apm.Context.LastAbilityUser = user;

			mAttacker.BroadcastAbility(ability);

			// Where binds to the first report's Effects here. After a bodyguard re-run below, the
			// damage total and the attack broadcast still read the first report, while the healing
			// total reads the new one.
			IEnumerable<KeyValuePair<MinifigAPController, AbilityEffectReport>> attackers = mAbilityReport.Effects.Where(e => e.Value.Damage > 0);
			if (attackers.Count() > 0)
			{
				// Candidates are the main target's teammates other than itself, compared by
				// StoreId. Only those with an active Bodyguard effect are passed on.
				mBodyguardController.team = apm.GetTeammates(mainTarget.TeamType).Where(x => x.StoreId != mainTarget.StoreId).ToList();
				mBodyguardController.bodyguardMems = mBodyguardController.team.Where(x => x.EffectsManager.HasActiveEffect(AbilityEffectModifier.Bodyguard)).ToList();
				mBodyguardController.HandleBodyguard(apm.CurrentTurn, ability);

				if (mBodyguardController.mBodyguard)
				{
					// When a bodyguard steps in, the ability runs again against it and the new
					// report replaces the stored one.
					mainTarget = mBodyguardController.mfBodyguard;
					result = ability.AbilityScript.UseAbility(user, mainTarget, AttackerControllers.ToList(), DefenderControllers.ToList(), AbilityTrigger.OnAbilityUsed);
					mAbilityReport = result.CalculateReport();
					mBodyguardController.bodyguardReport = mAbilityReport;
				}

				long totalDamageDealt = 0;
				// For example, two damaged entries of 40 and 25 add 65 to the acting side's damage
				// tally.
				attackers.ForEach(e => totalDamageDealt += e.Value.Damage);
				ActionPhaseDataManager.Instance?.AddDamageDealtValue(mIsPlayerTurn ? TeamId.Player : TeamId.Enemy, Attacker, totalDamageDealt);

				// The attack is broadcast and the context updated only when at least one damaged
				// minifig is outside the attacker's team.
				if (attackers.Where(d => !mAttackerTeam.Contains(d.Key)).Count() > 0)
				{
					apm.Context.LastAttacker = user;
					apm.Context.LastDefender = mainTarget;

					mAttacker.BroadcastAttack(mainTarget);
					if (user.TeamType == TeamId.Player)
						apm.Context.LastAttackerPlayer = user;
					else
						apm.Context.LastAttackerEnemy = user;
				}
			}

			IEnumerable<AbilityEffectReport> healers = mAbilityReport.Effects.Values.Where(e => e.Heal > 0);
			long totalHealingDone = 0;
			healers.ForEach(e => totalHealingDone += e.Heal);
			ActionPhaseDataManager.Instance?.AddHealingDoneValue(mIsPlayerTurn ? TeamId.Player : TeamId.Enemy, Attacker, totalHealingDone);

			mActionPhaseAttackSequencer.PlayAnimationSequence(ability, mAbilityReport);
			// The cooldown starts at its maximum unless the sandbox disables cooldowns.
			ability.CurrentCooldown = SandboxBootstrapper.CooldownsDisabled ? 0 : ability.MaxCooldown;

			if (SandboxBootstrapper.DamageDisabled)
			{
				// The damage tally above was recorded before this zeroing.
				mAbilityReport.Effects.ForEach(pair => { pair.Value.Damage = 0; });
			}

			if (ability.IsUltimate)
				PlayerProfile.Instance.ProfileStatistics.IncrementAwesomeAbilitiesUsed();
		}

		public void HandleAssist(MinifigAPController user, float damagePercent = 1.0f, MinifigAPController target = null)
		{
			// No assist follows a dodged or missed main target.
			if (mAbilityReport.GetTargetReport().HitState == HitStateType.Dodged || mAbilityReport.GetTargetReport().HitState == HitStateType.Miss)
				return;

			target ??= mAbilityReport.MainTarget;
			// The helper assists with its first ability. The statistic counts only assists that
			// the allowance accepts.
			if (TryAddSubturn(new AssistSubTurn(
				user: user,
				target: target,
				allies: new List<MinifigAPController>(mAttackerTeam.AllMinifigs),
				enemies: new List<MinifigAPController>(mDefenderTeam.AllMinifigs),
				ability: user.AbilitiesComponent.Abilities[0],
				actionPhaseAttackSequencer: mActionPhaseAttackSequencer)
			{ DamagePercent = damagePercent }))
				BattleStatisticsManager.Instance.RegisterAssist(user);
		}

		public void HandleCounter(MinifigAPController user, float damagePercent = 1.0f, MinifigAPController target = null)
		{
			// Only living members of the opposing team can counter. The default target is the
			// user's last aggressor.
			if (user.TeamType != mAttacker.TeamType && user.HP > 0)
			{
				target ??= user.EffectsManager.LastAggressor;

				if (target != null)
				{
					// A stealthed target is replaced by a random taunting active member of the
					// attacking team. If there is no taunter, there is no counter.
					if (target.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stealth))
					{
						IEnumerable<MinifigAPController> taunters = mAttackerTeam.ActiveMinifigs.Where(fig => fig.EffectsManager.HasActiveEffect(AbilityEffectModifier.Taunt));

						if (taunters.Count() > 0)
						{
							target = taunters.RandomElement();
						}
						else
						{
							return;
						}
					}

					// Allies and enemies are swapped relative to assists because the counter comes
					// from the defending side.
					if (TryAddSubturn(new CounterSubTurn(
					user: user,
					target: target,
					allies: new List<MinifigAPController>(mDefenderTeam.AllMinifigs),
					enemies: new List<MinifigAPController>(mAttackerTeam.AllMinifigs),
					ability: user.AbilitiesComponent.Abilities[0],
					actionPhaseAttackSequencer: mActionPhaseAttackSequencer)
					{ DamagePercent = damagePercent }))
						BattleStatisticsManager.Instance.RegisterCounter(user);
				}
			}
		}

		public void HandleBonusAttack(MinifigAPController user, float damagePercent = 1.0f)
		{
			// Bonus attacks hit the main target with no hit-state check and record no statistic.
			TryAddSubturn(new BonusAttackSubTurn(
				user: user,
				target: mAbilityReport.MainTarget,
				allies: new List<MinifigAPController>(mAttackerTeam.AllMinifigs),
				enemies: new List<MinifigAPController>(mDefenderTeam.AllMinifigs),
				ability: user.AbilitiesComponent.Abilities[0],
				actionPhaseAttackSequencer: mActionPhaseAttackSequencer)
			{ DamagePercent = damagePercent });
		}

		private bool TryAddSubturn(ActionPhaseSubTurn subTurn)
		{
			// A rejected sub-turn is dropped, not retried.
			if (!CheckSubTurnAllowance(subTurn))
				return false;

			AbilityEffectModifier currentTurnType = ActionPhaseManager.Instance.CurrentTurn.SubTurnType;

			mSubTurns.Add(subTurn);
			return true;
		}

		private bool CheckSubTurnAllowance(ActionPhaseSubTurn subTurn)
		{
			if (!MinifigSubTurnAllowance.ContainsKey(subTurn.Attacker))
			{
				// The allowance is keyed by acting minifig and takes that first sub-turn's enemy
				// list.
				MinifigSubTurnAllowance.Add(subTurn.Attacker, new SubTurnMinifigAllowance(subTurn.Attacker, subTurn.Enemies.ToList()));
			}

			SubTurnMinifigAllowance MinifigSubTurn = MinifigSubTurnAllowance[subTurn.Attacker];

			// Dispatches on the declared kind; any other kind is refused.
			if (subTurn.SubTurnType == AbilityEffectModifier.Counter)
			{
				return MinifigSubTurn.CheckCounterValue(subTurn as CounterSubTurn);
			}
			else if (subTurn.SubTurnType == AbilityEffectModifier.Assist)
			{
				return MinifigSubTurn.CheckAssistValue(subTurn as AssistSubTurn);
			}
			else if (subTurn.SubTurnType == AbilityEffectModifier.BonusAttack)
			{
				return MinifigSubTurn.CheckBonusValue(subTurn as BonusAttackSubTurn);
			}
			else return false;
		}

		public void OnAbilityActivated(AbilityReport report)
		{
			// Each effect is applied to its minifig before the report replaces the stored one.
			foreach (KeyValuePair<MinifigAPController, AbilityEffectReport> effectPair in report.Effects)
			{
				MinifigAPController minifig = effectPair.Key;
				minifig.TakeEffects(effectPair.Value);
			}

			mAbilityReport = report;
		}

		public bool HasPendingSubTurns() => mSubTurns.Count > 0;

		public void EndCurrentTurn()
		{
			// Out-of-position figures move back before the attacker ends its turn and is cleared.
			ReturnTeamToOriginalPosition(AttackerControllers);
			ReturnTeamToOriginalPosition(DefenderControllers);

			mAttacker.EndTurn();
			mAttacker = null;
			ActionPhaseManager.CheatGuaranteeStatusEffects = false;
		}

		public void ReturnTeamToOriginalPosition(IReadOnlyList<MinifigAPController> team)
		{
			foreach (MinifigAPControllerFrontEnd controller in team)
			{
				if (controller.OutOfPosition)
					controller.MoveToOriginalPosition();
			}
		}

		/// <summary>
		/// Only detaches the animator handler; queued sub-turns and waves are left as they are.
		/// </summary>
		public void ForceEndTurn()
		{
			//Unsubscribe from events
			mActionPhaseAttackSequencer.AttackComplete -= new EventHandler<MinifigAPController>(this.OnAttackComplete);
		}

		/// <summary>
		/// Groups are placed in the order bonus, assist, counter. Each sub-turn joins the first
		/// existing wave that accepts it or starts a new wave. For example, a counter placed after
		/// a bonus attack joins the bonus attack's wave if that wave accepts it.
		/// </summary>
		public void CreateSubTurnWaves()
		{
			List<ActionPhaseSubTurn> bonusSubTurns = mSubTurns.Where(t => t is BonusAttackSubTurn).ToList();
			List<ActionPhaseSubTurn> assistSubTurns = mSubTurns.Where(t => t is AssistSubTurn).ToList();
			List<ActionPhaseSubTurn> counterSubTurns = mSubTurns.Where(t => t is CounterSubTurn).ToList();

			if (bonusSubTurns != null && bonusSubTurns.Any())
			{
				TryAddSubturnWave(bonusSubTurns);
			}

			if (assistSubTurns != null && assistSubTurns.Any())
			{
				TryAddSubturnWave(assistSubTurns);
			}

			if (counterSubTurns != null && counterSubTurns.Any())
			{
				TryAddSubturnWave(counterSubTurns);
			}
		}

		private void TryAddSubturnWave(List<ActionPhaseSubTurn> subTurns)
		{
			foreach (ActionPhaseSubTurn subTurn in subTurns)
			{
				bool added = false;
				foreach (SubTurnWave wave in SubTurnWaves)
				{
					if (wave.TryAddSubTurn(subTurn))
					{
						added = true;
						break;
					}
				}
				if (!added)
					SubTurnWaves.Add(new SubTurnWave(subTurn));
			}
			// Grouped sub-turns are removed from the pending list once all of them are placed.
			mSubTurns.RemoveAll(t => subTurns.Contains(t));
		}

		public void SpawnNextSubTurnWave()
		{
			// Needs a non-empty queue. Waves run first-in first-out, and each calls
			// TryCompleteTurn when it is done.
			CurrentWave = SubTurnWaves[0];
			SubTurnWaves.Remove(CurrentWave);
			ActiveSubTurnCount = CurrentWave.SubTurnCount;
			CurrentWave.Run(TryCompleteTurn);
		}

		public double GetTargetsFutureHealth()
		{
			return 1.0f;
		}

		/// <summary>
		/// True once ActiveSubTurnCount, set from the running wave's size, is zero.
		/// </summary>
		public bool TryCompleteSubTurnWave() => ActiveSubTurnCount == 0;

		private struct AllySelectionData
		{
			public MinifigAPController User;
			public AbilityComponent Ability;
			public MinifigAPController MainTarget;

			/// <summary>
			/// Clearing only nulls Ability, which is the only field IsActive checks.
			/// </summary>
			public void Clear() => Ability = null;

			public bool IsActive() => Ability != null;
		}
	}
}
