// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass (engine): no Java VM here; calls do nothing and answer empty values.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

		internal string ClassName { get; }

		/// <summary>
		/// Every call here answers "" for a string, a new empty object for a Java object and
		/// default otherwise, where Unity calls into Java.
		/// </summary>
		static T Empty<T>(string name)
		{
			if (typeof(T) == typeof(string)) return (T)(object)"";
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		public T Call<T>(string methodName, params object[] args) { return Empty<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Empty<T>(methodName); }
		public T GetStatic<T>(string fieldName) { return Empty<T>(fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
