// Stand-in for UnityEngine audio (engine): AudioSource/AudioClip hold values and record what played (EngineHost.PlayedSounds).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;

		/// <summary>
		/// The stream argument is ignored and no sample data is kept, unlike Unity's clip.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip
			{
				name = name, samples = lengthSamples, channels = channels, frequency = frequency,
				length = frequency > 0 ? (float)lengthSamples / frequency : 0f
			};
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_StartTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		// Playing until Stop, or (when not looping) until the clip's length has passed.
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null) return false;
				return loop || Time.unscaledTime < m_StartTime + clip.length;
			}
		}

		internal override void OnBecameActive()
		{
			if (playOnAwake && enabled && clip != null) Play();
		}

		internal override void OnBecameInactive() { m_Playing = false; }

		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_StartTime = Time.unscaledTime;
			EngineHost.PlayedSounds.Add(clip.name);
		}

		public void Stop() { m_Playing = false; }
	}
}
