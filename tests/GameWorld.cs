// A small game world for the tests of the game's jobs: a GameApplication
// rooted at a temporary folder that holds a copy of the shipped data folder (the game definition, data/Game.game,
// and the online config it names), so the definition holds the shipped components; the world globals that the
// game's scenes hold, added to the world as a scene adds them; and small tables written in the engine's table form:
// 2 figures, 1 set, the cost and default tables.
using System;
using System.IO;
using Game;
using Ixtarex.Engine;

namespace Tests
{
	public sealed class GameWorld : IDisposable
	{
		public const string Knight = "fig_knight", Wizard = "fig_wizard", Castle = "set_castle";

		public readonly string Root;
		public GameApplication App { get; private set; }
		public World World => App.World;
		public string Data => Path.Combine(Root, "data");

		/// <summary>The meta sheet: items, progression costs, defaults, a gacha box and its loot tables.</summary>
		public const string MetaSheet =
			"[Minifigs]\nStoreId\tLocSingular\tStartingRank\n" + Knight + "\tKnight\t1\n" + Wizard + "\tWizard\t2\n" +
			"[Sets]\nStoreId\tLocSingular\n" + Castle + "\tCastle\n" +
			"[Currencies]\nStoreId\tLocSingular\nSoftCurrency\tCoins\nHardCurrency\tGems\nPaidHardCurrency\tGems\nMinifigXP\tXP\nEnergy\tEnergy\nBinEnergy\tEnergy\n" +
			"[ExperienceTable]\nLevel\tExperience\n2\t100\n3\t250\n" +
			"[LevelUpCostTable]\nLevel\tCost\n2\t50\n3\t120\n" +
			"[MinifigShardTable]\nRank\tShards\n1\t10\n2\t20\n3\t40\n" +
			"[MinifigRankUpCostTable]\nRank\tCost\n1\t0\n2\t300\n3\t600\n" +
			"[SetShardTable]\nRank\tShards\n1\t5\n2\t10\n" +
			"[SetRankUpCostTable]\nRank\tCost\n1\t0\n2\t200\n" +
			"[DefaultInventory]\nItem\tAmount\nSoftCurrency\t500\nEnergy\t10\n" +
			"[DefaultMinifigs]\nStoreId\n" + Knight + "\n" +
			"[DefaultLegoSets]\nStoreId\n" + Castle + "\n" +
			"[DefaultDailyStreak]\nDay\tItem\tAmount\tIsKeyItem\n1\tSoftCurrency\t100\tfalse\n2\tHardCurrency\t5\tfalse\n" +
			"[RegularTimerRefreshTimes]\nDailyLogin\tFreeEnergy\tFreeBinEnergy\tCoppaStoreCapReset\tCoppaEnergyCapReset\tRefreshPriceMatrixReset\tArenaAttemptsLimit\tFreeBlindBagLimit\n06:00:00\t06:00:00\t06:00:00\t06:00:00\t06:00:00\t06:00:00\t06:00:00\t06:00:00\n" +
			"[IntervalTimerRefreshIntervals]\nTimerId\tIntervalLength\nPeriodicEnergyRegen\t3600\nPeriodicBinEnergyRegen\t3600\nFreeEnergyExpiration\t3600\nFreeBinEnergyExpiration\t3600\nBlindBagRewards_Free\t3600\nArenaAttemptCooldown\t3600\nArenaBattleCountdown\t3600\nCoppaStoreCapReset\t3600\nCoppaEnergyCapReset\t3600\nRefreshPriceMatrixReset\t3600\n" +
			"[Gear]\nStoreId\n" +
			"[BlindBagRewards_Common]\nIsGoldenReward\tPercent\tRewardTable\nfalse\t1\tCommonLoot\n" +
			"[CommonLoot]\nId\tWeight\tQuantity\tMultiplierMin\tMultiplierMax\tVFX\nSoftCurrency\t3\t10\t1\t2\t0\nRareLoot\t1\t1\t1\t1\t0\n" +
			"[RareLoot]\nId\tWeight\tQuantity\tMultiplierMin\tMultiplierMax\tVFX\n" + Wizard + "\t1\t5\t1\t1\t0\n";

		public GameWorld()
		{
			Root = Path.Combine(Path.GetTempPath(), "GameWorld_" + Guid.NewGuid().ToString("N"));
			CopyFolder(ShippedData(), Data);
			Write("Design/Meta.xlsx", MetaSheet);
			Write("Design/Minifigs/" + Knight + ".xlsx", "[Tags]\nTag\nhero\n");
			Write("Design/Minifigs/" + Wizard + ".xlsx", "[Tags]\nTag\nmage\n");
			Write("Design/Sets/" + Castle + ".xlsx", "[Tags]\nTag\nmedieval\n[Rewards]\nItem\tAmount\tWeight\tIsKeyItem\tPointsOfInterest\nSoftCurrency\t50\t1\tfalse\t0\n");
			// The machine's DLC catalogue (README: GAME_ASSETS_DIR), where the pandora URL of this machine is read: the file map alone.
			Pack(Path.Combine(Root, "dlc", "dlcfilemap"), "dlcFileMap.json", "{contents:{}}");
			setenv("GAME_ASSETS_DIR", Path.Combine(Root, "dlc"), 1);
			// The native cache folder (README: $TMPDIR), where the game installs its DLC, and the documents folder ($HOME), where it
			// stages them: this world's own, so no test reads another's install.
			setenv("TMPDIR", Path.Combine(Root, "cache"), 1);
			setenv("HOME", Path.Combine(Root, "home"), 1);
			App = new GameApplication(Root);
			App.Start();
		}

