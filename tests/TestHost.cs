using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own persistent data folder, as a fresh install.
/// </summary>
public abstract class TestHost : IDisposable
{
	protected readonly string dataPath;

	protected TestHost()
	{
		Restart();
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = dataPath;
	}

	/// <summary>The app closed and started again: no objects, and the once-per-process flags cleared.</summary>
	protected static void Restart()
	{
		EngineHost.Reset(true);
		ResetStatic(typeof(ORMAccess), "objCreated", false);
		ResetStatic(typeof(ORMAccessMst), "objCreated", false);
	}

	/// <summary>An inactive object, so the test can set the fields the scene would before Awake.</summary>
	protected static GameObject Inactive(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go;
	}

	protected static void ResetStatic(Type type, string field, object value)
	{
		type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(null, value);
	}

	public virtual void Dispose()
	{
		EngineHost.Reset(true);
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
