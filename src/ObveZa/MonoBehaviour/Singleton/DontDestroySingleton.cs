/*
 * Same lookup as the component singleton, but the instance that wins in Awake is kept across scene
 * loads with DontDestroyOnLoad. A duplicate has its whole GameObject destroyed, taking any other
 * components on it too.
 */
using UnityEngine;
using ObveZa.Basic;

namespace ObveZa.MonoBehaviour.Singleton {
	/// <summary>
	/// Don'tDestroyOnLoad Singleton
	/// </summary>
	public class DontDestroySingleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour {
		private static T instance = default(T);
		/// <summary>
		/// インスタンス
		/// </summary>
		public static T Instance {
			get {
				if(instance == null) {
					// Whichever object FindObjectOfType returns becomes the instance, not
					// necessarily the first one to wake.
					instance = FindObjectOfType(typeof(T)) as T;
					if(instance == null) {
						Debug.Log(String.Append(typeof(T).Name, "は存在しません。"));
					}
				}
				return instance;
			}
		}

		protected void Awake() {
			if(CheckExistInstance()) {
				DontDestroyOnLoad(this);
			}
		}

		/// <summary>
		/// インスタンスが自身のものか確認
		/// </summary>
		/// <returns>true : インスタンス確認完了、false : インスタンスが自身のものではない。</returns>
		protected bool CheckExistInstance() {
			if(this == DontDestroySingleton<T>.Instance) {
				return true;
			}
			Destroy(gameObject);
			Destroy(this);
			return false;
		}
	}
}
