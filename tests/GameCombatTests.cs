/*
 * Each test builds its own GameApplication rooted in a fresh temp directory, with file system and
 * input systems. Its world holds a Battle object with an ActionPhaseDataManager seeded with 7 and
 * an ActionPhaseManager, plus a StatusEffects object that parents status definitions. Stats, Fig,
 * Define and Report assemble the inputs: attribute sets, controllers with HP and an effects
 * manager, status definitions with triggers, and effect reports carrying one status. Tests then
 * drive AbilityProcessor, MinifigEffectsManager, controller turns, sequence blocks, rewards and
 * campaign data directly and check the numbers they produce. Dispose removes the application and
 * the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Xunit;

namespace Tests
{
	// The combat side of 001_Game: damage, status effects and turns on the action phase's minifig
	// controllers, the AI ability selector, stats from a minifig sheet, battle rewards and campaign
	// progress. The controllers are built as the action phase builds them, less OnInitialize (which
	// needs the online-backed GameDatabase): stats, effects manager, HP and spawn node.
	[Collection("GameApplication")]
	public class GameCombatTests : IDisposable
	{
		/// <summary>
		/// Temp directory the application reads data from; Dispose deletes it along with everything
		/// tests wrote there.
		/// </summary>
		readonly string root;
		readonly GameApplication app;
		/// <summary>
		/// Parent object for the definitions that Define creates, one child per status effect type.
		/// </summary>
		readonly GameObject effectDefinitions;

		public GameCombatTests()
		{
			root = Path.Combine(Path.GetTempPath(), "GameCombatTests_" + Guid.NewGuid().ToString("N"));
			// The Minifigs folder is made up front because the stats test writes its sheets into
			// it, and the game loads them by their path under data.
			Directory.CreateDirectory(Path.Combine(root, "data", "Design", "Minifigs"));
			app = new GameApplication(root);
			app.AddSystem(typeof(FileSystemManager));
			app.AddSystem(typeof(InputManager));
			app.CreatePendingSystems();
			app.World.WorldComponents.AddComponent<InputManagerComponent>();
			var battle = app.World.CreateObject(app.World.Root, "Battle");
			// A fixed seed keeps the data manager's random draws the same from run to run.
			battle.AddComponent<ActionPhaseDataManager>().SetRandomSeed(7);
			battle.AddComponent<ActionPhaseManager>();
			effectDefinitions = app.World.CreateObject(app.World.Root, "StatusEffects");
			// Battle statistics logging starts once here. Tests whose figures take effects or
			// negative-effect rolls register those figures with AddMinifig first.
			BattleStatisticsManager.Instance.BeginLoggingBattle(null);
		}

		public void Dispose()
		{
			// The application is disposed first, then the directory and the sheets in it are
			// deleted.
			app.Dispose();
			Directory.Delete(root, true);
		}

		/// <summary>
		/// Every attribute id gets a value: the five named ones come from the arguments,
		/// CriticalDamage is a fixed 50, and all others are 0, Accuracy included. That 50 is why a
		/// critical on 30 damage comes to 45 below.
		/// </summary>
		static MinifigAttributes Stats(double hp, double attack, double defence, double speed = 100, double grit = 0) =>
			new MinifigAttributes(Enum.GetValues(typeof(MinifigAttributeId)).Cast<MinifigAttributeId>().ToDictionary(id => id, id =>
				id == MinifigAttributeId.MaxHP ? hp : id == MinifigAttributeId.Attack ? attack : id == MinifigAttributeId.Defence ? defence :
				id == MinifigAttributeId.Speed ? speed : id == MinifigAttributeId.Grit ? grit : id == MinifigAttributeId.CriticalDamage ? 50 : 0));

		/// <summary>
		/// Attributes are set before SetHP, so HP starts at the stats' MaxHP. The effects manager
		/// is always built for the controller but is linked only when linkEffects is true. The
		/// spawn node wraps the figure's own object.
		/// </summary>
		MinifigAPController Fig(string name, MinifigAttributes stats, bool linkEffects = true)
		{
			var go = app.World.CreateObject(app.World.Root, name);
			var fig = go.AddComponent<MinifigAPController>();
			var effects = new MinifigEffectsManager(fig);
			fig.Attributes = stats;
			fig.SetHP(stats[MinifigAttributeId.MaxHP]);
			if (linkEffects)
				fig.EffectsManager = effects;
			fig.SpawnNodeRef = new MinifigSpawnNode(go);
			return fig;
		}

		// A status effect definition as the world holds them: a child object of the effects list.
		StatusEffectComponent Define(StatusEffectType type, StatusEffectDurationTickType tick, params (AbilityEffectModifier effect, StatusEffectTriggerType trigger, int value, MinifigAttributeId stat)[] triggers)
		{
			var go = app.World.CreateObject(effectDefinitions, type.ToString());
			var definition = go.AddComponent<StatusEffectComponent>();
			definition.Type = type;
			definition.DurationTickType = tick;
			// Each trigger becomes its own StatusEffectTriggerComponent on the definition's
			// object, in the order given. With no triggers the list is empty, as it is for the
			// immunity shield.
			definition.Triggers = triggers.Select(t => { var c = go.AddComponent<StatusEffectTriggerComponent>(); c.Effect = t.effect; c.Trigger = t.trigger; c.Value = t.value; c.Stat = t.stat; return c; }).ToList();
			return definition;
		}

		static AbilityEffectReport Report(MinifigAPController assailant, StatusEffectComponent status, int duration)
		{
			// The assailant is the report's source. The one status and its duration, counted in
			// turns, are the report's only content until a test adds modifiers.
			var report = new AbilityEffectReport(assailant);
			report.AddStatusEffect(status, duration);
			return report;
		}

		// --- abilities: damage applied, a minifig dying ---

		[Fact]
		public void DamageIsMitigatedByDefenceAndALethalBlowKillsTheMinifig()
		{
			// Attack 50 against a target with Defence 50 and 40 HP.
			var attacker = Fig("Attacker", Stats(100, 50, 10));
			var target = Fig("Target", Stats(40, 20, 50));
			MinifigAPController killed = null;
			target.OnMinifigKilled += (s, m) => killed = m;

			// Equal attack and defence remove 40%: 50 * 100% -> 30.
			double damage = AbilityProcessor.CalculateDamage(100, attacker.Attributes[MinifigAttributeId.Attack], target.Attributes);
			Assert.Equal(30, damage, 3);
			// False means the target lives: 40 minus 30 leaves 10.
			Assert.False(target.TakeDamage(damage));
			Assert.Equal(10, target.HP, 3);
			Assert.False(target.IsDying);

			// A critical adds CriticalDamage percent; the second blow kills, and a dead minifig takes no more.
			Assert.Equal(45, AbilityProcessor.ApplyCriticalDamage(damage, attacker.Attributes), 3);
			// 45 exceeds the 10 HP left, so this blow returns true and raises OnMinifigKilled with
			// the target.
			Assert.True(target.TakeDamage(AbilityProcessor.ApplyCriticalDamage(damage, attacker.Attributes), true));
			Assert.True(target.IsDying);
			Assert.Same(target, killed);
			// Further damage on a dying minifig still returns true.
			Assert.True(target.TakeDamage(5));
			Assert.True(target.IsDying);
		}

		[Fact]
		public void DamageRulesAtTheEdges()
		{
			var defender = Stats(100, 0, 1000);
			// No attack gives no damage, whatever the defence.
			Assert.Equal(0, AbilityProcessor.CalculateDamage(100, 0, defender));
			// Defence can never remove more than 80%.
			Assert.True(AbilityProcessor.CalculateDamage(100, 100, defender) > 20);
			// A heal is the healer's MaxHP times its percent, and never lifts HP past MaxHP.
			var healer = Fig("Healer", Stats(200, 10, 10));
			// 25% of the healer's MaxHP of 200 is 50.
			Assert.Equal(50, AbilityProcessor.CalculateHeal(new HealAbilityEffect(25), healer.Attributes, defender), 3);
			healer.TakeDamage(30);
			// 200 minus 30 is 170, and a heal of 50 would reach 220, so HP stops at 200.
			healer.TakeHealing(50);
			Assert.Equal(200, healer.HP, 3);
		}

		[Fact]
		public void AbilityRankIsTheLastTierUnlockedByTheMinifigLevel()
		{
			// Three tiers unlock at levels 1, 5 and 10, with damage 10, 50 and 100. The first
			// tier's 10 against Attack 50 gives the absolute attack of 5 checked below.
			var tiers = new[] { 1, 5, 10 }.Select(level => new AbilityEffectsInfo(new AbilityEffect[] { new DamageAbilityEffect(level * 10) }, level)).ToArray();
			var ability = new Ability(tiers, 2, Ability.ImpactType.Active, Ability.AttackRangeType.Melee, default, Ability.DamageType.Physical, false, 0, "attack", "", new Ability.UIInfo("t", "d", "icon"));
			// Level 7 has passed levels 1 and 5, so it has rank 2. Level 10 reaches the third tier
			// exactly, and level 0 unlocks none.
			Assert.Equal(2, ability.GetHighestUnlockedRank(new MinifigGrowth { Level = 7 }));
			Assert.Equal(3, ability.GetHighestUnlockedRank(new MinifigGrowth { Level = 10 }));
			Assert.Equal(0, ability.GetHighestUnlockedRank(new MinifigGrowth { Level = 0 }));
			// The absolute attack an AI weighs comes from the first damage effect.
			Assert.Equal(5, AbilityProcessor.CalculateAbsoluteAttack(ability.Effects, Stats(10, 50, 0)), 3);
		}

		// An ability whose script applies two percentage heals to one ally, as two Apply Effect blocks do: they merge into
		// one heal of their summed share of the ally's MaxHP.
		[Fact]
		public void TwoPercentageHealsOnOneAllyHealTheirSumOfItsMaxHP()
		{
			var healer = Fig("Healer", Stats(200, 10, 10));
			var ally = Fig("Ally", Stats(100, 10, 10));
			var script = app.World.CreateObject(app.World.Root, "Ability").AddComponent<AbilityScriptComponent>();
			script.OnAbilityUsed += (s, e) => { script.AddEffect(ally, new HealPercentageAbilityEffect(10)); script.AddEffect(ally, new HealPercentageAbilityEffect(15)); };
			// The handler adds both heals while the ability is used. 10% plus 15% of the ally's
			// MaxHP of 100 gives 25, not the 50 that the healer's MaxHP of 200 would give.
			var report = script.UseAbility(healer, ally, new List<MinifigAPController> { ally }, new List<MinifigAPController>()).CalculateReport();
			Assert.Equal(25, report.Effects[ally].Heal);
		}

		// --- status effects: applied, ticking, expiring, immunities, deathproof ---

		[Fact]
		public void StatusEffectRaisesAStatUntilItExpiresAtItsLastTurnEnd()
		{
			// One trigger adds 50 Attack when the effect is applied, and its duration is counted
			// at turn ends.
			var attackUp = Define(StatusEffectType.AttackUpOne, StatusEffectDurationTickType.OnTurnEnd, (AbilityEffectModifier.StatUp, StatusEffectTriggerType.OnEffectApplied, 50, MinifigAttributeId.Attack));
			var baseStats = Stats(100, 100, 0);
			// Unlinked: a linked controller would rebuild its stats through the GameDatabase calculator.
			var fig = Fig("Buffed", baseStats, linkEffects: false);
			// The manager is exercised on its own, apart from the figure.
			var manager = new MinifigEffectsManager(fig);

			manager.ApplyEffectReport(Report(fig, attackUp, 2));
			// With duration 2, Attack 100 becomes 150.
			Assert.Equal(150, manager.ApplyAttributeBonuses(baseStats)[MinifigAttributeId.Attack], 3);
			// At max stacks a second cast only lengthens the effect.
			manager.ApplyEffectReport(Report(fig, attackUp, 3));
			Assert.Equal(150, manager.ApplyAttributeBonuses(baseStats)[MinifigAttributeId.Attack], 3);
			// The duration is the new cast's 3, not 2 plus 3.
			Assert.Equal(3, manager.GetStatusEffectDuration(StatusEffectType.AttackUpOne));

			manager.EndTurn();
			manager.EndTurn();
			// Two turn ends leave the effect in place; the third ends it, matching the duration of
			// 3.
			Assert.True(manager.HasStatusEffect(StatusEffectType.AttackUpOne));
			manager.EndTurn();
			Assert.False(manager.HasStatusEffect(StatusEffectType.AttackUpOne));
			// With the effect gone, its bonus is gone too.
			Assert.Equal(100, manager.ApplyAttributeBonuses(baseStats)[MinifigAttributeId.Attack], 3);
		}

		[Fact]
		public void PriorityEffectOfATypeAlreadyHeldStacksUpToItsMaxStacks()
		{
			var attackUp = Define(StatusEffectType.AttackUpOne, StatusEffectDurationTickType.OnTurnEnd, (AbilityEffectModifier.StatUp, StatusEffectTriggerType.OnEffectApplied, 50, MinifigAttributeId.Attack));
			// Priority subtype with MaxStacks 2; the same definition without these settings stayed
			// at one stack in the previous test.
			attackUp.SubType = StatusEffectSubType.Priority;
			attackUp.MaxStacks = 2;
			var fig = Fig("Stacked", Stats(100, 100, 0), linkEffects: false);
			var manager = new MinifigEffectsManager(fig);

			manager.ApplyEffectReport(Report(fig, attackUp, 2));
			manager.ApplyEffectReport(Report(fig, attackUp, 2));
			// Two casts give two stacks.
			Assert.Equal(2, manager.GetStatusEffectStackAmount(StatusEffectType.AttackUpOne));
		}

		[Fact]
		public void DeathproofLeavesOneHPOnceAndImmunityLastsAsLongAsItsEffect()
		{
			// Deathproof has one trigger on application. The shield has no triggers, only an
			// immunity to TurnMeterDown.
			var deathproof = Define(StatusEffectType.Deathproof, StatusEffectDurationTickType.OnTurnEnd, (AbilityEffectModifier.Deathproof, StatusEffectTriggerType.OnEffectApplied, 0, MinifigAttributeId.NONE));
			var shield = Define(StatusEffectType.DebuffImmunity, StatusEffectDurationTickType.OnTurnEnd);
			shield.EffectImmunities.Add(AbilityEffectModifier.TurnMeterDown);
			var fig = Fig("Guarded", Stats(50, 10, 0));
			// Registered with the battle statistics before it takes effects.
			BattleStatisticsManager.Instance.AddMinifig(fig);

			// The report's effects land before its damage, so its own Deathproof saves the minifig.
			var blow = Report(fig, deathproof, 2);
			blow.Modifiers.Add(AbilityEffectModifier.Damage);
			blow.Damage = 500;
			// 500 damage against 50 HP leaves 1 HP, and the Deathproof status is used up in saving
			// the minifig.
			fig.TakeEffects(blow);
			Assert.Equal(1, fig.HP, 3);
			Assert.False(fig.EffectsManager.HasStatusEffect(StatusEffectType.Deathproof));
			// Replayed as dodged, the same report deals no damage and HP stays 1. A 1-damage hit
			// then kills, so nothing saves the minifig now.
			blow.HitState = HitStateType.Dodged;
			fig.TakeEffects(blow);
			Assert.Equal(1, fig.HP, 3);
			Assert.True(fig.TakeDamage(1));

			// Reports a TurnMeterDown of 30 and carries no status.
			var slow = new AbilityEffectReport(fig) { TurnMeterDownAmount = 30 };
			slow.Modifiers.Add(AbilityEffectModifier.TurnMeterDown);
			var other = Fig("Shielded", Stats(50, 10, 0));
			other.CurrentCharge = 500;
			other.TakeEffects(Report(other, shield, 1));
			// While the shield lasts, the turn meter cut is ignored and charge stays 500.
			other.TakeEffects(slow);
			Assert.Equal(500, other.CurrentCharge);
			// The shield's single turn ends here, so the next cut lands: the 30 takes 300,
			// bringing 500 down to 200.
			other.EffectsManager.EndTurn();
			other.TakeEffects(slow);
			Assert.Equal(200, other.CurrentCharge);
		}

		[Fact]
		public void PassiveEffectBlockStaysWhileASharedEffectLeavesWithItsParentStatus()
		{
			// This status has no triggers of its own, so any Defence change comes from shared
			// effects.
			var defenceUp = Define(StatusEffectType.DefenceUpOne, StatusEffectDurationTickType.OnTurnEnd);
			var baseStats = Stats(100, 100, 100);
			var fig = Fig("Sharer", baseStats);
			var manager = fig.EffectsManager;

			// The sequence block a passive ability runs, fed the minifig as the script would.
			var block = new AddPassiveEffectBlock();
			block.Effect.ImmediateValue = AbilityEffectModifier.StatUpLiteral;
			block.Stat.ImmediateValue = MinifigAttributeId.Attack;
			block.Value.ImmediateValue = 10;
			var script = fig.GameObject.AddComponent<SequenceComponent>();
			// The block reads its Minifig input from a result connection, and the host holds the
			// figure as that connection's value.
			var host = new SequenceHost(script, new StateMachine(script));
			var minifig = new Connection(null, "Minifig", ConnectionKind.Result);
			block.GetConnection("Minifig").Connect(minifig);
			host.SetConnectionValue(minifig, fig);
			var result = new RunResult();
			// Run applies the passive and leaves through Out alone.
			block.Run(null, host, result);
			Assert.Equal(new[] { "Out" }, result.Outputs.Select(o => o.Name));

			// Sharing into a status the minifig does not have does nothing.
			var share = new ActiveEffect { Type = AbilityEffectModifier.StatUp, Value = 20, ModifiedAttribute = MinifigAttributeId.Defence };
			manager.AddSharedEffect(share, StatusEffectType.DefenceUpOne);
			Assert.Equal(100, manager.ApplyAttributeBonuses(baseStats)[MinifigAttributeId.Defence], 3);

			// DefenceUpOne is applied for one turn, and then the share attaches to it.
			manager.ApplyEffectReport(Report(fig, defenceUp, 1));
			manager.AddSharedEffect(share, StatusEffectType.DefenceUpOne);
			var buffed = manager.ApplyAttributeBonuses(baseStats);
			// Defence is 100 plus 20 from the share; Attack is 100 plus 10 from the passive.
			Assert.Equal(120, buffed[MinifigAttributeId.Defence], 3);
			Assert.Equal(110, buffed[MinifigAttributeId.Attack], 3);

			// Ending the turn expires DefenceUpOne, and the shared 20 Defence leaves with it; the
			// passive 10 Attack stays.
			manager.EndTurn();
			var after = manager.ApplyAttributeBonuses(baseStats);
			Assert.Equal(100, after[MinifigAttributeId.Defence], 3);
			Assert.Equal(110, after[MinifigAttributeId.Attack], 3);
		}

		[Fact]
		public void NegativeEffectRollIsResistedByGritAndAZeroChanceNeverRolls()
		{
			var caster = Fig("Caster", Stats(50, 10, 0));
			// One target has Grit 1000; the other two have none.
			var stubborn = Fig("Stubborn", Stats(50, 10, 0, grit: 1000));
			var plain = Fig("Plain", Stats(50, 10, 0));
			foreach (var f in new[] { caster, stubborn, plain })
				BattleStatisticsManager.Instance.AddMinifig(f);

			// At chance 100 the effect lands on the plain target, but Grit 1000 resists it. Chance
			// 0 fails outright.
			Assert.Equal(StatusApplyType.Applied, AbilityProcessor.TryApplyNegativeEffect(0, caster, plain, 100));
			Assert.Equal(StatusApplyType.Resisted, AbilityProcessor.TryApplyNegativeEffect(0, caster, stubborn, 100));
			Assert.Equal(StatusApplyType.Failed, AbilityProcessor.TryApplyNegativeEffect(0, caster, plain, 0));
		}

		// --- action phase turns: charge, damage over time at turn end ---

		[Fact]
		public void FasterMinifigActsFirstAndEndingATurnKeepsTheOverflowAndTicksEffects()
		{
			// A burn dealing 5 damage at each turn end.
			var burn = Define(StatusEffectType.DamageOverTime, StatusEffectDurationTickType.OnTurnEnd, (AbilityEffectModifier.Damage, StatusEffectTriggerType.OnTurnEnd, 5, MinifigAttributeId.NONE));
			var quick = Fig("Quick", Stats(30, 10, 0, speed: 300));
			var slow = Fig("Slow", Stats(30, 10, 0, speed: 200));

			int ticks = 0;
			// Charge grows by speed each tick. Quick's 900 after three ticks is not enough, while
			// the fourth tick reaches 1200; Slow is not ready on any of those ticks.
			while (!quick.OnTick()) { Assert.False(slow.OnTick()); ticks++; }
			Assert.Equal(3, ticks);
			Assert.Equal(1200, quick.CurrentCharge);

			// Slow's report puts the two-turn burn on Quick.
			quick.TakeEffects(Report(slow, burn, 2));
			// The turn end spends 1000 of the 1200 charge, keeping 200, and the burn takes HP from
			// 30 to 25.
			quick.EndTurn();
			Assert.Equal(200, quick.CurrentCharge);
			Assert.Equal(25, quick.HP, 3);
			// The second turn end ticks the burn again, down to 20 HP, and expires it. With only
			// 200 charge left, this end leaves 0.
			quick.EndTurn();
			Assert.Equal(20, quick.HP, 3);
			Assert.False(quick.EffectsManager.HasStatusEffect(StatusEffectType.DamageOverTime));
			Assert.Equal(0, quick.CurrentCharge);
		}

		[Fact]
		public void EachEnemyMayCounterOncePerTurnAndTheStrongerCounterIsKept()
		{
			var attacker = Fig("Striker", Stats(50, 10, 0));
			var first = Fig("First", Stats(50, 10, 0));
			var second = Fig("Second", Stats(50, 10, 0));
			// Only First is listed as able to counter Striker this turn.
			var allowance = new SubTurnMinifigAllowance(attacker, new List<MinifigAPController> { first });
			CounterSubTurn Counter(MinifigAPController target, float percent) =>
				new CounterSubTurn(attacker, target, null, null, null, null) { DamagePercent = percent };

			var queued = Counter(first, 0.5f);
			// First's counter is accepted and becomes the queued one.
			Assert.True(allowance.CheckCounterValue(queued));
			// A second counter from First is refused, but its larger 0.8 raises the queued
			// counter.
			Assert.False(allowance.CheckCounterValue(Counter(first, 0.8f)));
			Assert.Equal(0.8f, queued.DamagePercent);
			// A weaker 0.2 is refused and leaves the queued counter at 0.8.
			Assert.False(allowance.CheckCounterValue(Counter(first, 0.2f)));
			Assert.Equal(0.8f, queued.DamagePercent);
			// Second is not in the list, so its counter is refused.
			Assert.False(allowance.CheckCounterValue(Counter(second, 0.5f)));
		}

		// --- AI behaviour-tree block ---

		[Fact]
		public void RandomAbilitySelectorPicksAnAvailableActiveAbilityOrTheBasicOneWhenBlocked()
		{
			// AbilityBlock, applied on use.
			var block = Define(StatusEffectType.AbilityBlock, StatusEffectDurationTickType.OnTurnEnd, (AbilityEffectModifier.AbilityBlock, StatusEffectTriggerType.OnEffectApplied, 0, MinifigAttributeId.NONE));
			var enemy = Fig("Enemy", Stats(50, 10, 0));
			var ai = enemy.GameObject.AddComponent<MinifigAIComponent>();
			var script = enemy.GameObject.AddComponent<SequenceComponent>();
			enemy.AbilitiesComponent = enemy.GameObject.AddComponent<MinifigAbilitiesComponent>();
			// Adds an ability with its max and current cooldown, and UI settings built from an
			// item of the given type.
			AbilityComponent Give(string id, int max, int current, AbilityType type)
			{
				var a = app.World.CreateObject(enemy.GameObject, id).AddComponent<AbilityComponent>();
				a.AbilityId = id; a.MaxCooldown = max; a.CurrentCooldown = current;
				a.UISettings = new AbilityUISettings();
				a.UISettings.Init(new MinifigAbilityItem { Type = type });
				enemy.AbilitiesComponent.Abilities.Add(a);
				return a;
			}
			// Current cooldowns are: basic 1, special 0, charging 2, passive 0. Special is the
			// only non-passive ability at 0, and it is the High pick below.
			var basic = Give("basic", 1, 1, AbilityType.Basic);
			var special = Give("special", 3, 0, AbilityType.Special);
			Give("charging", 3, 2, AbilityType.Special);
			Give("passive", 0, 0, AbilityType.Passive);

			var selector = new RandomAbilitySelectorActionBlock();
			var host = new SequenceHost(script, new StateMachine(script));
			// The AI's decision comes from this handler: it runs the selector block and stores the
			// selected ability as the attack decision.
			ai.OnMakingAttackDecision += (s, e) =>
			{
				selector.Run(null, host, new RunResult());
				((IAttackDecisionAIContext)ai).AttackDecision = new AIAttackDecision { Ability = selector.Ability };
			};
			var input = new AIAttackInput { AttackerTeam = new[] { enemy }, DefenderTeam = new MinifigAPController[0], Difficulty = AIDifficulty.High };
			// Unblocked at High difficulty, the ready special wins.
			Assert.Same(special, ai.MakeAttackDecision(input).Ability);

			enemy.TakeEffects(Report(enemy, block, 1));
			((IAttackDecisionAIContext)ai).AttackDecision = null;
			// While blocked, the pick is basic, even though its cooldown is 1.
			Assert.Same(basic, ai.MakeAttackDecision(input).Ability);

			// Blocked with no Low-difficulty ability (cooldown 1 or less), the pick falls back to any ability.
			enemy.AbilitiesComponent.Abilities.RemoveAll(a => a.MaxCooldown <= 1);
			Assert.Contains(ai.MakeAttackDecision(input).Ability, enemy.AbilitiesComponent.Abilities);
		}

		// --- minifig stats, ranks and levels ---

		[Fact]
		public void MinifigStatsGrowWithLevelByTheRankDeltaFromTheMinifigSheet()
		{
			// Every attribute except NONE.
			var ids = Enum.GetValues(typeof(MinifigAttributeId)).Cast<MinifigAttributeId>().Where(id => id != MinifigAttributeId.NONE).ToList();
			// Each row has initial value 50, plus 2 per level at rank 1 or plus 4 per level at
			// rank 2.
			string Sheet(IEnumerable<MinifigAttributeId> rows) => "[Attributes]\nAttributeId\tInitialValue\tLevelDeltaRank1\tLevelDeltaRank2\n" +
				string.Concat(rows.Select(id => $"{id}\t50\t2\t4\n"));
			File.WriteAllText(Path.Combine(root, "data", "Design", "Minifigs", "gct_fig.xlsx"), Sheet(ids));
			// The bad sheet leaves out the first attribute row.
			File.WriteAllText(Path.Combine(root, "data", "Design", "Minifigs", "gct_bad.xlsx"), Sheet(ids.Skip(1)));

			var calculator = new MinifigAttributesCalculator(Database.GetDatabase("Design/Minifigs/gct_fig.xlsx"));
			// At level 10, rank 1 gives 50 + 2 × 10 = 70 and rank 2 gives 50 + 4 × 10 = 90.
			Assert.Equal(70, calculator.GetAttributes(new MinifigGrowth { Level = 10, Rank = 1 })[MinifigAttributeId.Attack], 3);
			Assert.Equal(90, calculator.GetAttributes(new MinifigGrowth { Level = 10, Rank = 2 })[MinifigAttributeId.Attack], 3);
			// A locked figure (rank 0) has nothing, not even the initial values.
			Assert.Equal(0, calculator.GetAttributes(MinifigGrowth.Locked)[MinifigAttributeId.MaxHP], 3);
			// A sheet missing an attribute row is refused when the calculator is built.
			Assert.Throws<InvalidOperationException>(() => new MinifigAttributesCalculator(Database.GetDatabase("Design/Minifigs/gct_bad.xlsx")));
		}

		// --- battle rewards ---

		[Fact]
		public void BattleRewardsRollOnceAndAPaidFirstTimeRewardReplacesTheRepeatOne()
		{
			var rewards = app.World.CreateObject(app.World.Root, "Rewards").AddComponent<BattleRewards>();
			RewardInfo Reward(string key, long min, long max, bool firstTime) =>
				new RewardInfo { Key = key, MinimumAmount = min, MaximumAmount = max, DropChance = 100, FirstTimeReward = firstTime };
			// Every reward drops at 100%: coins anywhere from 1 to 1000, gems as 5 on repeat and
			// 20 on the first time, and a reward named nothing with amount 0.
			rewards.Rewards.Add(Reward("coins", 1, 1000, false));
			rewards.Rewards.Add(Reward("gems", 5, 5, false));
			rewards.Rewards.Add(Reward("gems", 20, 20, true));
			rewards.Rewards.Add(Reward("nothing", 0, 0, false));

			var first = rewards.GetRewards();
			// The zero reward is left out, the first-time 20 gems replace the repeat 5, and gems
			// come before coins.
			Assert.Equal(new[] { "gems", "coins" }, first.Select(r => r.Key));
			Assert.Equal(20, first[0].ActualAmount);
			Assert.InRange(first[1].ActualAmount, 1, 1000);
			// A second call gives the same amounts, so the roll happens only once.
			Assert.Equal(first.Select(r => r.ActualAmount), rewards.GetRewards().Select(r => r.ActualAmount));
		}

		[Fact]
		public void BattleDefinitionOrdersItsWavesByNameAndItsRewardsFirstTimeThenByType()
		{
			var battle = app.World.CreateObject(app.World.Root, "gct_battle");
			var waves = app.World.CreateObject(battle, "Waves");
			// Waves are added out of order.
			foreach (var name in new[] { "Wave2", "Wave3", "Wave1" })
				waves.AddComponent<EnemyWave>().Name = name;
			var rewards = battle.AddComponent<BattleRewards>();
			RewardInfo Reward(string key, InventoryItemType type, bool firstTime = false) => new RewardInfo { Key = key, RewardType = type, FirstTimeReward = firstTime };
			rewards.Rewards.AddRange(new[] { Reward("HardCurrency", InventoryItemType.Currency), Reward("ProfileXP", InventoryItemType.Currency), Reward("set", InventoryItemType.SetShard),
				Reward("SoftCurrency", InventoryItemType.Currency), Reward("shard", InventoryItemType.MinifigShard, true), Reward("gear", InventoryItemType.Gear) });
			// The definition is added after its waves and rewards.
			var definition = battle.AddComponent<BattleDefinition>();

			Assert.Equal(new[] { "Wave1", "Wave2", "Wave3" }, definition.Waves.Select(w => w.Name));
			// The first-time shard comes first. The rest follow by type: gear, then HardCurrency,
			// then the set shard, with SoftCurrency and ProfileXP last.
			Assert.Equal(new[] { "shard", "gear", "HardCurrency", "set", "SoftCurrency", "ProfileXP" }, definition.GetRewards().Rewards.Select(r => r.Key));
		}

		// --- campaign progress ---

		[Fact]
		public void ChapterIsCompleteOnlyWhenEveryNormalBattleHasStars()
		{
			var campaign = app.World.CreateObject(app.World.Root, "gct_campaign").AddComponent<Campaign>();
			// Two normal battles plus b_H_1, which the counts below leave out of the normal ones.
			campaign.Chapters = new List<CampaignChapter> { new CampaignChapter { BattleDefTemplates = new List<string> { "b1.tx", "b2.tx", "b_H_1.tx" } } };
			var progress = new CampaignProfileData();
			var chapter = new ChapterCompletionData();
			progress.CampaignProgressionData[campaign.CampaignId] = new List<ChapterCompletionData> { chapter };

			chapter.CompletedBattleData["b1.tx"] = new CampaignNodeData { StarRating = 2, DailyCompletions = 1 };
			// Playing b2 records it with no stars, which does not count as complete, so the
			// chapter is not complete either.
			chapter.IncrementPlayCount("b2.tx");
			Assert.False(chapter.IsBattleComplete("b2.tx"));
			Assert.False(progress.IsChapterComplete(campaign, 0));

			chapter.CompletedBattleData["b2.tx"].StarRating = 1;
			// Another play keeps b2's star.
			chapter.IncrementPlayCount("b2.tx");
			Assert.Equal(1, chapter.CompletedBattleData["b2.tx"].StarRating);
			// Both normal battles have stars; b_H_1 has none, yet the chapter is still complete.
			Assert.Equal(2, chapter.CompletedNormalBattles);
			Assert.True(progress.IsChapterComplete(campaign, 0));
			// There is no second chapter, so its data is null.
			Assert.Null(progress.GetChapterCompletionData(campaign.CampaignId, 1));

			// The progress survives a Serialize and Deserialize round trip.
			var saved = CampaignProfileData.Deserialize(progress.Serialize());
			Assert.True(saved.IsChapterComplete(campaign, 0));
		}
	}
}
