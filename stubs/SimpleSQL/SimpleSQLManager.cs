// Stand-in for SimpleSQL.SimpleSQLManager (SimpleSQL kit): a working copy of a bundled SQLite database under the persistent data folder, queried through sqlite-net-pcl.
using System.Collections.Generic;
using System.IO;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
	public class SimpleSQLManager : MonoBehaviour
	{
		/// <summary>
		/// The bundled database, a `&lt;name&gt;.bytes` asset; the scene sets it.
		/// </summary>
		public TextAsset databaseFile;

		private SQLiteConnection connection;

		/// <summary>
		/// Opened on the first statement, so the scene may set databaseFile after Awake. The working
		/// copy is the file ORMAccessMst overwrites on a version change:
		/// persistentDataPath with "files" swapped for "DB", then "/&lt;asset name&gt;.bytes". A missing
		/// file is first copied from the asset.
		/// </summary>
		private SQLiteConnection Connection
		{
			get
			{
				if (connection == null)
				{
					string path = Application.persistentDataPath.Replace("files", "DB") + "/" + databaseFile.name + ".bytes";
					if (!File.Exists(path))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						File.WriteAllBytes(path, databaseFile.bytes);
					}
					connection = new SQLiteConnection(path);
				}
				return connection;
			}
		}

		/// <summary>
		/// Runs a SELECT; columns fill the properties of T with the same name (case ignored), ? takes
		/// the args in order (enums as their int).
		/// </summary>
		public List<T> Query<T>(string sql, params object[] args) where T : new()
		{
			return Connection.Query<T>(sql, args);
		}

		/// <summary>
		/// The first row of a SELECT, or default(T) with recordExists false when there is none.
		/// </summary>
		public T QueryFirstRecord<T>(out bool recordExists, string sql, params object[] args) where T : new()
		{
			List<T> rows = Connection.Query<T>(sql, args);
			recordExists = rows.Count > 0;
			return recordExists ? rows[0] : default(T);
		}

		/// <summary>
		/// Runs a statement that returns no rows; answers the number of rows changed.
		/// </summary>
		public int Execute(string sql, params object[] args)
		{
			return Connection.Execute(sql, args);
		}

		private void OnDestroy()
		{
			if (connection != null)
			{
				connection.Close();
				connection = null;
			}
		}
	}
}
