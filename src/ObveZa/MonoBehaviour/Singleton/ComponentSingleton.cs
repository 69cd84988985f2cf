/*
 * Base class that gives each MonoBehaviour type T one shared instance. Instance finds it lazily
 * with FindObjectOfType and caches it in a static field that is separate for every T. Awake
 * destroys only this component, not its GameObject, when another object already holds that slot.
 */
using UnityEngine;
using ObveZa.Basic;

namespace ObveZa.MonoBehaviour.Singleton {
	/// <summary>
	/// Component Singleton
	/// </summary>
	public class ComponentSingleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour {
		private static T instance = default(T);
		/// <summary>
		/// インスタンス
		/// </summary>
		public static T Instance {
			get {
				if(instance == null) {
					instance = FindObjectOfType(typeof(T)) as T;
					if(instance == null) {
						Debug.Log(String.Append(typeof(T).Name, "は存在しません。"));
					}
				}
				return instance;
			}
		}

		protected void Awake() {
			CheckExistInstance();
		}

		/// <summary>
		/// インスタンスが自身のものか確認
		/// </summary>
		/// <returns>true : インスタンス確認完了、false : インスタンスが自身のものではない。</returns>
		protected bool CheckExistInstance() {
			if(this == ComponentSingleton<T>.Instance) {
				return true;
			}
			Destroy(this);
			return false;
		}
	}
}
