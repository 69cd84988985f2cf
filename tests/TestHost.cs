using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own persistent data folder, as a fresh install.
/// </summary>
public abstract class TestHost : IDisposable
{
	protected readonly string dataPath;
	/// <summary>The game server stand-in on a free loopback port; the engine sends every request to it.</summary>
	protected readonly GameServer.Server server = new GameServer.Server();

	protected TestHost()
	{
		Restart();
		EngineHost.GameServer = "http://127.0.0.1:" + server.Start();
		dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = dataPath;
	}

	/// <summary>The game's static fields as a new process has them (lists copied, as they are filled in place).</summary>
	static List<(FieldInfo field, object value)> firstStatics;

	/// <summary>The app closed and started again: no objects, and the game's statics as at its start.</summary>
	protected static void Restart()
	{
		EngineHost.Reset(true);
		if (firstStatics == null)
		{
			// The game's and the outside kits' (the engine's own are Reset's).
			firstStatics = new[] { typeof(SaveData), typeof(UILabel), typeof(TapjoyUnity.Tapjoy) }
				.SelectMany(t => t.Assembly.GetTypes())
				.Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && (!f.IsInitOnly || (f.GetValue(null) is IList && !(f.GetValue(null) is Array)) || f.GetValue(null) is IDictionary))
				.Select(f => (f, Copy(f.GetValue(null))))
				.ToList();
		}
		foreach (var (field, value) in firstStatics)
		{
			if (!field.IsInitOnly)
			{
				field.SetValue(null, Copy(value));
			}
			else if (field.GetValue(null) is IList list)
			{
				list.Clear();
				foreach (object item in (IList)value)
				{
					list.Add(item);
				}
			}
			else
			{
				var dictionary = (IDictionary)field.GetValue(null);
				dictionary.Clear();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					dictionary.Add(entry.Key, entry.Value);
				}
			}
		}
	}

	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		if (value is IList || value is IDictionary)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		return value;
	}

	/// <summary>The first scene, run until the title has faded in.</summary>
	protected static void Boot()
	{
		Example.FirstScene.Build();
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Title" && !SceneManager2.instance.loading.activeSelf, 600));
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A message window at the root, with its text label.</summary>
	protected static MessageWindow Window(string name)
	{
		var go = Inactive(name);
		var window = go.AddComponent<MessageWindow>();
		window.textMesh = new GameObject(name + "Text").AddComponent<UILabel>();
		go.SetActive(true);
		return window;
	}

	/// <summary>A message window with its text label.</summary>
	protected static MessageWindow Window(GameObject parent, string name)
	{
		var window = Add<MessageWindow>(parent, name);
		window.textMesh = Add<UILabel>(window.gameObject, "Text");
		return window;
	}

	/// <summary>A child object of parent with a new T on it.</summary>
	protected static T Add<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	/// <summary>A child object, as a scene holds its widgets.</summary>
	protected static GameObject Child(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		go.transform.parent = parent;
		return go;
	}

	protected static UILabel Label(string name, Transform parent)
	{
		return Child(name, parent).AddComponent<UILabel>();
	}

	protected static UISprite Sprite(string name, Transform parent)
	{
		return Child(name, parent).AddComponent<UISprite>();
	}

	/// <summary>A message window with its text label.</summary>
	protected static MessageWindow Window(string name, Transform parent)
	{
		MessageWindow window = Child(name, parent).AddComponent<MessageWindow>();
		window.textMesh = Label("Text", window.transform);
		return window;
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
		server.Stop();
		EngineHost.GameServer = null;
		EngineHost.SystemLanguage = SystemLanguage.Japanese;
		EngineHost.Reset(true);
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
