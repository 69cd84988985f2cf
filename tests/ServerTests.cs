using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Xunit;

/// <summary>The request engine against the game server stand-in.</summary>
public class ServerTests : TestHost
{

	public ServerTests()
	{
		new GameObject("JsonManager").AddComponent<JsonManager>();
	}

	static int? Domain()
	{
		return (int?)typeof(URL).GetField("_domain", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
	}

	JsonOperation Send(string url, List<string> outcome, params string[] parameter)
	{
		var operation = JsonManager.Create(url, jo => outcome.Add("success"), jo => outcome.Add("failure"), jo => outcome.Add("finally"), parameter);
		operation.Start();
		Assert.True(EngineHost.RunUntil(() => operation.isComplete, 60 * 120));
		return operation;
	}

	[Fact]
	public void RequestSucceedsWithJsonAndFailsOverOnAnError()
	{
		Random.InitState(1);
		var outcome = new List<string>();
		var operation = Send(URL.UpdateUserStatus, outcome, "device_id", "device-a", "user_name", "Piyo");
		Assert.Equal(new[] { "success", "finally" }, outcome);
		Assert.Equal(JsonOperation.Mode.Success, operation.mode);
		// A POST with the form the caller gave.
		Assert.Equal("Piyo", server.Requests[0].Form["user_name"]);
		Assert.NotNull(operation.GetJson<Dictionary<string, object>>());

		// A reply that is not JSON fails, and the next requests go to another server.
		int? before = Domain();
		outcome.Clear();
		operation = Send(URL.Main + "/no/such/endpoint", outcome);
		Assert.Equal(new[] { "failure", "finally" }, outcome);
		Assert.Equal("GET", server.Requests[1].Method);
		Assert.NotEqual(before, Domain());
	}

	[Fact]
	public void RequestWithNoAnswerTimesOut()
	{
		// A server that takes the connection and never answers.
		var silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		EngineHost.GameServer = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
		try
		{
			var outcome = new List<string>();
			var operation = Send(URL.UpdateUserStatus, outcome, "device_id", "device-a");
			Assert.Equal(JsonOperation.Status.TimeOut, operation.status);
			Assert.Equal(new[] { "failure", "finally" }, outcome);
		}
		finally
		{
			silent.Stop();
		}
	}
}
