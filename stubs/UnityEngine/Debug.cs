// Stand-in for UnityEngine.Debug (engine): writes to EngineHost.Log (and the console when EngineHost.EchoLog).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { EngineHost.WriteLog(Text(message)); }
		public static void LogError(object message) { EngineHost.WriteLog("Error: " + Text(message)); }

		public static void LogException(Exception exception)
		{
			lock (EngineHost.Exceptions) EngineHost.Exceptions.Add(exception);
			EngineHost.WriteLog("Exception: " + exception);
		}
	}
}
