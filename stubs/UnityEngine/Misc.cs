// Stand-in for small UnityEngine pieces (engine): UnityException, serialized-field creation, placeholder namespaces.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	// What Unity's serializer does for a new component: every null serialized field of a serializable type gets an empty value.
	internal static class SerializedFields
	{
		internal static void Initialise(MonoBehaviour mb)
		{
			foreach (FieldInfo f in Object.CopyableFields(mb.GetType()))
			{
				if (f.IsStatic || f.IsInitOnly || f.FieldType.IsValueType) continue;
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (f.GetValue(mb) != null) continue;
				object value = Create(f.FieldType);
				if (value != null) f.SetValue(mb, value);
			}
		}

		static object Create(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return null;
			// Unity makes the script's own [Serializable] classes, not the framework's.
			if (!t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t)) return null;
			if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal)) return null;
			// Without a parameterless constructor Unity still makes the object, with its fields at their defaults.
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			return Activator.CreateInstance(t, true);
		}
	}
}

namespace UnityEngine.UI
{
	// `using UnityEngine.UI;` needs the namespace to exist; the files use none of its types.
	internal static class NamespacePlaceholder { }
}

namespace UnityEngine.EventSystems
{
	internal static class NamespacePlaceholder { }
}

namespace UnityEngine.SceneManagement
{
	internal static class NamespacePlaceholder { }
}
