// Stand-in for UnityEngine.GameObject (engine): components, activation (Awake/OnEnable/OnDisable), Find, tags, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal string m_Tag = "Untagged";
		internal int m_Layer;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsAsset;
		Transform m_Transform;

		public GameObject(string name) : this(name, true) { }

		// register: false while Instantiate builds a clone (it registers the whole tree at once).
		internal GameObject(string name, bool register)
		{
			m_Name = name ?? "";
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (register) EngineHost.AddTree(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || m_IsAsset) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		/// <summary>
		/// Any int is stored as the layer here; Unity only accepts layers 0 to 31 and logs an error
		/// for any other value.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public void SetActive(bool value)
		{
			// A destroyed object is silently ignored here, whereas in Unity calling SetActive on a
			// destroyed GameObject throws a MissingReferenceException.
			if (m_Destroyed || m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) PropagateActive(this, now);
		}

		// Sends the activation messages to go and its children whose hierarchy state changed with it.
		internal static void PropagateActive(GameObject go, bool active)
		{
			if (go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed) continue;
				if (active) c.OnBecameActive(); else c.OnBecameInactive();
				if (go.m_Destroyed || go.activeInHierarchy != active) return;
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform)
					PropagateActive(child.m_GameObject, active);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_Transform;
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
			{
				SerializedFields.Initialise(mb);
				EngineHost.AddBehaviour(mb);
			}
			if (activeInHierarchy) c.OnBecameActive();
			return c;
		}

		internal static bool Matches(Component c, Type type)
		{
			return !c.m_Destroyed && type.IsInstanceOfType(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (Matches(c, type)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_Components) if (Matches(c, typeof(T))) list.Add((T)(object)c);
			return list.ToArray();
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (includeInactive || activeInHierarchy)
			{
				foreach (Component c in m_Components)
					if (Matches(c, type)) { into.Add(c); if (firstOnly) return; }
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0) return;
			}
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, false);
			var arr = new T[list.Count];
			for (int i = 0; i < arr.Length; i++) arr[i] = (T)(object)list[i];
			return arr;
		}

		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				Component c = t.m_GameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// Unity sends no message to an inactive object.
			bool received = activeInHierarchy && Messages.SendToObject(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineHost.AllGameObjects())
				{
					if (go.m_Transform.m_Parent != null || go.m_Name != rootName) continue;
					Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineHost.AllGameObjects())
				if (go.m_Name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	// Reaching methods by name on MonoBehaviours, any access level, for messages and SendMessage.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Methods named name on type and its bases (most derived first), stopping at the engine's MonoBehaviour.
		internal static MethodInfo[] Find(Type type, string name)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue((type, name), out var found)) return found;
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(All))
					{
						if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
						// an override is already listed from the derived class
						bool overridden = list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length);
						if (!overridden) list.Add(m);
					}
				}
				found = list.ToArray();
				s_Cache[(type, name)] = found;
				return found;
			}
		}

		// The no-argument message (Awake, Start, Update ...), if the type declares one.
		internal static MethodInfo FindNoArg(Type type, string name)
		{
			foreach (MethodInfo m in Find(type, name))
				if (m.GetParameters().Length == 0) return m;
			return null;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// Calls methodName on every MonoBehaviour of go. True if some component had the method.
		internal static bool SendToObject(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
				if (SendToBehaviour(mb, methodName, value)) received = true;
			}
			return received;
		}

		internal static bool SendToBehaviour(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo[] methods = Find(mb.GetType(), methodName);
			if (methods.Length == 0) return false;
			MethodInfo chosen = null;
			object[] args = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					args = new[] { value };
					break;
				}
			}
			if (chosen == null)
			{
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 0) { chosen = m; break; }
			}
			if (chosen == null)
			{
				MethodInfo m = methods[0];
				Type pt = m.GetParameters()[0].ParameterType;
				if (value == null && pt.IsValueType) { chosen = m; args = new[] { Activator.CreateInstance(pt) }; }
				else
				{
					Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name + "\nCalling function " + methodName + " with the wrong parameter type");
					return true;
				}
			}
			object result = Invoke(chosen, mb, args ?? Array.Empty<object>());
			if (result is System.Collections.IEnumerator routine && mb.gameObject.activeInHierarchy)
				mb.StartCoroutine(routine);
			return true;
		}
	}
}
