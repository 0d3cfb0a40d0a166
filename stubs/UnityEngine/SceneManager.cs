// Stand-in for Unity's SceneManager and Scene: loads go through StandIn.Player's registered scene builders.
using StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;

		public string name { get { return sceneName; } }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Player.LoadScene(sceneName); }

		public static Scene GetActiveScene() { return new Scene { sceneName = Player.activeScene }; }
	}
}
