/*
 * Exercises the online systems layer on its own: each test builds a fresh OnlineSystemManager from
 * the UTF-8 bytes of a JSON settings text and takes systems from it with GetSystem. Tests that
 * wait for answers call RegisterCallbacks and InitializeBridge, attach observers, and then run
 * Update, which delivers the answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using lannelia;
using Xunit;

namespace Tests
{
	public class LanneliaTests
	{
		/// <summary>
		/// Only a GameConfig section is given; a key missing from it, such as EveLink, reads back
		/// as null.
		/// </summary>
		const string kCreationSettings = "{ \"GameConfig\": { \"ClientID\": \"1234:5678:1.2.0:android\", \"Version\": \"1.2.0\", \"DLCProfile\": \"hd\", \"Platform\": \"android\", \"UseFedOnCloud\": true, \"CrmRefreshPeriod\": 300 } }";

		[Fact]
		public void OnlineSystemManagerHandsOutItsSystems()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));

			GaiaSystem gaia = manager.GetSystem<GaiaSystem>();
			ManhattanSystem manhattan = manager.GetSystem<ManhattanSystem>();

			Assert.Equal("lannelia.GaiaSystem", gaia.GetName());
			Assert.Equal("lannelia.ManhattanSystem", manhattan.GetName());
			Assert.NotEqual(gaia.GetCPlusPlusInstance(), IntPtr.Zero);
		}

		[Fact]
		public void ManhattanSystemSelectsAndSortsEveryCatalogAsset()
		{
			string catalog = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lannelia-" + Guid.NewGuid().ToString("N"))).FullName;
			// A fresh temporary folder with three files serves as the catalogue; its unique name
			// keeps repeated runs apart.
			foreach (string name in new[] { "intro", "maps", "music" })
				File.WriteAllText(Path.Combine(catalog, name + ".pak"), name);
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			manager.RegisterCallbacks();
			ManhattanSystem manhattan = manager.GetSystem<ManhattanSystem>();
			manhattan.UpdatePandoraURL(catalog);
			manhattan.CheckUpdate();

			// The comparer answers true when a's name sorts ordinally after b's, so the result
			// runs in descending order: "music" comes before "maps" because 'u' follows 'a' at the
			// second letter, and "maps" comes before "intro" because 'm' follows 'i'.
			AssetSet assets = manhattan.GetAssets(manhattan.All, (a, b) => string.CompareOrdinal(a.Name, b.Name) > 0);

			Assert.Equal(new[] { "music", "maps", "intro" }, assets.Select(a => a.Name));
			Directory.Delete(catalog, true);
		}

		[Fact]
		public void GameConfigReadsTheCreationSettingsValues()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			GameConfig config = manager.GetCreationSettings().GetGameConfig();

			Assert.Equal("1234:5678:1.2.0:android", config.ClientID);
			Assert.Equal("1.2.0", config.Version);
			Assert.Equal("hd", config.DLCProfile);
			Assert.True(config.UseFedOnCloud);
			Assert.Equal(300, config.CrmRefreshPeriod);
			Assert.Null(config.EveLink);

			// The test expects a change made through the returned config to show in a later
			// GetGameConfig, so both calls reach the same settings.
			config.DLCProfile = "sd";
			Assert.Equal("sd", manager.GetCreationSettings().GetGameConfig().DLCProfile);
		}

		[Fact]
		public void DisposingASystemTwiceReleasesItOnce()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			TrackingSystem tracking = manager.GetSystem<TrackingSystem>();

			// The second Dispose must do nothing more: afterwards the instance reads zero, and the
			// manager still hands out a working TrackingSystem.
			tracking.Dispose();
			tracking.Dispose();

			Assert.Equal(IntPtr.Zero, tracking.GetCPlusPlusInstance());
			Assert.Equal("lannelia.TrackingSystem", manager.GetSystem<TrackingSystem>().GetName());
		}

		[Fact]
		public void BridgeInitializesOnTheFirstUpdateOutOfPause()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			// The bridge stays NOT_CREATED until InitializeBridge, and it reaches INITIALIZED only
			// in an Update run while not paused.
			Assert.Equal((int)OnlineSystemManager.BridgeStatus.NOT_CREATED, manager.GetStatus());

			manager.InitializeBridge();
			manager.Pause();
			manager.Update(16);
			Assert.NotEqual((int)OnlineSystemManager.BridgeStatus.INITIALIZED, manager.GetStatus());

			manager.Resume();
			manager.Update(16);
			Assert.Equal((int)OnlineSystemManager.BridgeStatus.INITIALIZED, manager.GetStatus());
		}

		[Fact]
		public void GaiaSignsInAnonymouslyThroughItsCallbacksAndKeepsTheAlias()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			manager.RegisterCallbacks();
			var codes = new List<GaiaSystem.ResponseCode>();
			// Both observers are attached before the one Update below, which delivers both the
			// init answer and the sign-in answer.
			manager.GaiaInitObservers += (s, a) => codes.Add(a.Response.ResponseCode);
			manager.AuthObservers += (s, a) => codes.Add(a.Response.ResponseCode);
			GaiaSystem gaia = manager.GetSystem<GaiaSystem>();

			manager.InitializeBridge();
			manager.Update(16);

			Assert.Equal(new[] { GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL, GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL }, codes);
			// The sign-in is anonymous, so a Facebook user name reads as an empty string.
			Assert.StartsWith("anonymous:", gaia.GetCredential());
			Assert.Equal("", gaia.GetCredentialDetail(GaiaSystem.Credentials.FACEBOOK, GaiaSystem.CredentialDetail.USERNAME));
			// Two AddAliasAsync calls must give the same alias: the first one is kept.
			string alias = gaia.AddAliasAsync().Result.GetResponseStr();
			Assert.Equal(alias, gaia.AddAliasAsync().Result.GetResponseStr());
			// The service base comes from GAME_SERVICES_URL, or from the local default when that
			// is unset, and the service name is appended to it.
			string services = Environment.GetEnvironmentVariable("GAME_SERVICES_URL") ?? "http://localhost:7780";
			Assert.Equal((GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL, services + "/pandora"), gaia.GetPandoraServiceURL("pandora"));
		}

		[Fact]
		public void PurchaseIsAnsweredUnpaidOnTheNextUpdate()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			manager.RegisterCallbacks();
			manager.InitializeBridge();
			var results = new List<IAPError>();
			// No result comes from IAPBuy itself; exactly one result, which is not Success,
			// arrives with the next Update.
			manager.TransactionCompletedObservers += (s, a) => results.Add(a.Result);

			manager.GetSystem<IAPSystem>().IAPBuy("gems_pack", "{}");
			Assert.Empty(results);
			manager.Update(16);

			Assert.NotEqual(IAPError.Success, Assert.Single(results));
		}

		[Fact]
		public void TrackingRecordsTheEventThroughTheCustomLogger()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			var logged = new List<string>();
			// Every log line goes to the list until DisableCustomLogger; the event text need only
			// appear inside one line.
			manager.EnableCustomLogger(logged.Add);

			manager.GetSystem<TrackingSystem>().AddGLOTEvent("{\"event_type\":51000,\"data\":{}}");
			manager.DisableCustomLogger();

			Assert.Contains(logged, m => m.Contains("{\"event_type\":51000,\"data\":{}}"));
		}

		[Fact]
		public void GameOptionsReadTheProfileValuesOfTheSettings()
		{
			string settings = "{ \"GameOptions\": { \"Profiles\": { \"GPU\": \"GPU_Medium\" }, \"Values\": { \"TargetPPI\": 320, \"EnableDOF\": false } } }";
			GameOptionsSystem options = new OnlineSystemManager(Encoding.UTF8.GetBytes(settings)).GetSystem<GameOptionsSystem>();

			Assert.Equal("GPU_Medium", options.GetLoadedProfileName("GPU"));
			Assert.Equal(320, options.GetProfileValueInt("TargetPPI", 0));
			Assert.False(options.GetProfileValueBool("EnableDOF", true));
			// A key absent from Values returns the default passed in.
			Assert.Equal(10f, options.GetProfileValueFloat("SetsLOD0MaxDistance", 10f));
		}
	}
}
