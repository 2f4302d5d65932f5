using System;
using System.Collections.Generic;
using System.Net;
using LorsaRa;
using Xunit;
using State = LorsaRa.ClientServerInterface.State;

namespace Tests
{
	public class LorsaRaTests
	{
		readonly List<(State, State)> mStates = new List<(State, State)>();
		readonly List<string> mAsked = new List<string>();

		ClientServerInterface Link(string url, HttpStatusCode status)
		{
			ClientServerInterface link = new ClientServerInterface(
				(string name, out string serviceUrl) => { mAsked.Add(name); serviceUrl = url; return status; },
				(string token, string nonce, out string encrypted) => { encrypted = token; return HttpStatusCode.OK; },
				ClientServerInterface.OperationMode.Online);
			link.StateChangedEvent += (s, e) => mStates.Add((e.PreviousState, e.NewState));
			return link;
		}

		static OnlineConfig Config()
		{
			OnlineConfig config = OnlineConfig.CreateBasicOnlineConfig("client", "eu", "credential", "password", "user", "Player");
			config.ServerType = "game";
			return config;
		}

		// The stand-in link has no server: once it has the service URL, it has nothing to connect to.
		[Fact]
		public void StartedLinkReportsItsStateChangesAndRefusesTransmissionsWithoutAServer()
		{
			ClientServerInterface link = Link("https://game.localhost", HttpStatusCode.OK);
			link.StartUp(Config());
			link.Update(TimeSpan.FromMilliseconds(16));
			DataTransmission transmission = new DataTransmission(true);
			transmission.WriteString("hello");

			Assert.Equal(new[] { (State.Initial, State.StartingUp), (State.StartingUp, State.Disconnected) }, mStates);
			Assert.Equal(new[] { "game" }, mAsked);
			Assert.False(link.PostTransmission(transmission));

			link.Update(TimeSpan.FromMilliseconds(16));
			Assert.Equal(2, mStates.Count);
		}

		[Fact]
		public void AServiceUrlLongerThanTheNativeBufferIsHandedOverOnTheSecondCall()
		{
			ClientServerInterface link = Link("https://game.localhost/" + new string('p', 100), HttpStatusCode.OK);
			link.StartUp(Config());
			link.Update(TimeSpan.Zero);

			Assert.Single(mAsked);
			Assert.Equal(State.Disconnected, link.GetState());
		}

		[Fact]
		public void AFailedServiceUrlLookupLeavesTheLinkInError()
		{
			ClientServerInterface link = Link("", HttpStatusCode.NotFound);
			link.StartUp(Config());
			link.Update(TimeSpan.Zero);

			Assert.Equal((State.StartingUp, State.Error), mStates[mStates.Count - 1]);
		}

		[Fact]
		public void DisposedLinkRefusesCalls()
		{
			ClientServerInterface link = Link("https://game.localhost", HttpStatusCode.OK);
			link.Dispose();

			Assert.Throws<NullReferenceException>(() => link.StartUp(Config()));
		}
	}
}
