// Stand-in for UnityEngine.SceneManagement: a scene is built by the builder that the host registered
// under its name (Engine.RegisterScene); inside a frame the load happens at the frame's end.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
	}
}
