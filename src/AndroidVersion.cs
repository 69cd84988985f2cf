// Own code: the app's version code as the device reports it (Service.cs sends it as app_ver).
public static class AndroidVersion {
	/// <summary>
	/// The version code of the installed app, the same as Utility.VersionCode.
	/// </summary>
	public static int GetVersionCode() {
		return Utility.VersionCode;
	}
}
