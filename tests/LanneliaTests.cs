using System;
using System.Text;
using lannelia;
using Xunit;

namespace Tests
{
	public class LanneliaTests
	{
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

			config.DLCProfile = "sd";
			Assert.Equal("sd", manager.GetCreationSettings().GetGameConfig().DLCProfile);
		}

		[Fact]
		public void DisposingASystemTwiceReleasesItOnce()
		{
			OnlineSystemManager manager = new OnlineSystemManager(Encoding.UTF8.GetBytes(kCreationSettings));
			TrackingSystem tracking = manager.GetSystem<TrackingSystem>();

			tracking.Dispose();
			tracking.Dispose();

			Assert.Equal(IntPtr.Zero, tracking.GetCPlusPlusInstance());
			Assert.Equal("lannelia.TrackingSystem", manager.GetSystem<TrackingSystem>().GetName());
		}
	}
}
