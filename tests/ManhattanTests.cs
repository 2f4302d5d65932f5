/*
 * Runs the asset manager end to end against a catalog folder built under a fresh temporary
 * directory, which Dispose deletes after each test. Tests build the catalog and settings with
 * CatalogSettings, initialize a manager, then call Update so the manager's results reach its
 * callbacks before anything is asserted. RecordingStrategy and RecordingObserver keep what those
 * callbacks report, such as versions and error codes, for the assertions. Installations are made
 * from a selector and a new DefaultInstallationStrategy, then started and pumped by Run until they
 * finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Manhattan;
using Xunit;

namespace Tests
{
	public class ManhattanTests : IDisposable
	{
		/// <summary>
		/// Keeps the version from a successful initialization and the result code from a failed
		/// one, and does nothing on the update-check and switch callbacks.
		/// </summary>
		class RecordingStrategy : AssetManagerStrategy
		{
			/// <summary>
			/// Both fields stay null until their callback runs, so a null Version shows that
			/// initialization never succeeded.
			/// </summary>
			public uint? Version;
			public ResultCode? Error;
			public override void OnInitializationOk(InitializedContext i_context) { Version = i_context.Version; }
			public override void OnInitializationError(InitializationErrorContext i_context) { Error = i_context.Result.Code; }
			public override void OnUpdateCheckOk(UpdateContext i_context) { }
			public override void OnUpdateCheckError(UpdateErrorContext i_context) { }
			public override void OnSwitchedToUpdateOk(SwitchedToUpdateContext i_context) { }
			public override void OnSwitchedToUpdateError(SwitchedToUpdateErrorContext i_context) { }
		}

		/// <summary>
		/// Collects, in call order, each version reported by an initialization or by a switch to an
		/// update, so a test can check the whole sequence.
		/// </summary>
		class RecordingObserver : Game.IAssetManagerObserver
		{
			public readonly List<uint> Versions = new List<uint>();
			public void OnManhattanInitializationOk(uint version) { Versions.Add(version); }
			public void OnSwitchedToUpdateOk(uint version) { Versions.Add(version); }
			public void OnTocUnavailable(Result result) { }
			public void OnInitializationError(Result result) { }
			public void OnSwitchToUpdateError(Result result) { }
		}

		/// <summary>
		/// xUnit builds a new instance for each test, so the GUID, in "N" form without hyphens,
		/// gives every test its own folder.
		/// </summary>
		readonly string mRoot = Path.Combine(Path.GetTempPath(), "manhattan-" + Guid.NewGuid().ToString("N"));
		readonly RecordingStrategy mStrategy = new RecordingStrategy();

		public void Dispose()
		{
			// The recursive delete removes the catalog, temp and installation folders together;
			// Directory.Delete throws if mRoot was never created.
			Directory.Delete(mRoot, true);
		}

		// The catalog is a local folder standing in for the download server; Settings.PandoraUrl names it.
		AssetManager Initialized(string installationFolder = null, params string[] files)
		{
			// Initialize must accept the settings, and the one Update that follows lets the
			// initialization callback run before the caller looks at mStrategy.
			AssetManager manager = new AssetManager(mStrategy);
			Assert.True(manager.Initialize(CatalogSettings(installationFolder, files)).IsSucceeded);
			manager.Update();
			return manager;
		}

		Settings CatalogSettings(string installationFolder, params string[] files)
		{
			// CreateDirectory returns the existing folder if there is one; each file holds its own
			// name plus ten 'x', so "maps.pak" holds 18 characters and is never empty.
			string catalog = Directory.CreateDirectory(Path.Combine(mRoot, "catalog")).FullName;
			foreach (string file in files)
				File.WriteAllText(Path.Combine(catalog, file), file + new string('x', 10));
			return new Settings
			{
				PandoraUrl = "file://" + catalog,
				TempFolder = Path.Combine(mRoot, "temp"),
				InstallationFolder = installationFolder ?? Path.Combine(mRoot, "installed"),
			};
		}

		/// <summary>
		/// Update is called at most ten times and stops early once IsFinished is true; the
		/// installation comes back even when it is unfinished, so callers check its outcome
		/// themselves.
		/// </summary>
		static Installation Run(AssetManager manager, Installation installation)
		{
			Assert.True(installation.Start().IsSucceeded);
			for (int i = 0; i < 10 && !installation.IsFinished; i++)
				manager.Update();
			return installation;
		}

		[Fact]
		public void AssetManagerInitializesFromTheCatalogAndListsItsAssets()
		{
			AssetManager manager = Initialized(null, "maps.pak", "music.pak");

			Assert.NotNull(mStrategy.Version);
			Assert.Null(mStrategy.Error);
			// Asset names are the catalog file names without ".pak", and both are listed here in
			// this order.
			Assert.Equal(new[] { "maps", "music" }, manager.GetAssets(CommonAssetSelector.All).Select(a => a.Name));
			Assert.All(manager.GetAssets(CommonAssetSelector.All), a => Assert.False(a.IsInstalled));
		}

		[Fact]
		public void InstallationOfSelectedAssetsReportsStartProgressAndFinish()
		{
			AssetManager manager = Initialized(null, "maps.pak", "music.pak", "intro.pak");
			// The selector leaves out "intro", so only two of the three catalog assets are queued.
			Installation installation = manager.CreateInstallation(SchedulingPolicy.PushBack, a => a.Name != "intro", new DefaultInstallationStrategy());
			List<string> started = new List<string>();
			List<double> progress = new List<double>();
			bool? succeeded = null;
			installation.OnStarted += (s, e) => started.AddRange(e.Context.Select(a => a.Name));
			installation.OnProgress += (s, e) => progress.Add(e.Progress.PercentageComplete);
			installation.OnFinished += (s, e) => succeeded = e.IsSucceeded;

			Run(manager, installation);

			Assert.Equal(new[] { "maps", "music" }, started);
			Assert.Equal(100.0, progress.Last());
			// A first value below 100 together with a last value of 100 means progress was
			// reported at least once before completion.
			Assert.True(progress.First() < 100.0);
			Assert.True(succeeded);
			Assert.Equal(new[] { "maps", "music" }, manager.GetAssets(a => a.IsInstalled).Select(a => a.Name));
			Assert.True(File.Exists(Path.Combine(mRoot, "installed", "maps.pak")));
		}

		[Fact]
		public void InitializationWithAMissingCatalogIsReportedToTheStrategy()
		{
			AssetManager manager = new AssetManager(mStrategy);
			// No catalog is made in this test, so mRoot is created here for Dispose to find and
			// delete.
			Directory.CreateDirectory(mRoot);
			// The return value of Initialize is not checked; the failure is asserted through the
			// strategy after Update.
			manager.Initialize(new Settings { PandoraUrl = Path.Combine(mRoot, "nowhere") });
			manager.Update();

			Assert.Equal(ResultCode.ErrorInvalidPandoraURL, mStrategy.Error);
			Assert.Null(mStrategy.Version);
		}

		[Fact]
		public void AnInstallationStrategyServesOneInstallationOnly()
		{
			AssetManager manager = Initialized(null, "maps.pak");
			InstallationStrategy strategy = new DefaultInstallationStrategy();
			manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.All, strategy);

			// The first CreateInstallation took this strategy, so passing it again must throw.
			Assert.Throws<InvalidOperationException>(() => manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.All, strategy));
		}

		[Fact]
		public void DisposedAssetManagerRefusesCallsAndDisposesOnce()
		{
			AssetManager manager = Initialized(null, "maps.pak");
			manager.Dispose();
			// A second Dispose must return without throwing, or the test fails here.
			manager.Dispose();

			Assert.Throws<NullReferenceException>(() => manager.Update());
		}

		[Fact]
		public void InstalledFilePathLongerThanTheFirstBufferComesBackWhole()
		{
			// Seven segments of 60 'd' joined by six '/' add 426 characters under mRoot, which
			// keeps the path above the 384 asserted below.
			string deep = Path.Combine(mRoot, string.Join("/", Enumerable.Repeat(new string('d', 60), 7)));
			AssetManager manager = Initialized(deep, "maps.pak");
			Run(manager, manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.All, new DefaultInstallationStrategy()));

			string path = manager.GetAssets(CommonAssetSelector.All).Single().InstalledFilePath;
			Assert.True(path.Length > 384);
			Assert.Equal(Path.Combine(deep, "maps.pak"), path);
		}

		[Fact]
		public void AnAssetMissingFromTheCatalogFailsTheInstallation()
		{
			AssetManager manager = Initialized(null, "maps.pak");
			// The file is deleted after initialization, so the asset is still listed but the
			// catalog no longer has it when the installation runs.
			File.Delete(Path.Combine(mRoot, "catalog", "maps.pak"));
			Installation installation = manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.All, new DefaultInstallationStrategy());
			ResultCode? code = null;
			// Success is recorded as OK, so code stays null only if OnFinished never runs.
			installation.OnFinished += (s, e) => code = e.IsFailed ? e.Result.Code : ResultCode.OK;

			Run(manager, installation);

			Assert.Equal(ResultCode.ErrorAssetNotFoundOnServer, code);
			Assert.False(manager.GetAssets(CommonAssetSelector.All).Single().IsInstalled);
		}

		// The game's strategy asks for an update check once initialized and switches to a newer catalog;
		// the catalog's version is its folder's modification time.
		[Fact]
		public void TheGameStrategySwitchesToANewerCatalogFoundByTheUpdateCheck()
		{
			RecordingObserver observer = new RecordingObserver();
			string catalog = Path.Combine(mRoot, "catalog");
			DateTime first = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			AssetManager manager = new AssetManager(new Game.DLCAssetManagerStrategy(observer));
			Settings settings = CatalogSettings(null, "maps.pak");
			// The time is set after CatalogSettings writes its files, because writing into the
			// folder changes its modification time.
			Directory.SetLastWriteTimeUtc(catalog, first);
			manager.Initialize(settings);
			manager.Update();
			File.WriteAllText(Path.Combine(catalog, "music.pak"), "music");
			// Writing music.pak changed the folder's time, so the newer time is set afterwards;
			// one hour later gives a version 3600 higher.
			Directory.SetLastWriteTimeUtc(catalog, first.AddHours(1));
			// These two further Update calls give the strategy's update check and its switch to
			// the newer catalog time to run before the assertions.
			manager.Update();
			manager.Update();

			uint version = (uint)new DateTimeOffset(first).ToUnixTimeSeconds();
			Assert.Equal(new[] { version, version + 3600 }, observer.Versions);
			Assert.Equal(new[] { "maps", "music" }, manager.GetAssets(CommonAssetSelector.All).Select(a => a.Name));
		}

		// An installed pack is a zip that the engine mounts as DLCManager does, then reads files from.
		[Fact]
		public void AnInstalledPackIsMountedAndReadThroughGlfStream()
		{
			// No catalog files are passed here; the zip is written straight into the catalog as
			// maps.pak.
			Settings settings = CatalogSettings(null);
			using (ZipArchive zip = ZipFile.Open(Path.Combine(mRoot, "catalog", "maps.pak"), ZipArchiveMode.Create))
			using (StreamWriter entry = new StreamWriter(zip.CreateEntry("maps/castle.txt").Open()))
				entry.Write("castle");
			AssetManager manager = new AssetManager(mStrategy);
			manager.Initialize(settings);
			manager.Update();
			Run(manager, manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.All, new DefaultInstallationStrategy()));

			// GlfStream is static, so the zip pushed here is popped in the finally block below and
			// later tests do not read from it.
			Ixtarex.Engine.GlfStream.AddZipPath(Game.AssetManagerExt.GetAssetByName(manager, "maps").InstalledFilePath);
			try
			{
				Assert.Equal("castle", Ixtarex.Engine.GlfStream.ReadAllText("maps/castle.txt"));
			}
			finally
			{
				Ixtarex.Engine.GlfStream.PopZip();
			}
		}

		// With no catalog version yet, an update check that fails for another cause than a slow connection
		// reports the catalog unavailable and does not ask again.
		[Fact]
		public void TheGameStrategyStopsCheckingWhenTheCatalogCannotBeReadAndNoVersionExists()
		{
			AssetManager manager = new AssetManager(new Game.DLCAssetManagerStrategy(new RecordingObserver()));
			Settings settings = CatalogSettings(null);
			// Setting the time to the Unix epoch makes the catalog version zero.
			Directory.SetLastWriteTimeUtc(Path.Combine(mRoot, "catalog"), DateTime.UnixEpoch);
			manager.Initialize(settings);
			manager.Update();
			// The catalog holds no files, so a non-recursive delete removes it and the next check
			// cannot read it.
			Directory.Delete(Path.Combine(mRoot, "catalog"));
			manager.Update();

			Assert.False(manager.IsCheckingUpdate());
		}
	}
}
