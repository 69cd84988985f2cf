// Stand-in for UnityEngine.SceneManagement (engine): SceneManager and Scene over EngineHost's scene loading.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name) { m_Name = name; }

		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(EngineHost.ActiveScene); }

		public static void LoadScene(string sceneName) { EngineHost.RequestLoad(sceneName, false, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			EngineHost.RequestLoad(sceneName, false, op);
			return op;
		}
	}
}
