/*
 * Tests ClientServerInterface on its own. Link builds one whose service URL lookup records the
 * name asked and returns a fixed URL and status, and whose encryption step hands the token back
 * unchanged. It also records every state change as a pair of previous and new state. Each test
 * starts the link with the same config, runs one Update, and checks the state reached.
 */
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
			// The lookup is asked for this server type: the first test expects the single name
			// "game".
			config.ServerType = "game";
			return config;
		}

		// The stand-in link serves the game server for a URL on this machine: the login brings it to
		// Running, and each request is answered on the next update with a Response of the same ID.
		[Fact]
		public void StartedLinkLogsInAndEachRequestIsAnsweredWithItsID()
		{
			ClientServerInterface link = Link("http://localhost:7780/game", HttpStatusCode.OK);
			var received = new List<Transmission>();
			link.ReceivedTransmissionsEvent += (s, e) => received.AddRange(e.Transmissions);
			link.StartUp(Config());
			link.Update(TimeSpan.FromMilliseconds(16));
			DataTransmission request = new DataTransmission(true);
			request.WriteString("{\"action\":\"get_time\"}");

			// StartUp and one Update are enough to pass through StartingUp to Running.
			Assert.Equal(new[] { (State.Initial, State.StartingUp), (State.StartingUp, State.Running) }, mStates);
			Assert.Equal(new[] { "game" }, mAsked);
			Assert.True(link.PostTransmission(request));
			// A posted request is not answered until the next Update.
			Assert.Empty(received);

			link.Update(TimeSpan.FromMilliseconds(16));
			DataTransmission response = Assert.IsType<DataTransmission>(Assert.Single(received));
			Assert.Equal(request.ID, response.ID);
			Assert.True(response.IsFlagSet(Transmission.TransmissionFlags.Response));
			Assert.True(response.ReadString(out string body));
			Assert.Equal("{\"result\":0,\"data\":{}}", body);
		}

		[Fact]
		public void AServiceUrlLongerThanTheNativeBufferIsHandedOverOnTheSecondCall()
		{
			ClientServerInterface link = Link("http://127.0.0.1:7780/" + new string('p', 100), HttpStatusCode.OK);
			link.StartUp(Config());
			// A URL with 100 'p' characters after the host still brings the link to Running, and
			// the lookup is called only once.
			link.Update(TimeSpan.Zero);

			Assert.Single(mAsked);
			Assert.Equal(State.Running, link.GetState());
		}

		[Fact]
		public void AServiceUrlOnAnotherMachineHasNoServer()
		{
			ClientServerInterface link = Link("https://game.example.com", HttpStatusCode.OK);
			link.StartUp(Config());
			link.Update(TimeSpan.Zero);

			// Against a URL not on this machine, the link ends Disconnected and refuses to post.
			Assert.Equal(State.Disconnected, link.GetState());
			Assert.False(link.PostTransmission(new DataTransmission(true)));
		}

		[Fact]
		public void AFailedServiceUrlLookupLeavesTheLinkInError()
		{
			ClientServerInterface link = Link("", HttpStatusCode.NotFound);
			link.StartUp(Config());
			link.Update(TimeSpan.Zero);

			// Only the last transition is checked: a NotFound lookup ends the start-up in Error.
			Assert.Equal((State.StartingUp, State.Error), mStates[mStates.Count - 1]);
		}

		[Fact]
		public void DisposedLinkRefusesCalls()
		{
			ClientServerInterface link = Link("http://localhost", HttpStatusCode.OK);
			link.Dispose();

			// After Dispose the link no longer works, and StartUp throws NullReferenceException.
			Assert.Throws<NullReferenceException>(() => link.StartUp(Config()));
		}
	}
}
