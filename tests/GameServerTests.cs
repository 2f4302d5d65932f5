// Tests of the game's server jobs through TorNetServerManager, on the link's stand-in and the game server it
// serves on this machine (stubs/nativeengine/tornet.c): the login, a request answered, one the game follows
// with its own work, and a request while the link is shut down.
using System.Collections.Generic;
using Game;
using Game.Components.Notifications;
using Game.Components.UI;
using Xunit;
using State = LorsaRa.ClientServerInterface.State;

namespace Tests
{
	[Collection("GameApplication")]
	public class GameServerTests : System.IDisposable
	{
		readonly GameWorld world = new GameWorld();

		public void Dispose() => world.Dispose();

		/// <summary>The server link as the loading scene starts it: Init once sign-in has initialized, then frames.</summary>
		TorNetServerManager LoggedIn()
		{
			world.Meta();
			world.World.CreateObject(world.World.Root, "States").AddComponent<GameStateManagerComponent>();
			world.Global<DLCManager>();
			var server = TorNetServerManager.Instance;
			for (int i = 0; i < 20 && !OizysManager.Instance.GaiaInitTask.IsCompleted; i++)
				world.Frames(1);
			Assert.True(OizysManager.Instance.GaiaInitTask.IsCompletedSuccessfully);
			server.Init();
			world.Frames();
			return server;
		}

		[Fact]
		public void TheLoginBringsTheLinkToRunning()
		{
			var server = LoggedIn();

			Assert.Equal(State.Running, server.CurrentState);
			Assert.True(server.IsInReadyState());
		}

		[Fact]
		public void AStorePurchaseIsAnsweredWithSuccessOnTheNextFrame()
		{
			var server = LoggedIn();
			var purchase = server.SendPurchaseItem(StoreType.General, "SoftCurrency", "slot0",
				new Dictionary<string, int> { { "SoftCurrency", 10 } }, StoreCurrency.HardCurrency, 5);
			Assert.False(purchase.IsCompleted);

			world.Frames(1);

			Assert.True(purchase.Result.IsSuccess);
			Assert.Empty(purchase.Result.ItemsAwarded);
			Assert.False(purchase.Result.ConsumeSlot);
		}

		[Fact]
		public void RefreshingTheInboxLeavesNoUnreadNews()
		{
			LoggedIn();
			var news = new List<List<ItemIdNotificationData>>();
			NotificationManager.Instance.NotificationChanged += (s, e) => { if (e.Type == NotificationType.NewsUpdated) news.Add(e.Get<CloneableList<ItemIdNotificationData>>()); };

			// As the town square asks it, from a frame, with the world's context current.
			world.World.Context.Post(_ => InboxProfileData.UpdateInboxNotifications(), null);
			world.Frames();

			Assert.Empty(Assert.Single(news));
		}

		[Fact]
		public void ARequestWhileTheLinkIsShutDownIsAnsweredClientDisconnected()
		{
			var server = LoggedIn();
			var pending = server.SearchGuilds();
			var shutDown = server.ShutDown();
			Assert.Equal(TorNetServerManager.ResponseCodes.ClientDisconnected, pending.Result.ResponseCode);

			world.Frames(1);
			Assert.True(shutDown.IsCompleted);
			Assert.Equal(State.ShutDown, server.CurrentState);
			Assert.Equal(TorNetServerManager.ResponseCodes.ClientDisconnected, server.SearchGuilds().Result.ResponseCode);

			// The game starts the link again at once.
			world.Frames(1);
			Assert.Equal(State.Running, server.CurrentState);
		}
	}
}
