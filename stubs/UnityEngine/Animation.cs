// Stand-in for UnityEngine animation (engine): Animator and Animation record what played; an Animator state is taken to last one second.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }

		public bool IsName(string name)
		{
			return name == m_Name || Animator.StringToHash(name) == fullPathHash || Animator.StringToHash(name) == shortNameHash;
		}
	}

	// The state machine is not here (its asset is not): Play/CrossFade set the current state and its time runs with speed.
	public class Animator : Behaviour
	{
		const float StateLength = 1f;

		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		readonly Dictionary<int, string> m_Names = new Dictionary<int, string>();
		string m_State = "";
		int m_StateHash;
		double m_StateTime;
		double m_LastUpdate = Time.timeAsDouble;

		RuntimeAnimatorController m_Controller;

		public float speed { get; set; } = 1f;

		// A new controller starts its state over.
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; m_StateTime = 0; m_LastUpdate = Time.timeAsDouble; }
		}

		public static int StringToHash(string name)
		{
			// a stable 32-bit FNV-1a hash of the name
			uint h = 2166136261;
			foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
			return (int)h;
		}

		// Activated or enabled again, it starts its state over, as Unity's does by default.
		internal override void OnBecameActive() { Restart(); }
		internal override void OnEnabledChanged() { if (m_Enabled) Restart(); }

		void Restart()
		{
			m_StateTime = 0;
			m_LastUpdate = Time.timeAsDouble;
		}

		// State time runs in scaled time with speed; brought up to date whenever it is read.
		void Advance()
		{
			double now = Time.timeAsDouble;
			if (m_Enabled && m_GameObject.activeInHierarchy) m_StateTime += (now - m_LastUpdate) * speed;
			m_LastUpdate = now;
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_Names[StringToHash(stateName)] = stateName;
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			Advance();
			bool same = stateNameHash == m_StateHash;
			m_StateHash = stateNameHash;
			m_State = m_Names.TryGetValue(stateNameHash, out string n) ? n : "";
			if (!float.IsNegativeInfinity(normalizedTime)) m_StateTime = normalizedTime * StateLength;
			else if (!same) m_StateTime = 0;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			return new AnimatorStateInfo
			{
				m_Name = m_State, fullPathHash = m_StateHash, shortNameHash = m_StateHash,
				normalizedTime = (float)(m_StateTime / StateLength), length = StateLength, speed = speed
			};
		}

		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { return m_Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
	}

	// Legacy animation (its clips are not here): Play records the animation named, which plays until Stop.
	public sealed class Animation : Behaviour
	{
		string m_Playing;

		public bool IsPlaying(string name) { return m_Playing == name; }

		public bool Play(string animation)
		{
			m_Playing = animation;
			return true;
		}
	}
}
