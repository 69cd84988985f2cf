// Stand-in for UnityEngine.Resources and TextAsset (engine): assets read from the folder EngineHost.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] TextExtensions = { ".bytes", ".txt", ".json", ".csv", ".sql", ".xml", ".html", ".htm", ".yaml" };
		static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void ClearCache() { s_Cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', '/').Trim('/');

			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				GameObject prefab = EngineHost.Prefab(path);
				if (prefab != null)
				{
					if (systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return prefab;
					return prefab.GetComponent(systemTypeInstance);
				}
			}

			string file = FindFile(path);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object asset;
			if (!s_Cache.TryGetValue(file, out asset) || !asset)
			{
				if (Array.IndexOf(TextExtensions, ext) >= 0)
					asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
				else if (Array.IndexOf(ImageExtensions, ext) >= 0)
				{
					var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
					tex.LoadImage(File.ReadAllBytes(file));
					asset = tex;
				}
				else return null;
				s_Cache[file] = asset;
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		// The file at path (relative to ResourcesPath) whose name without extension matches.
		static string FindFile(string path)
		{
			string root = EngineHost.ResourcesPath;
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta", StringComparison.Ordinal)) continue;
				if (Path.GetFileNameWithoutExtension(f) == stem) return f;
			}
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var list = new List<Object>(EngineHost.ObjectsOfType(type, true));
			var arr = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Object[])arr;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			// This only drops the cached object, so the next Load builds a new one from the file,
			// while Unity frees the asset's loaded data.
			foreach (var pair in new List<KeyValuePair<string, Object>>(s_Cache))
				if (ReferenceEquals(pair.Value, assetToUnload)) s_Cache.Remove(pair.Key);
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		// UTF-8, without a byte order mark
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}
}
