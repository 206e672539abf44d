// Stand-in for UnityEngine.SceneManagement: loading a scene destroys the objects not kept with DontDestroyOnLoad
// and raises sceneLoaded (no scene files are read).
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene { }

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(int sceneBuildIndex)
		{
			foreach (GameObject go in EngineHost.AllGameObjects.Where(g => !g.transform.root.gameObject.dontDestroyOnLoad).ToArray())
				Object.DestroyImmediate(go);
			sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
		}

		internal static void Reset() => sceneLoaded = null;
	}
}
