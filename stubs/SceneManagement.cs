// Stand-in for UnityEngine.SceneManagement: scenes are built by builders the host registers with the engine.
// LoadSceneAsync builds the named scene at once and raises sceneLoaded; LoadScene replaces everything with the
// scene at that build index at the start of the next frame.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Hosting;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal sealed class Data
		{
			public string name;
			public int buildIndex;
			public readonly List<GameObject> roots = new List<GameObject>();
		}

		internal readonly Data data;

		internal Scene(Data data) { this.data = data; }

		public GameObject[] GetRootGameObjects()
		{
			return data.roots.ToArray();
		}
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void ResetEvents()
		{
			sceneLoaded = null;
		}

		internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
		{
			sceneLoaded?.Invoke(scene, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var scene = new Scene(Engine.Build(sceneName));
			RaiseLoaded(scene, mode);
			return new AsyncOperation { isDone = true };
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.LoadScene(sceneBuildIndex);
		}

		public static void MergeScenes(Scene sourceScene, Scene destinationScene)
		{
			Engine.Merge(sourceScene.data, destinationScene.data);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(Engine.activeScene);
		}
	}
}
