// Own code of the in-house framework (Cross.Singleton<T>): the same component singleton as ObveZa's ComponentSingleton<T>, under the name Loading.cs uses.
namespace Cross {
	/// <summary>
	/// Component singleton: Instance finds the one component of type T in the scene.
	/// </summary>
	public class Singleton<T> : ObveZa.MonoBehaviour.Singleton.ComponentSingleton<T> where T : UnityEngine.MonoBehaviour {
	}
}
