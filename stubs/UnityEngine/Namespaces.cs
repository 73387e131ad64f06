// Stand-in for the game engine's assertion and scene-management namespaces, which the scripts
// import; scenes are loaded through Application.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
