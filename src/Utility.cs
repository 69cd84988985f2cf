/*
 * Static helpers for device and app details, mostly pass-throughs to Cross.Android.UserData, plus
 * two persisted identifiers. GenerateId lives in a text file under the save storage directory.
 * DeviceId falls back from the platform ID to the MAC address and then to a value saved in
 * PlayerPrefs. Japanese is derived from the country code.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class Utility
{
	#region public static property

	/// <summary>
	/// 日本語か
	/// </summary>
	public static bool Japanese { get { return CountryCode.ToLower() == "jp"; } }

	/// <summary>
	/// 広告識別子(現在は端末名を返す)
	/// </summary>
	public static string AdvertisingId
	{
		get
		{
			return Cross.Android.UserData.DeviceModel;
		}
	}

	public static string GenerateId
	{
		get
		{
			// The path is plain concatenation, so SaveStorageDirectory must end with a separator
			// for the file to land inside that directory.
			string file = SaveStorageDirectory + GenerateIdFile;
			Debug.Log("GenerateId Read : " + file);
			if(File.Exists(file) == true)
			{
				using (StreamReader stream = new StreamReader(file))
				{
					// Every get rereads the file and stores the text in generateId; a missing file
					// returns null instead.
					generateId = stream.ReadToEnd();
					stream.Close();
				}
				return generateId;
			}
			return null;
		}
		set
		{
			// Null is written as an empty file, so a later read returns an empty string rather
			// than null.
			if(value == null) value = string.Empty;
			string file = SaveStorageDirectory + GenerateIdFile;
			Debug.Log("GenerateId Write : " + file);
			// FileCustom.Create is only a gate: if it returns null nothing is written; otherwise
			// its stream is closed before StreamWriter reopens the path with append false,
			// replacing earlier content.
			var fileStream = Cross.FileCustom.Create(file);
			if(fileStream != null)
			{
				fileStream.Close();
				using (StreamWriter stream = new StreamWriter(file, false))
				{
					int len = value.Length;
					for(int i = 0; i < len; i++)
					{
						stream.Write(value[i]);
					}
					stream.Close();
				}
			}
		}
	}

	/// <summary>
	/// 端末のDeviceID取得
	/// </summary>
	public static string DeviceId
	{
		get
		{
			// The first non-empty source wins: platform device ID, then MAC address, then the
			// PlayerPrefs value, which defaults to an empty string when never set.
			string deviceId = string.Empty;
			deviceId = Cross.Android.UserData.DeviceId;
			if(!string.IsNullOrEmpty(deviceId))
			{
				return deviceId;
			}

			deviceId = Cross.Android.UserData.MacAddress;	// 多くのスマートフォンで取れない場合あり
			if(!string.IsNullOrEmpty(deviceId))
			{
				return deviceId;
			}

			deviceId = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
			return deviceId;
		}
		set
		{
			// The setter writes only PlayerPrefs, so a stored value is returned only when both
			// platform sources come back empty.
			PlayerPrefs.SetString(DeviceIdKey, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 端末名
	/// </summary>
	public static string DeviceModel
	{
		get
		{
			return Cross.Android.UserData.DeviceModel;
		}
	}

	/// <summary>
	/// 端末のCountryCode(ISOCountryCode)
	/// </summary>
	public static string CountryCode
	{
		get
		{
			return Cross.Android.UserData.CountryCode;
		}
	}

	/// <summary>
	/// 端末のCountryCode(SimからISOCountryCode)
	/// </summary>
	public static string CountryCodeSim
	{
		get
		{
			return Cross.Android.UserData.CountryCodeSim;
		}
	}

	/// <summary>
	/// 端末のCountryCode(SimからISOCountryCodeなければ言語)
	/// </summary>
	public static string CountryCodeSimOrLanguage
	{
		get
		{
			return Cross.Android.UserData.CountryCodeSimOrLanguage;
		}
	}
	
	/// <summary>
	/// 端末のアプリバージョンコード
	/// </summary>
	public static int VersionCode
	{
		get
		{
			return Cross.Android.UserData.VersionCode;
		}
	}

	/// <summary>
	/// 端末のアプリバージョン名
	/// </summary>
	public static string VersionName
	{
		get
		{
			return Cross.Android.UserData.VersionName;
		}
	}

	/// <summary>
	/// 端末保存ディレクトリ
	/// </summary>
	public static string SaveStorageDirectory
	{
		get
		{
			return Cross.Android.UserData.SaveStorageDirectory;
		}
	}
	#endregion

	#region public static method
	/// <summary>
	/// Databasesディレクトリ
	/// </summary>
	public static string GetDatabasesDirectory(string dbName)
	{
		return Cross.Android.UserData.GetDatabasesDirectory(dbName);
	}
	#endregion

	#region private field
	private const string	DeviceIdKey			= "Utility.DeviceIdKey";
	private const string	GenerateIdFile		= "GenerateId.txt";
	private static string	generateId			= string.Empty;
	#endregion
}
