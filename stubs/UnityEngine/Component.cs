// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (engine): messages by reflection, coroutines, CancelInvoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.transform; } }

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : m_Name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; }
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		// Called when the component's object becomes active in the hierarchy (or the component is added to one).
		internal virtual void OnBecameActive() { }
		internal virtual void OnBecameInactive() { }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value || m_Destroyed) return;
				m_Enabled = value;
				OnEnabledChanged();
			}
		}

		internal virtual void OnEnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_StartQueued;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		internal MethodInfo Message(string name) { return Messages.FindNoArg(GetType(), name); }

		internal void CallMessage(string name)
		{
			MethodInfo m = Message(name);
			if (m != null) Messages.Invoke(m, this, Array.Empty<object>());
		}

		internal override void OnBecameActive()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				CallMessage("Awake");
				if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
			}
			if (m_Enabled) Enable();
		}

		internal override void OnBecameInactive()
		{
			if (m_Awoken && m_Enabled) CallMessage("OnDisable");
			StopAllCoroutines();
		}

		internal override void OnEnabledChanged()
		{
			if (!m_Awoken || !m_GameObject.activeInHierarchy) return;
			if (m_Enabled) Enable();
			else CallMessage("OnDisable");
		}

		void Enable()
		{
			CallMessage("OnEnable");
			if (!m_Started && !m_StartQueued && !m_Destroyed)
			{
				m_StartQueued = true;
				EngineHost.QueueStart(this);
			}
		}

		// Called by the frame loop before the first Update.
		internal void RunStart()
		{
			m_StartQueued = false;
			if (m_Started || m_Destroyed || !m_Enabled || !m_GameObject.activeInHierarchy) return;
			m_Started = true;
			MethodInfo m = Message("Start");
			if (m == null) return;
			object r = Messages.Invoke(m, this, Array.Empty<object>());
			if (r is IEnumerator routine) StartCoroutine(routine);
		}

		// Called when destroyed (object or component).
		internal void RunDestroy(bool wasActive)
		{
			if (wasActive && m_Awoken && m_Enabled) CallMessage("OnDisable");
			StopAllCoroutines();
			CancelInvoke();
			if (m_Awoken) CallMessage("OnDestroy");
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, null);
			m_Coroutines.Add(co);
			EngineHost.AddCoroutine(co);
			co.Advance();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop();
		}

		// ---- Invoke ----

		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
	}
}
