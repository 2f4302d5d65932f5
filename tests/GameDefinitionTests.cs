/*
 * Checks that the game definition system builds the expected start components and starts the
 * online manager, using a headless application over a temporary copy of the shipped data folder.
 * Dispose shuts the application down before deleting that copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests
{
	[Collection("GameApplication")]
	public class GameDefinitionTests : IDisposable
	{
		/// <summary>
		/// A new Guid per test instance gives every run its own folder.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), "GameDefinitionTests_" + Guid.NewGuid().ToString("N"));
		readonly GameApplication app;

		public GameDefinitionTests()
		{
			// The repo's shipped data folder (beside this tests folder), copied as the application's data folder.
			string data = Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "data");
			foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(root, "data", Path.GetRelativePath(data, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			app = new GameApplication(root, new[] { "-headless" });
		}

		/// <summary>
		/// CallerFilePath fills in this source file's compile-time path, so the data folder is
		/// found beside the sources.
		/// </summary>
		static string ThisFile([CallerFilePath] string path = null) => path;

		public void Dispose()
		{
			app.Dispose();
			Directory.Delete(root, true);
		}

		[Fact]
		public void ShippedDefinitionHoldsTheStartComponentsAndStartsTheOnlineManager()
		{
			app.AddSystem(typeof(GameDefinitionSystem));
			app.CreatePendingSystems();

			Type[] expected = { typeof(GameDefinitionComponent), typeof(LevelsComponent), typeof(OizysManager), typeof(OizysUpdater),
				typeof(ServerTimeManager), typeof(SNSManager), typeof(DeviceOptionsManager), typeof(GlobalInitComponent),
				typeof(CrashlyticsCRMSwitcher), typeof(LowEndTagsManager), typeof(LODPresetOptionsApplier) };
			// Except only checks that every expected type is present; extra or repeated components
			// still pass.
			Assert.Empty(expected.Except(app.GameDefinition.Components.Select(c => c.GetType())));

			OizysManager oizys = OizysManager.Instance;
			// Ten frames of 1/60 s give the init tasks about 0.17 s of game time.
			for (int i = 0; i < 10; i++)
				app.Update(Time.FromSeconds(1 / 60f));
			Assert.True(oizys.OnlineSystemInitTask.IsCompletedSuccessfully);
			Assert.True(oizys.GaiaInitTask.IsCompletedSuccessfully);
			Assert.Equal(lannelia.GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL, oizys.GaiaInitTask.Result);
		}
	}
}
