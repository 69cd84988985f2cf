// Own code: VersionCheck, the version of the installed app as the support mail shows it.
/// <summary>
/// Version is the version name the device reports for the app (Utility.VersionName).
/// </summary>
public static class VersionCheck {
	public static string Version {
		get {
			return Utility.VersionName;
		}
	}
}
