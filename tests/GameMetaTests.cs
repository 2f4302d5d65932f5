// Tests of 001_Game's meta side: game states, town square, store, gacha, guilds, PvP, inbox,
// achievements, tutorials, cheats, DLC, tracking, online managers, the profile and UI controllers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Game;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	[Collection("GameApplication")]
	public class GameMetaTests : IDisposable
	{
		readonly string root;
		readonly GameApplication app;

		public GameMetaTests()
		{
			root = Path.Combine(Path.GetTempPath(), "GameMetaTests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "data", "Design"));
			Directory.CreateDirectory(Path.Combine(root, "data", "Json"));
			app = new GameApplication(root);
			GlfStream.DataPath = Path.Combine(root, "data");
			app.AddSystem(typeof(GameDefinitionSystem));
			app.CreatePendingSystems();
		}

		public void Dispose()
		{
			app.Dispose();
			Directory.Delete(root, true);
		}

		/// <summary>The profile and its database, as the game's globals hold them (meta sheet in the engine's table-file form).</summary>
		PlayerProfile Profile(string meta = "[ItemCategories]\nStoreId\tCategory\n")
		{
			File.WriteAllText(Path.Combine(root, "data", "Design", "Meta.xlsx"), meta);
			var db = app.World.WorldComponents.AddComponent<GameDatabase>();
			db.MetaDatabasePath = "Design/Meta.xlsx";
			app.World.WorldComponents.AddComponent<TorNetServerManager>();
			return app.World.WorldComponents.AddComponent<PlayerProfile>();
		}

		void Frames(int n = 3)
		{
			for (int i = 0; i < n; i++)
				app.Update(Time.FromSeconds(1 / 60f));
		}

		class ProbeState : GameState
		{
			public readonly List<string> Log;
			readonly string name;
			public ProbeState(string name, List<string> log) { this.name = name; Log = log; }
			protected override void OnStateStarted() { base.OnStateStarted(); Log.Add(name + ".start"); }
			protected override void OnStateResumed() { base.OnStateResumed(); Log.Add(name + ".resume"); }
			protected override void OnStateSuspended() { base.OnStateSuspended(); Log.Add(name + ".suspend"); }
			protected override void OnStateStopped() { base.OnStateStopped(); Log.Add(name + ".stop"); }
		}
		class OtherState : ProbeState { public OtherState(List<string> log) : base("other", log) { } }

		[Fact]
		public void GameStateManagerSuspendsTheTopStateAndResumesItWhenTheNextPops()
		{
			app.World.WorldComponents.AddComponent<TorNetServerManager>();
			app.World.CreateObject(app.World.Root, "States").AddComponent<GameStateManagerComponent>();
			var states = GameStateManager.Instance;
			var log = new List<string>();
			var town = new ProbeState("town", log);
			states.SetCurrentState(town);
			var other = states.GoToState(new OtherState(log));
			Assert.Same(other, states.CurrentGameState);

			states.PopState();

			Assert.Same(town, states.CurrentGameState);
			Assert.Equal(new[] { "town.start", "town.resume", "town.suspend", "other.start", "other.resume",
				"other.suspend", "other.stop", "town.resume" }, log);
			// The base state is never popped by PopUntilState, and one instance can't be pushed twice.
			states.PopUntilState<OtherState>();
			Assert.Same(town, states.CurrentGameState);
			Assert.Null(states.GoToState(town) == town ? null : town);
		}

		[Fact]
		public void PvpRankFallsIntoItsTierAndTitle()
		{
			Assert.Equal(1, PvpTierUtils.GetTierFromRank(1));
			Assert.Equal(4, PvpTierUtils.GetTierFromRank(4));
			Assert.Equal(6, PvpTierUtils.GetTierFromRank(75));
			Assert.Equal(12, PvpTierUtils.GetTierFromRank(50000));
			Assert.Equal("PVP.TIER_TITLE_SILVER_2", PvpTierUtils.GetTierTitle(8));
			Assert.Equal(100, PvpTierUtils.GetMaxRankForTier(6));
		}

	}
}
