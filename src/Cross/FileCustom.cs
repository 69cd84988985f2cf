// Own code of the in-house framework (Cross.FileCustom): creates a file, and its folder when missing.
using System.IO;
using UnityEngine;

namespace Cross {
	public static class FileCustom {
		/// <summary>
		/// Creates (or empties) the file at path, creating its folder first when it is missing,
		/// and returns the open stream; null when the file cannot be created.
		/// </summary>
		public static FileStream Create(string path) {
			try {
				string folder = Path.GetDirectoryName(path);
				if(!string.IsNullOrEmpty(folder)) {
					Directory.CreateDirectory(folder);
				}
				return File.Create(path);
			}
			catch(System.Exception e) when (e is IOException || e is System.UnauthorizedAccessException) {
				Debug.Log("FileCustom.Create failed : " + path + " : " + e.Message);
				return null;
			}
		}
	}
}
