// A whole battle of 001_Game as the game runs it: a tutorial step's StartTutorialBattleAction launches it, the
// GSTransition runs GSActionPhase's load tasks over frames, ActionPhaseManager.Init spawns both teams on the arena,
// the enemy's AI sequence picks its strike on the player's figure, the player's pick is worked out by the ability's sequence and animated by the clips the animator stand-in plays, the
// enemy dies, the end of the player's next turn declares the victory, and the victory cutscene gives the battle's reward. The
// battle, its arena, the figures and the ability come from templates, tables and sequences that the test writes, the action
// phase's managers and the battle's music from the ActionPhase level it writes; the world globals a scene holds are added as the scene adds them.
using System;
using System.IO;
using System.Linq;
using Game;
using Common;
using Game.Components.UI;
using Ixtarex.Engine;
using Xunit;

namespace Tests
{
	[Collection("GameApplication")]
	public class GameBattleTests : IDisposable
	{
		readonly GameWorld game = new GameWorld();

		public void Dispose() => game.Dispose();

		const string Battle = "Battles/gbt_battle.tx";

		// Two teams of one figure: the knight for the player, with one ability (a strike whose sequence deals damage when
		// the ability is used), and the wizard for the enemy, faster but too weak to survive it, with the same strike and
		// an AI whose sequence picks the ability and the target as the game's AI blocks do.
		void WriteBattle(string strikeController)
		{
			game.Write("Design/Meta.xlsx", GameWorld.MetaSheet.Replace("StartingRank\n" + GameWorld.Knight + "\tKnight\t1\n" + GameWorld.Wizard + "\tWizard\t2\n",
				"StartingRank\tTemplate\n" + GameWorld.Knight + "\tKnight\t1\tFigs/knight.tx\n" + GameWorld.Wizard + "\tWizard\t2\tFigs/wizard.tx\n")
				+ "[AbilityCostTiers]\nTable\nStrikeCost\n[StrikeCost]\nRank\tItem\tAmount\n1\tSoftCurrency\t0\n");
			string Stats(int hp, int attack, int speed) => "[Attributes]\nAttributeId\tInitialValue\tLevelDeltaRank1\tLevelDeltaRank2\n" + string.Concat(
				Enum.GetNames(typeof(MinifigAttributeId)).Skip(1).Select(id => id + "\t" + (id == "MaxHP" ? hp : id == "Attack" ? attack : id == "Speed" ? speed : id == "Accuracy" ? 100 : 0) + "\t0\t0\n"));
			const string strike = "[Abilities]\nAbility\tType\tCostTable\nStrike\tBasic\tStrikeCost\n[Strike]\nUnlockLevel\tCooldown\tInitialCooldown\n1\t0\t0\n";
			game.Write("Design/Minifigs/" + GameWorld.Knight + ".xlsx", "[Tags]\nTag\nhero\n" + Stats(100, 100, 200) + strike);
			game.Write("Design/Minifigs/" + GameWorld.Wizard + ".xlsx", "[Tags]\nTag\nmage\n" + Stats(10, 1, 300) + strike);
			// The clips the battle plays (blank animation files: the animator stand-in gives each a plain length).
			var clips = new[] { "battle_enter", "battle_idle_player", "battle_idle_enemy", "battle_attack", "battle_hit", "battle_die", "battle_victory" };
			foreach (var clip in clips)
				game.Write("Anims/" + clip + ".bdae", "");
			var files = string.Join(",", clips.Select(c => "'Anims/" + c + ".bdae'"));
			foreach (var (fig, ai) in new[] { ("knight", ""), ("wizard", "{Type:'MinifigAIComponent'},{Type:'SequenceComponent',Values:{SequencePath:'AI/random.seq'}},") })
				game.Write("Figs/" + fig + ".tx", "{Type:'GameObject',Name:'" + fig + "',Children:[" + ai + "{Type:'RuntimeAnimationBinderComponent',Values:{Filenames:[" + files + "]}},{Type:'MinifigAbilitiesComponent',Values:{AbilityTemplates:['Abilities/strike.tx']}},{Type:'GameObject',Name:'root',Children:[{Type:'GameObject',Name:'cog'}]}]}");
			game.Write("AI/random.seq", @"<Sequence>
				<Block id='1' type='Ixtarex.Sequences.ComponentBlock'><Property name='ComponentType' value='Game.MinifigAIComponent'/></Block>
				<Block id='2' type='Game.RandomAbilitySelectorActionBlock'/><Block id='3' type='Game.RandomTargetSelectorActionBlock'/><Block id='4' type='Game.CompleteAttackDecisionActionBlock'/>
				<Link from='1.OnMakingAttackDecision' to='2.In'/><Link from='2.Out' to='3.In'/><Link from='3.Out' to='4.In'/>
				<Link from='2.Ability' to='4.Ability'/><Link from='3.Target' to='4.Target'/></Sequence>");
			game.Write("Abilities/strike.tx", @"{Type:'GameObject',Name:'Strike',Children:[
				{Type:'AbilityScriptComponent'},
				" + strikeController + @",
				{Type:'AbilityComponent',Values:{AbilityId:'Strike',AbilityScript:{'$ref':'.'},Controller:{'$ref':'.'}}},
				{Type:'SequenceComponent',Values:{SequencePath:'Abilities/strike.seq'}}]}");
			game.Write("Abilities/strike.seq", @"<Sequence>
				<Block id='1' type='Ixtarex.Sequences.ComponentBlock'><Property name='ComponentType' value='Game.AbilityScriptComponent'/></Block>
				<Block id='2' type='Game.ApplyEffectBlock'><Property name='Effect' value='Damage'/><Property name='Value' value='100'/></Block>
				<Link from='1.OnAbilityUsed' to='2.In'/><Link from='1.Target' to='2.Minifig'/></Sequence>");
			game.Write("Arena/gbt_arena.tx", @"{Type:'GameObject',Name:'Arena',Children:[
				{Type:'BattleArenaComponent',Values:{Ambiance:{StateLabel:'state_environments',StateValue:'forest'},BattleZones:[{'$ref':'Zone'}]}},
				{Type:'GameObject',Name:'Zone',Children:[
					{Type:'BattleZoneComponent',Values:{PlayerContainer:{'$ref':'Players'},EnemyContainer:{'$ref':'Enemies'},DefaultPosition:{'$ref':'Camera'},TeamUpShot:{'$ref':'Camera'}}},
					{Type:'GameObject',Name:'Players',Children:[{Type:'GameObject',Name:'Leader'},{Type:'GameObject',Name:'Node1'}]},
					{Type:'GameObject',Name:'Enemies',Children:[{Type:'GameObject',Name:'Leader'},{Type:'GameObject',Name:'Node1'}]},
					{Type:'GameObject',Name:'Camera'}]}]}");
			game.Write(Battle, @"{Type:'GameObject',Name:'Battle',Children:[
				{Type:'BattleDefinition',Values:{BattleName:'gbt',BattleFieldTemplatePath:'Arena/gbt_arena.tx'}},
				{Type:'BattleRewards',Values:{Rewards:[{Key:'SoftCurrency',MinimumAmount:40,MaximumAmount:40,DropChance:100}]}},
				{Type:'GameObject',Name:'Waves',Children:[{Type:'EnemyWave',Values:{Name:'Wave1',EnemyMinifiginfos:[{StoreId:'" + GameWorld.Wizard + @"'}]}}]}]}");
			game.Write("Cutscenes/gbt_cutscene.tx", "{Type:'GameObject',Name:'Cutscene',Children:[{Type:'ActionPhaseCutsceneAnimator'}]}");
			game.Write("Tutorials/gbt_start.tx", @"{Type:'GameObject',Name:'Start',Children:[
				{Type:'StartTutorialBattleAction',Values:{battleType:'Campaign',BattleTemplate:'" + Battle + @"',EnergyCost:1,MinifigInformation:[{StoreId:'" + GameWorld.Knight + @"'}]}}]}");
			// The level GSActionPhase loads: its top objects, the action phase's managers and the battle's music.
			game.Write(ScenePath.ActionPhase, @"{Type:'GameObject',Children:[
				{Type:'GameObject',Name:'ActionPhase',Children:[
					{Type:'ActionPhaseDataManager'},{Type:'DodgeSettingsComponent'},{Type:'CriticalHitSettingsComponent'},
					{Type:'ActionPhaseManager',Values:{BattleContainer:{'$ref':'.'},CutSceneSequencerTemplate:'Cutscenes/gbt_cutscene.tx'}},
					{Type:'APCombatHudControllerComponent'}]},
				{Type:'GameObject',Name:'BackgroundMusic',Children:[{Type:'AudioActorComponent'},{Type:'ActionPhaseAudioController'}]}]}");
		}

		// The globals, then the tutorial step's action that launches the battle; frames until GSActionPhase has loaded the level's manager.
		ActionPhaseManager Launch(string strikeController = "{Type:'StationaryAbilityController',Values:{MainAnimationName:'battle_attack'}}")
		{
			WriteBattle(strikeController);
			game.Global<LegoSWFComponent>();
			// The scene's audio: the global actor and the ambiance (the battle's music is the level's).
			game.World.CreateObject(game.World.WorldComponents, "Audio").AddComponent<Ixtarex.VSS.AudioGlobalActorComponent>();
			game.Global<Game.Components.Audio.GameAmbianceControllerComponent>();
			// A player past the age gate who has seen the intro video.
			var profile = game.Profile("{Energy:10}");
			profile.ProfileFieldsData.SetPlayerAge(30);
			profile.FlaggedEventsData.CompleteEvent(FlaggedEventsType.IntroVideo);
			game.World.CreateObject(game.World.CreateObject(game.World.CreateObject(game.World.Root, "Cameras"), "Main Camera"), "Camera Holder").AddComponent<CameraComponent>();
			game.Global<LoadingScreenControllerComponent>();
			game.Global<GameSoundManager>();
			game.Global<DLCManager>();
			game.Global<InputManagerComponent>();
			game.Global<GameTasksUpdater>();
			GameStateManager.Component.GameObject.AddComponent<GSTransitionComponent>();
			var action = TemplateUtils.CreateObject(game.World.Root, "Tutorials/gbt_start.tx").GetComponent<StartTutorialBattleAction>();
			action.StartAction();
			FramesUntil(() => ActionPhaseManager.Instance != null);
			return ActionPhaseManager.Instance;
		}

		// Frames until the condition holds; the loading screen stays up at least 2.5 s of real time.
		void FramesUntil(Func<bool> done)
		{
			for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 10 && !done(); System.Threading.Thread.Sleep(1))
				game.Frames(1);
		}

		// Both sides' turns: the wizard, faster, opens and its AI sequence picks the strike and the knight, who survives
		// it; the knight's strike kills the wizard, its next turn's end declares the victory, whose cutscene gives the reward.
		[Fact]
		public void BattleRunsFromTheTutorialActionToVictory()
		{
			var manager = Launch();
			FramesUntil(() => manager.CurrentTurn != null);
			Assert.Equal("GSActionPhase", GameStateManager.Instance.CurrentGameState.GetType().Name);
			var knight = manager.PlayerControllers.OfType<MinifigAPControllerFrontEnd>().Single();
			var wizard = manager.EnemyControllers.Single();
			Assert.Equal(GameWorld.Knight, knight.StoreId);
			Assert.Equal(GameWorld.Wizard, wizard.StoreId);
			// The enemy's turn, taken by its AI: the knight is hit, and his own turn follows once the clips play out.
			Assert.Same(wizard, manager.Attacker);
			FramesUntil(() => manager.State == ActionPhaseManager.ActionPhaseState.Ticking && manager.Attacker == knight);
			Assert.InRange(knight.HealthPercentage, 0.01f, 0.99f);
			// The player's pick, as the ability button's tap makes it.
			manager.UseAbility(knight, knight.AbilitiesComponent.Abilities.Single());
			Assert.Equal(ActionPhaseManager.ActionPhaseState.AnimatingAbility, manager.State);
			Assert.True(manager.Context.LastTurnReport.Effects[wizard].Damage >= wizard.HP);
			// Its clips play out: the wizard's death ends, and the knight's next turn begins.
			FramesUntil(() => manager.State == ActionPhaseManager.ActionPhaseState.Ticking && manager.CurrentTurn != null);
			Assert.True(wizard.HP <= 0);
			Assert.Same(knight, manager.Attacker);
			// The knight strikes again: that turn's end finds no enemy left and declares the victory.
			manager.UseAbility(knight, knight.AbilitiesComponent.Abilities.Single());
			FramesUntil(() => manager.State == ActionPhaseManager.ActionPhaseState.Ending);
			Assert.Equal(ActionPhaseManager.ActionPhaseState.Ending, manager.State);
			// The victory cutscene's clip ends: the battle's reward is given to the profile (and the complete-tutorial-battle request sent).
			FramesUntil(() => PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency") > 0);
			Assert.Equal(40, PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency"));
		}

		// Without a cinematic intro, the players' entrance leads to the battle's beginning, which makes the speed and
		// settings button usable.
		[Fact]
		public void StandardEntranceLeadsToTheBeginningThatEnablesTheSettingsButton()
		{
			var manager = Launch();
			FramesUntil(() => manager.CurrentTurn != null);
			Assert.True(manager.mCallSettingBtn);
		}

		// The strike played as an ultimate whose cinematic template holds no main character node: it ends without one, so the
		// wizard's turn ends and the knight's follows.
		[Fact]
		public void UltimateWhoseTemplateLacksTheMainCharacterNodeStillEndsTheTurn()
		{
			game.Write("Ultimates/plain.tx", "{Type:'GameObject',Name:'Plain'}");
			var manager = Launch("{Type:'UltimateAbilityController',Values:{AnimationTemplate:'Ultimates/plain.tx'}}");
			FramesUntil(() => manager.CurrentTurn != null);
			var knight = manager.PlayerControllers.Single();
			Assert.NotSame(knight, manager.Attacker);
			FramesUntil(() => manager.State == ActionPhaseManager.ActionPhaseState.Ticking && manager.Attacker == knight);
			Assert.Same(knight, manager.Attacker);
			Assert.False(manager.mAnimateAbility);
			// The hit's damage digits appear on UI timers of real time, which outlive this world: let them run out here.
			var shown = System.Diagnostics.Stopwatch.StartNew();
			FramesUntil(() => shown.ElapsedMilliseconds > 200);
		}

		[Fact]
		public void BattleWithAnEmptyTeamIsRefusedByInit()
		{
			var manager = Launch();
			game.Frames(1);
			ActionPhaseDataManager.Instance.SetCurrentTutorialBattle(new System.Collections.Generic.List<MinifigData>(), Battle);
			var log = new StringWriter();
			var stderr = Console.Error;
			Console.SetError(log);
			try { manager.Init(); }
			finally { Console.SetError(stderr); }
			Assert.Contains("Cannot start the action phase with no Minifigs assigned", log.ToString());
			Assert.Empty(manager.PlayerControllers);
		}

		// The scene's lights: an active atmosphere light whose height fog texture path is cleared unbinds the texture it disposes.
		[Fact]
		public void ClearedHeightFogPathUnbindsTheDisposedTexture()
		{
			game.Write("Textures/fog.tga", "");
			game.World.WorldComponents.AddComponent("Game.LightManagerGameComponent");
			var light = game.World.CreateObject(game.World.Root, "Atmosphere").AddComponent<AtmosphereLightGameComponent>();
			light.HeightFogTextureFile = "Textures/fog.tga";
			Assert.Same(light.heightFogTexture, Material.GetGlobalParameter("HeightFogTexture").GetTexture());
			light.HeightFogTextureFile = "";
			Assert.Null(Material.GetGlobalParameter("HeightFogTexture").GetTexture());
		}

		// A camera on a screen off its target aspect, where its FOV's axis is the short one: a vertical FOV on a screen
		// narrower than the target, a horizontal one on a screen wider; the FOV grows so the target's other extent stays in view.
		[Theory]
		[InlineData(CameraComponent.FOVModeType.VERTICAL, 1.25f)]
		[InlineData(CameraComponent.FOVModeType.HORIZONTAL, 0.8f)]
		public void FOVGrowsOnAScreenOffTheTargetAspect(CameraComponent.FOVModeType mode, float targetToScreenAspect)
		{
			var holder = game.World.CreateObject(game.World.Root, "Camera Holder");
			var camera = holder.AddComponent<CameraComponent>();
			camera.FOVMode = mode;
			var modifier = holder.AddComponent<CameraFOVModifier>();
			modifier.TargetAspectRatio = targetToScreenAspect * RenderTarget.ScreenRenderTarget.Width / RenderTarget.ScreenRenderTarget.Height;
			modifier.RecalculateFOV();
			Assert.Equal(1.25 * Math.Tan(Math.PI / 6), Math.Tan(camera.FOV.Radians / 2), 3);
		}
	}
}
