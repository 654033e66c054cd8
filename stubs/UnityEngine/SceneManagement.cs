// Stand-in for UnityEngine.SceneManagement: LoadScene reloads at the end of the current Host.Step through the registered scene builder.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Host.sceneName }; }
		public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
	}
}
