using System;
using System.IO;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Starts the game: the game server stand-in on a free loopback port (unless GAME_SERVER names one),
	/// the first scene, then frames until the title scene is loaded. Prints what the game logs and the
	/// scene it reached.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameServer.Server server = null;
			if (string.IsNullOrEmpty(EngineHost.GameServer))
			{
				server = new GameServer.Server();
				EngineHost.GameServer = "http://127.0.0.1:" + server.Start();
			}
			EngineHost.PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");
			EngineHost.EchoLog = true;

			FirstScene.Build();
			bool reached = EngineHost.RunUntil(() => EngineHost.ActiveScene == "Title", 60 * 30);
			// The fade back in after the load.
			EngineHost.RunFrames(60);

			Console.WriteLine("Scene: " + EngineHost.ActiveScene);
			if (server != null)
			{
				server.Stop();
			}
			return reached ? 0 : 1;
		}
	}
}
