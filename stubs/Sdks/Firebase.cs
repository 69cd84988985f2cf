// Stand-in for the Firebase SDK (Firebase.FirebaseApp, Firebase.DependencyStatus,
// Firebase.Analytics.FirebaseAnalytics): nothing is sent. Its dependencies are present, and analytics keeps
// what it was given.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableOther
	}

	public static class FirebaseApp
	{
		/// <summary>
		/// This always reports Available without checking anything, whereas the real SDK on Android
		/// checks Google Play services and can report other statuses.
		/// </summary>
		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		public static Task<DependencyStatus> FixDependenciesAsync()
		{
			return Task.FromResult(CheckDependencies());
		}
	}
}

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string UserPropertySignUpMethod = "sign_up_method";
		public const string EventLogin = "login";

		public static bool CollectionEnabled;
		public static string UserId;
		public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();
		public static readonly List<string> LoggedEvents = new List<string>();

		public static void SetAnalyticsCollectionEnabled(bool enabled) { CollectionEnabled = enabled; }
		public static void SetUserProperty(string name, string value) { UserProperties[name] = value; }
		public static void SetUserId(string userId) { UserId = userId; }
		public static void LogEvent(string name) { LoggedEvents.Add(name); }
	}
}
