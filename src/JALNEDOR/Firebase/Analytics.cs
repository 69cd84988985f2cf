/*
 * Turns on Firebase Analytics for a given user once Firebase dependencies check out, and logs
 * login events. Initialize checks dependencies first. If they are not available, it runs the async
 * fix and checks again in its continuation, configuring only on success and logging an error
 * otherwise. The static status field keeps the latest check result.
 */
using Firebase;
using Firebase.Analytics;

namespace JALNEDOR.Firebase {
	public static class Analytics {

		/// <summary>
		/// Starts as not available until Initialize performs a real check.
		/// </summary>
		private static DependencyStatus _dependencyStatus = DependencyStatus.UnavailableOther;

		public static void Initialize(string userId) {
			// Setup is wrapped in a delegate so the immediate path and the post-fix path run
			// identical code.
			var initialize = new System.Action(() => {
				FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
				FirebaseAnalytics.SetUserProperty(
					FirebaseAnalytics.UserPropertySignUpMethod,
					"Google");
			// Set the user ID.
				FirebaseAnalytics.SetUserId(userId);
			});

			_dependencyStatus = FirebaseApp.CheckDependencies();
			if (_dependencyStatus != DependencyStatus.Available) {
				FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
					_dependencyStatus = FirebaseApp.CheckDependencies();
					if (_dependencyStatus == DependencyStatus.Available) {
						initialize();
					} else {
						UnityEngine.Debug.LogError(
							"Could not resolve all Firebase dependencies: " + _dependencyStatus);
					}
				});
			} else {
				initialize();
			}
		}

		public static void Login() {
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
		}
	}
}
