/*
 * Runs one simulated combat turn for a single attacker. BeginTurn starts the attacker's turn, asks
 * its AI component for an ability and a target, uses that root ability, plays the queued sub-turns
 * and then tells the parent simulation the turn is complete. Abilities used directly apply their
 * effects at once. Bonus attacks, assists and counters are only computed into reports by the
 * Handle methods, and FlushSubTurns applies them later. The Handle methods read mRootAbility, so
 * the root ability must be used first.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game {
	public class SimulationTurn {
		public MinifigAPController Attacker { get; private set; } = null;
		private BattleTeam AttackingTeam = null;
		private BattleTeam DefendingTeam = null;
		public bool AbilityChosen => mRootAbility != null;

		private TargetingManager mTargetingManager;
		/// <summary>
		/// Report of the attacker's main ability this turn; it is set only when UseAbility runs
		/// with rootAbility true.
		/// </summary>
		private AbilityReport mRootAbility;

		private Simulation mParentBattle = null;

		/// <summary>
		/// Queued sub-turn reports, at most one per user in each list, applied by FlushSubTurns.
		/// </summary>
		System.Collections.Generic.List<AbilityReport> Bonus = new System.Collections.Generic.List<AbilityReport>();
		System.Collections.Generic.List<AbilityReport> Assists = new System.Collections.Generic.List<AbilityReport>();
		System.Collections.Generic.List<AbilityReport> Counters = new System.Collections.Generic.List<AbilityReport>();
				
		public SimulationTurn( MinifigAPController attacker, BattleTeam attackers, BattleTeam defenders, TargetingManager targetingManager, Simulation battle ) {
			Attacker = attacker;
			AttackingTeam = attackers;
			DefendingTeam = defenders;
			mTargetingManager = targetingManager;
			mParentBattle = battle;
		}

		/// <summary>
		/// A null attacker, as left by CompleteTurn, makes this call do nothing.
		/// </summary>
		public void BeginTurn() {
			if (Attacker == null) {
				return;
			}

			Attacker.StartTurn();

			BeginAttackSequence();
		}

		private void BeginAttackSequence() {
			MinifigAIComponent aiController = Attacker.GetComponent<MinifigAIComponent>();
			if (aiController == null) {
				Common.LogUtils.Error( $"Minifig '{Attacker.GameObject.Name}' does not have an AI component!" );
				return;
			}

			// The AI is offered only defenders that the targeting manager reports as available
			// targets, and difficulty is fixed at High.
			MinifigAPController[] defenderOptions = mTargetingManager.FindEligibleTargets( DefendingTeam.ActiveMinifigs.ToList(), TargetingManager.TargetingType.AvailableTarget ).ToArray();
			AIAttackInput input = new AIAttackInput() { AttackerTeam = AttackingTeam.ActiveMinifigs.ToArray(), DefenderTeam = defenderOptions, Difficulty = AIDifficulty.High };
			AIAttackDecision attack = aiController.MakeAttackDecision( input );

			// The sub-turn lists are flushed only after the root ability has been resolved.
			UseAbility( Attacker, attack.Ability, attack.Target );
			
			FlushSubTurns();

			mParentBattle.CompleteTurn();
		}

		/// <summary>
		/// After Attacker is cleared, ProcPassive and the Handle methods dereference it, so they
		/// must run before this.
		/// </summary>
		public void CompleteTurn() {
			Attacker.EndTurn();
			Attacker = null;
		}

		/// <summary>
		/// Applies queued reports in a fixed order: bonus attacks, then assists, then counters;
		/// each one is skipped if its main target is already at 0 HP.
		/// </summary>
		private void FlushSubTurns() {
			foreach (var item in Bonus) {
				if (item.MainTarget.HP > 0) {
					BattleManager.Instance.OnMinifigBonusAttack( item.User, item.MainTarget );
					item.Effects.ForEach( e => e.Key.TakeEffects( e.Value ) );
					CombatSimulationManager.Instance.AddLogMessage( $"{item.User.StoreId} has begun a bonus attack." );
				}
			}

			foreach (var item in Assists) {
				if (item.MainTarget.HP > 0) {
					BattleManager.Instance.OnMinifigAssist( item.User, item.MainTarget );
					BattleStatisticsManager.Instance.RegisterAssist( item.User );
					item.Effects.ForEach( e => e.Key.TakeEffects( e.Value ) );
					CombatSimulationManager.Instance.AddLogMessage( $"{item.User.StoreId} has begun an assist." );
				}
			}

			foreach (var item in Counters) {
				// Counters also need a living user and a non-null target, because HandleCounter
				// can aim at null.
				if (item.User.HP > 0 && item.MainTarget != null && item.MainTarget.HP > 0) {
					BattleManager.Instance.OnMinifigCounter( item.User, item.MainTarget );
					BattleStatisticsManager.Instance.RegisterCounter( item.User );
					item.Effects.ForEach( e => e.Key.TakeEffects( e.Value ) );
					CombatSimulationManager.Instance.AddLogMessage( $"{item.User.StoreId} has begun a counter attack." );
				}
			}
		}

		private void UseAbility( MinifigAPController user, AbilityComponent ability, MinifigAPController target ) {
			// A confused attacker's chosen target is replaced with a random active defender.
			if (Attacker.EffectsManager.HasActiveEffect( AbilityEffectModifier.Confuse )) {
				target = DefendingTeam.ActiveMinifigs.RandomElement();
			}

			// A random active ally is set on the battle manager instead of being passed as the
			// target.
			if (ability.Tags.Contains( AbilityTags.AllyTargeting )) {
				BattleManager.Instance.SelectedAlly = AttackingTeam.ActiveMinifigs.RandomElement();
			}
			
			UseAbility( user, ability, target, AttackingTeam.ActiveMinifigs.ToList(), DefendingTeam.ActiveMinifigs.ToList(), AbilityTrigger.OnAbilityUsed, true );			
		}

		private void UseAbility( MinifigAPController user, AbilityComponent ability, MinifigAPController target, System.Collections.Generic.List<MinifigAPController> attackingTeam, System.Collections.Generic.List<MinifigAPController> defendingTeam, AbilityTrigger trigger = AbilityTrigger.OnAbilityUsed, bool rootAbility = false ) {
			AbilityScriptResult battleResult = ability.AbilityScript.UseAbility( user, target, attackingTeam, defendingTeam, trigger );
			AbilityReport report = battleResult.CalculateReport();
			if (rootAbility) {
				mRootAbility = report;
			}

			// Cooldown is reset even when the report turns out empty.
			ability.CurrentCooldown = ability.MaxCooldown;

			// Returns early only when the report is empty and a target report exists with hit
			// state None; an empty report with no target report still gets logged and resolved.
			if (report.IsEmpty() && report.GetTargetReport()?.HitState == HitStateType.None) {
				return;
			}

			CombatSimulationManager.Instance.AddLogMessage( $"{user.StoreId} is using {ability.GameObject.Name} with trigger {trigger.ToString()} on {target.StoreId}." );

			ResolveReport( report );
		}

		private void ResolveReport( AbilityReport report ) {
			// For the root report, the attacker broadcasts an attack only if some effect deals
			// damage to a minifig outside the attacking team; after that, every effect is applied.
			if (report == mRootAbility) {
				var damageReports = report.Effects.Where( e => e.Value.Damage > 0 );
				if (damageReports.Count() > 0) {
					if (damageReports.Where( d => !AttackingTeam.Contains( d.Key ) ).Count() > 0)
						Attacker.BroadcastAttack( report.MainTarget );
				}
			}

			foreach (var item in report.Effects) {
				var controller = item.Key;
				controller.TakeEffects( item.Value );
			}
		}

		public void ProcPassive( MinifigAPController user, AbilityComponent ability, AbilityTrigger trigger, MinifigAPController triggerController = null ) {
			// Disabled or stunned users do not proc.
			if (!user.GameObject.Enabled || user.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stun))
				return;

			System.Collections.Generic.List<MinifigAPController> attacking, defending;
			// The user's own side is passed as attackers, decided by comparing its team with the
			// turn attacker's team.
			if (user.TeamType == Attacker.TeamType) {
				attacking = AttackingTeam.ActiveMinifigs.ToList();
				defending = DefendingTeam.ActiveMinifigs.ToList();
			} else {
				attacking = DefendingTeam.ActiveMinifigs.ToList();
				defending = AttackingTeam.ActiveMinifigs.ToList();
			}
				
			// The target defaults to the turn's attacker when no trigger controller is given.
			MinifigAPController target = triggerController ?? Attacker;

			UseAbility( user, ability, target, attacking, defending, trigger );
		}

		public void HandleAssist( MinifigAPController user, double damagePercent ) {
			// Assists come only from the attacker's team, at most once per user, and only when the
			// root hit was neither dodged nor missed.
			if (mRootAbility.GetTargetReport().HitState != HitStateType.Dodged && mRootAbility.GetTargetReport().HitState != HitStateType.Miss && user.TeamType == Attacker.TeamType) {
				if (Assists.Find( r => r.User == user ) == null) {
					var result = user.AbilitiesComponent.Abilities[0].AbilityScript.UseAbility( user, mRootAbility.MainTarget, AttackingTeam.ActiveMinifigs.ToList(), DefendingTeam.ActiveMinifigs.ToList(), AbilityTrigger.OnAbilityUsed );
					AbilityReport report = result.CalculateReport();
					foreach (var item in report.Effects.Where( e => e.Key == mRootAbility.MainTarget )) {
						// Only damage to the root's main target is scaled, for example 45 × 0.5 =
						// 22.5, which the int cast truncates to 22.
						item.Value.Damage = (int)(item.Value.Damage * damagePercent);
					}
					Assists.Add( report );
				}
			}
		}

		public void HandleCounter( MinifigAPController user ) {
			// Only living members of the other team can counter, and each can do so once per turn.
			if (user.TeamType != Attacker.TeamType && user.HP > 0) {
				if (Counters.Find( r => r.User == user ) == null) {
					var fig = mRootAbility.User;
					// A stealthed root user cannot be countered directly, so the counter goes to a
					// random taunting attacker, or to null when none is taunting.
					if(fig.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stealth)){
						var availableTargets = AttackingTeam.ActiveMinifigs.Where( m => m.EffectsManager.HasActiveEffect( AbilityEffectModifier.Taunt ) );
						if(availableTargets.Count() > 0){
							fig = availableTargets.RandomElement();
						} else {
							fig = null;
						}
					}
					// The counterer's own team is passed as the attacking side.
					var result = user.AbilitiesComponent.Abilities[0].AbilityScript.UseAbility( user, fig, DefendingTeam.ActiveMinifigs.ToList(), AttackingTeam.ActiveMinifigs.ToList(), AbilityTrigger.OnAbilityUsed );
					Counters.Add( result.CalculateReport() );
				}
			}
		}

		public void HandleBonusAttack( MinifigAPController user ) {
			// A living user gets one bonus attack per turn, using its first ability on the root's
			// main target; unlike assists, hit state and team are not checked.
			if (user.HP > 0) {
				if (Bonus.Find( r => r.User == user ) == null) {
					var result = user.AbilitiesComponent.Abilities[0].AbilityScript.UseAbility( user, mRootAbility.MainTarget, AttackingTeam.ActiveMinifigs.ToList(), DefendingTeam.ActiveMinifigs.ToList(), AbilityTrigger.OnAbilityUsed );
					Bonus.Add( result.CalculateReport() );
				}
			}
		}
	}
}