		[System.Runtime.InteropServices.DllImport("libc")]
		static extern int setenv(string name, string value, int overwrite);

		/// <summary>A zip pack holding one text file, as the DLC catalogue holds its packs.</summary>
		public static void Pack(string path, string entry, string text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (var zip = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Create))
			using (var writer = new StreamWriter(zip.CreateEntry(entry).Open()))
				writer.Write(text);
		}

		public void Dispose()
		{
			App.Dispose();
			Directory.Delete(Root, true);
		}

		/// <summary>The game started again on this machine: a new application on the same root, whose cache folder keeps its installs.</summary>
		public void Restart()
		{
			App.Dispose();
			App = new GameApplication(Root);
			App.Start();
		}

		/// <summary>A file under the data folder.</summary>
		public void Write(string path, string text)
		{
			string full = Path.Combine(Data, path);
			Directory.CreateDirectory(Path.GetDirectoryName(full));
			File.WriteAllText(full, text);
		}

		/// <summary>The world's global component of type T, added as a scene adds it when not there yet.</summary>
		public T Global<T>() where T : Component => World.AddGlobalComponent<T>();

		/// <summary>The meta globals the town scene holds: the database on the meta sheet, the server link, the profile and the managers.</summary>
		public PlayerProfile Meta()
		{
			Global<GameDatabase>().MetaDatabasePath = "Design/Meta.xlsx";
			Global<TorNetServerManager>();
			Global<EventManager>();
			Global<NotificationManagerComponent>();
			Global<Game.Components.PNController>();
			World.CreateObject(World.Root, "States").AddComponent<GameStateManagerComponent>();
			var profile = Global<PlayerProfile>();
			World.CreateObject(World.Root, "Tutorials").AddComponent<TutorialManager>();
			World.CreateObject(World.Root, "Battle").AddComponent<ActionPhaseDataManager>();
			World.CreateObject(World.Root, "Tracking").AddComponent<LegoTrackingManager>().Init();
			Global<GameSoundManager>();
			Global<Game.Components.StoreManagerComponent>();
			Global<MinifigManagerComponent>();
			Global<LegoSetManagerComponent>();
			Global<AchievementManager>();
			return profile;
		}

		/// <summary>The meta globals, a frame later a profile loaded as the server's profile push loads it (server time first), holding these inventory items (JSON).</summary>
		public PlayerProfile Profile(string items = "{}")
		{
			var profile = Meta();
			Frames(1);
			ServerTimeManager.GetInstance().Initialize(DateTime.SpecifyKind(DateTime.UtcNow, DateTimeKind.Utc));
			profile.Deserialize(Newtonsoft.Json.Linq.JObject.Parse("{inventory:{items:" + items + "},timers:{Offset:0,EndTimes:{}}}"));
			return profile;
		}

		/// <summary>The link to the game server started as the loading state starts it, once Gaia's init is done; run until Running.</summary>
		public TorNetServerManager Online()
		{
			Until(() => OizysManager.Instance.GaiaInitTask);
			Global<LegoSWFComponent>();
			Global<DLCManager>();
			var server = TorNetServerManager.Instance;
			server.Init();
			for (int i = 0; i < 200 && !server.IsInReadyState(); i++)
				Frames(1);
			return server;
		}

		/// <summary>
		/// Starts the game's async call as a frame would start it (the application's context current, so its awaits resume
		/// on frames), then runs frames until it is done (the server stand-in answers from the link's update); its result.
		/// </summary>
		public T Until<T>(Func<System.Threading.Tasks.Task<T>> start)
		{
			System.Threading.Tasks.Task<T> task;
			using (App.Context.Scope())
				task = start();
			for (int i = 0; i < 200 && !task.IsCompleted; i++)
				Frames(1);
			if (!task.IsCompleted)
				throw new TimeoutException("not done after 200 frames");
			return task.Result;
		}

		/// <summary>Update frames, as the engine runs them.</summary>
		public void Frames(int n = 3)
		{
			for (int i = 0; i < n; i++)
				App.Update(Time.FromSeconds(1 / 60f));
		}

		/// <summary>The repository's data folder (next to this file's tests folder).</summary>
		static string ShippedData([System.Runtime.CompilerServices.CallerFilePath] string self = "")
			=> Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(self)), "data");

		static void CopyFolder(string from, string to)
		{
			Directory.CreateDirectory(to);
			if (!Directory.Exists(from))
				return;
			foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, Path.GetRelativePath(from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
		}
	}
}
