using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Manhattan;
using Xunit;

namespace Tests
{
	public class ManhattanTests : IDisposable
	{
		class RecordingStrategy : AssetManagerStrategy
		{
			public uint? Version;
			public ResultCode? Error;
			public override void OnInitializationOk(InitializedContext i_context) { Version = i_context.Version; }
			public override void OnInitializationError(InitializationErrorContext i_context) { Error = i_context.Result.Code; }
			public override void OnUpdateCheckOk(UpdateContext i_context) { }
			public override void OnUpdateCheckError(UpdateErrorContext i_context) { }
			public override void OnSwitchedToUpdateOk(SwitchedToUpdateContext i_context) { }
			public override void OnSwitchedToUpdateError(SwitchedToUpdateErrorContext i_context) { }
		}

		readonly string mRoot = Path.Combine(Path.GetTempPath(), "manhattan-" + Guid.NewGuid().ToString("N"));
		readonly RecordingStrategy mStrategy = new RecordingStrategy();

		public void Dispose()
		{
			Directory.Delete(mRoot, true);
		}

		// The catalog is a local folder standing in for the download server; Settings.PandoraUrl names it.
		AssetManager Initialized(string installationFolder = null, params string[] files)
		{
			string catalog = Directory.CreateDirectory(Path.Combine(mRoot, "catalog")).FullName;
			foreach (string file in files)
				File.WriteAllText(Path.Combine(catalog, file), file + new string('x', 10));
			AssetManager manager = new AssetManager(mStrategy);
			Settings settings = new Settings
			{
				PandoraUrl = "file://" + catalog,
				TempFolder = Path.Combine(mRoot, "temp"),
				InstallationFolder = installationFolder ?? Path.Combine(mRoot, "installed"),
			};
			Assert.True(manager.Initialize(settings).IsSucceeded);
			manager.Update();
			return manager;
		}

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
			Assert.Equal(new[] { "maps", "music" }, manager.GetAssets(CommonAssetSelector.All).Select(a => a.Name));
			Assert.All(manager.GetAssets(CommonAssetSelector.All), a => Assert.False(a.IsInstalled));
		}

		[Fact]
		public void InstallationOfSelectedAssetsReportsStartProgressAndFinish()
		{
			AssetManager manager = Initialized(null, "maps.pak", "music.pak", "intro.pak");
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
			Assert.True(progress.First() < 100.0);
			Assert.True(succeeded);
			Assert.Equal(new[] { "maps", "music" }, manager.GetAssets(a => a.IsInstalled).Select(a => a.Name));
			Assert.True(File.Exists(Path.Combine(mRoot, "installed", "maps.pak")));
		}

		[Fact]
		public void InitializationWithAMissingCatalogIsReportedToTheStrategy()
		{
			AssetManager manager = new AssetManager(mStrategy);
			Directory.CreateDirectory(mRoot);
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

			Assert.Throws<InvalidOperationException>(() => manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.All, strategy));
		}

		[Fact]
		public void DisposedAssetManagerRefusesCallsAndDisposesOnce()
		{
			AssetManager manager = Initialized(null, "maps.pak");
			manager.Dispose();
			manager.Dispose();

			Assert.Throws<NullReferenceException>(() => manager.Update());
		}

		[Fact]
		public void InstalledFilePathLongerThanTheFirstBufferComesBackWhole()
		{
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
			File.Delete(Path.Combine(mRoot, "catalog", "maps.pak"));
			Installation installation = manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.All, new DefaultInstallationStrategy());
			ResultCode? code = null;
			installation.OnFinished += (s, e) => code = e.IsFailed ? e.Result.Code : ResultCode.OK;

			Run(manager, installation);

			Assert.Equal(ResultCode.ErrorAssetNotFoundOnServer, code);
			Assert.False(manager.GetAssets(CommonAssetSelector.All).Single().IsInstalled);
		}
	}
}
