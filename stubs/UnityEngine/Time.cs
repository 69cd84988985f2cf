// Stand-in for UnityEngine.Time (engine): simulated clock advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		static double s_Time, s_UnscaledTime, s_RealTime;
		static float s_DeltaTime, s_UnscaledDeltaTime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return (float)s_Time; } }
		public static double timeAsDouble { get { return s_Time; } }
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }
		/// <summary>
		/// This grows by the simulated frame time, not by wall-clock time as in Unity.
		/// </summary>
		public static double realtimeSinceStartupAsDouble { get { return s_RealTime; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		/// <summary>
		/// This equals deltaTime, while Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float frameTime)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = frameTime;
			s_DeltaTime = frameTime * s_TimeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += frameTime;
			s_RealTime += frameTime;
		}

		internal static void ResetTime()
		{
			s_Time = s_UnscaledTime = s_RealTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
