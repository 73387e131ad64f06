// Stand-in for the game engine's assertion and scene-management namespaces, which the scripts
// import; scenes are loaded through Application.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition)
		{
			if (!condition) throw new System.Exception("Assertion failed");
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Application.LoadLevel(sceneName);
		}
	}
}
