// Stand-in for UnityEngine.ParticleSystem (engine): play state over time (duration + lifetime, or looping); nothing is emitted.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		double m_Start;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startLifetime { get; set; } = 5f;

		public bool isPlaying { get { return m_Playing && (loop || Time.timeAsDouble < m_Start + duration + startLifetime); } }

		// Playback position in seconds (wrapping at duration when looping).
		public float time
		{
			get
			{
				if (!m_Playing) return 0f;
				double t = Time.timeAsDouble - m_Start;
				return (float)(loop && duration > 0f ? t % duration : System.Math.Min(t, duration));
			}
		}

		internal override void OnBecameActive()
		{
			if (playOnAwake) Play(false);
		}

		internal override void OnBecameInactive() { m_Playing = false; }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (!isPlaying) m_Start = Time.timeAsDouble;
			m_Playing = true;
			if (withChildren)
				foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>())
					if (c != this) c.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_Playing = false;
			if (withChildren)
				foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>())
					if (c != this) c.Stop(false);
		}

		// Nothing is emitted, so there is nothing to clear.
		public void Clear() { }

		public void Simulate(float t)
		{
			m_Playing = true;
			m_Start = Time.timeAsDouble - t;
		}
	}
}
