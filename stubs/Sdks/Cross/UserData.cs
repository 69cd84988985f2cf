// Stand-in for the in-house framework's Cross.Android.UserData (platform): the device's data that Android gives (ids, model, country, app version, folders), taken from the engine stand-in where it has them, else fixed stand-in values.
using System;
using System.IO;
using UnityEngine;

namespace Cross.Android {
	public static class UserData {
		/// <summary>The app's version code (InformationManager sends 65 as app_ver).</summary>
		const int AppVersionCode = 65;
		/// <summary>The file under persistentDataPath that keeps the generated device id.</summary>
		const string DeviceIdFile = "device_id.txt";

		/// <summary>
		/// The device's id: generated once and kept in a file under persistentDataPath, so it stays
		/// the same for that folder.
		/// </summary>
		public static string DeviceId {
			get {
				string file = Path.Combine(Application.persistentDataPath, DeviceIdFile);
				if(File.Exists(file)) {
					return File.ReadAllText(file);
				}
				string id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(file, id);
				return id;
			}
		}

		/// <summary>The MAC address: current Android answers this fixed value to apps.</summary>
		public static string MacAddress {
			get { return "02:00:00:00:00:00"; }
		}

		public static string DeviceModel {
			get { return SystemInfo.deviceModel; }
		}

		/// <summary>The locale's country (upper case): JP when the device's language is Japanese, else US.</summary>
		public static string CountryCode {
			get { return Application.systemLanguage == SystemLanguage.Japanese ? "JP" : "US"; }
		}

		/// <summary>The SIM's country (lower case, as Android gives it): the same country as CountryCode.</summary>
		public static string CountryCodeSim {
			get { return CountryCode.ToLower(); }
		}

		/// <summary>The SIM's country, or the language when there is no SIM; the stand-in device has a SIM.</summary>
		public static string CountryCodeSimOrLanguage {
			get { return CountryCodeSim; }
		}

		public static int VersionCode {
			get { return AppVersionCode; }
		}

		public static string VersionName {
			get { return Application.version; }
		}

		/// <summary>The app's own save folder, ending with a slash (Utility appends file names).</summary>
		public static string SaveStorageDirectory {
			get { return Application.persistentDataPath + "/"; }
		}

		/// <summary>
		/// The shared storage root (no trailing slash). On Android persistentDataPath is
		/// &lt;root&gt;/Android/data/&lt;package&gt;/files, so the root is four folders above it.
		/// </summary>
		public static string ExternalStorageDirectory {
			get { return Path.GetFullPath(Path.Combine(Application.persistentDataPath, "../../../..")).TrimEnd('/'); }
		}

		/// <summary>The path of the database file dbName in the app's databases folder.</summary>
		public static string GetDatabasesDirectory(string dbName) {
			return Application.persistentDataPath + "/databases/" + dbName;
		}
	}
}
