/*
 * Persistent singleton that builds JsonOperation requests; the static Create overloads forward to
 * the scene's instance. Connect wraps the caller's failure callback so that, after it runs or
 * throws, URL.GetDomain(true) moves to another server domain. The returned operation is not sent
 * yet: the caller adds any callbacks or fields and then calls Start, whose coroutine runs on this
 * manager.
 */
using UnityEngine;
using System;
using ObveZa.Basic;
using ObveZa.MonoBehaviour.Singleton;

// Json接続機能
namespace ObveZa.MonoBehaviour.WWW.Json {
	/// <summary>WWW+Json接続</summary>
	public class JsonManager : DontDestroySingleton<JsonManager> {
		public static JsonOperation Create(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] parameter) {
			// Logs and returns null when no JsonManager exists in the scene.
			if(Instance == null) { Debug.Log("JsonManagerが見つかりませんでした。"); return null; }
			return Instance.Connect(url, success, failure, @finally, parameter);
		}

		public static JsonOperation Create(string url, Action<JsonOperation> success, params string[] parameter) {
			return Instance.Connect(url, success, null, null, parameter);
		}

		public static JsonOperation Create(string url, params string[] parameter) {
			return Instance.Connect(url, null, null, null, parameter);
		}

		public JsonOperation Connect(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] parameter) {
			if(string.IsNullOrEmpty(url)) { Debug.Log("urlが設定されていません。"); return null; }
			// This wrapper is always passed, so the operation's failure list exists even when
			// failure is null.
			Action<JsonOperation> step = (jo) => {
				try {
					if(failure != null) {
						failure(jo);
					}
				}
				finally {
					// A URL string built earlier keeps the old domain; only URL properties read
					// after this call use the new one.
					URL.GetDomain(true);
				}
			};
			return new JsonOperation(this, url, success, step, @finally, parameter);
		}

		public JsonOperation Connect(string url, Action<JsonOperation> success, params string[] parameter) {
			return this.Connect(url, success, null, null, parameter);
		}

		public JsonOperation Connect(string url, params string[] parameter) {
			return this.Connect(url, null, null, null, parameter);
		}
	}
}
