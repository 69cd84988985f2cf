// Stand-in for UnityEngine.Object (engine): instance ids, fake null after Destroy, Instantiate (cloning), Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceId;

		internal int m_InstanceId;
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;
		internal string m_Name = "";

		public Object()
		{
			m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
		}

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value ?? ""; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && m_Destroyed;
		}

		public override int GetHashCode() { return m_InstanceId; }

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			// allowDestroyingAssets is ignored, so an asset is destroyed either way; Unity refuses
			// to destroy an asset unless that argument is true, and logs an error instead.
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return CloneObject(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return CloneObject(original, parent, instantiateInWorldSpace, null, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent, false);
		}

		static Object CloneObject(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");

			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// An asset (Material, Texture, ScriptableObject...): shallow copy with a new id.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
				copy.m_DestroyQueued = false;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(srcGo, map);
			clone.m_Name = srcGo.m_Name + "(Clone)";
			foreach (var pair in map)
			{
				if (pair.Key is Component src && !(src is Transform))
					CopyFields(src, (Component)pair.Value, map);
			}

			Transform t = clone.transform;
			Transform st = srcGo.transform;
			if (parent != null)
			{
				t.SetParentInternal(parent);
				if (position.HasValue)
				{
					t.position = position.Value;
					t.rotation = rotation.Value;
				}
				else if (worldSpace)
				{
					t.position = st.position;
					t.rotation = st.rotation;
				}
			}
			else
			{
				if (position.HasValue)
				{
					t.localPosition = position.Value;
					t.localRotation = rotation.Value;
				}
				else
				{
					t.localPosition = st.position;
					t.localRotation = st.rotation;
				}
			}

			clone.m_IsAsset = false;
			EngineHost.AddTree(clone);
			if (clone.activeInHierarchy)
				GameObject.PropagateActive(clone, true);

			if (original is GameObject) return clone;
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_Name, false);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Tag = src.m_Tag;
			go.m_Layer = src.m_Layer;
			map[src] = go;

			Transform st = src.transform, t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[st] = t;

			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.m_Parent = t;
				t.m_Children.Add(cc.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();

		// Every instance field of a component type, down to (not including) the engine's base classes.
		internal static FieldInfo[] CopyableFields(Type type)
		{
			lock (s_FieldCache)
			{
				if (s_FieldCache.TryGetValue(type, out var fields)) return fields;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
					&& t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						list.Add(f);
				}
				fields = list.ToArray();
				s_FieldCache[type] = fields;
				return fields;
			}
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			// Every instance field is copied here, including private and [NonSerialized] ones;
			// Unity's Instantiate copies only serialized fields and leaves the rest at the values
			// the new component's constructor gives.
			foreach (FieldInfo f in CopyableFields(src.GetType()))
				f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o)
				return map.TryGetValue(o, out var m) ? m : value;
			Type vt = value.GetType();
			if (vt.IsArray)
			{
				var arr = (Array)value;
				var copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
					copy.SetValue(Remap(arr.GetValue(i), map), i);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)value;
				var copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// A [Serializable] class of the game is copied by value, as Unity's serializer does, so a clone
			// never shares it with its original; delegates are not serialized, so the copy holds none.
			if (vt.IsClass && vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt)
				&& vt.Assembly != typeof(object).Assembly && vt.Assembly != typeof(Object).Assembly)
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : Remap(f.GetValue(value), map));
				return copy;
			}
			// Any other reference, such as a Dictionary, is handed back unchanged, so the clone
			// shares that instance with its original; Unity's serializer does not copy such fields
			// at all.
			return value;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.ActiveObjectsOfType(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>(EngineHost.ActiveObjectsOfType(type));
			var arr = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Object[])arr;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
	}
}
