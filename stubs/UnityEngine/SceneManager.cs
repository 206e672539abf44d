// Stand-in for UnityEngine.SceneManagement: loading a scene destroys the objects not kept with DontDestroyOnLoad
// and raises sceneLoaded (no scene files are read).
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded => true;
	}

	public static class SceneManager
	{
		static Scene active = new Scene { name = "Main", buildIndex = 0 };

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => active;

		public static void LoadScene(int sceneBuildIndex) => Load(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex }, LoadSceneMode.Single);
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(new Scene { name = sceneName, buildIndex = -1 }, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			LoadScene(sceneName, mode);
			return new AsyncOperation { isDone = true };
		}

		static void Load(Scene scene, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineHost.SceneObjects.Where(g => !g.transform.root.gameObject.dontDestroyOnLoad).ToArray())
					Object.DestroyImmediate(go);
				active = scene;
				EngineHost.LevelLoadTime = Time.time;
			}
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void Reset()
		{
			sceneLoaded = null;
			active = new Scene { name = "Main", buildIndex = 0 };
		}
	}
}
