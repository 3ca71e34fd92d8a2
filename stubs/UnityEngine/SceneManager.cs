// Stand-in for UnityEngine.SceneManagement (Unity engine): SceneManager, Scene, LoadSceneMode. Scenes are
// names in a build list (EngineHost.SetScenes). A load happens at the start of the next frame: Single mode
// destroys every root object not kept by DontDestroyOnLoad, then sceneLoaded is raised (the host answers it by
// creating the scene's objects, which then belong to that scene), then OnLevelWasLoaded(index) is sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		internal int m_handle;
		internal int m_buildIndex;
		internal string m_name;

		public int buildIndex => m_buildIndex;
		public string name => m_name;
	}

	public class SceneManager
	{
		internal const int DontDestroyOnLoadHandle = -1;

		internal static readonly List<string> s_buildScenes = new List<string>();
		static Scene s_active = Initial;
		static Scene? s_loading;
		static int s_nextHandle = 1;

		// The untitled scene that holds objects made before any load.
		static Scene Initial => new Scene { m_handle = 0, m_buildIndex = -1, m_name = "" };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => s_active;

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
			LoadSceneAsync(sceneBuildIndex, mode);

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			int index = s_buildScenes.IndexOf(sceneName);
			if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			else LoadSceneAsync(index, mode);
		}

		// Completes on the next frame.
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= s_buildScenes.Count)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			op.CompleteNextFrame(() => Load(sceneBuildIndex, mode));
			return op;
		}

		internal static int SceneForNewObject() => (s_loading ?? s_active).m_handle;

		static void Load(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				List<GameObject> unloaded = EngineHost.RootObjects().FindAll(go => go.m_scene != DontDestroyOnLoadHandle);
				foreach (GameObject go in unloaded) EngineHost.DisableTree(go);
				foreach (GameObject go in unloaded) EngineHost.DestroyNow(go);
			}
			var scene = new Scene { m_handle = s_nextHandle++, m_buildIndex = index, m_name = s_buildScenes[index] };
			if (mode == LoadSceneMode.Single) s_active = scene;
			s_loading = scene;
			try { sceneLoaded?.Invoke(scene, mode); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_loading = null; }
			EngineHost.SendToAll("OnLevelWasLoaded", index);
		}

		internal static void Reset()
		{
			s_buildScenes.Clear();
			s_active = Initial;
			s_loading = null;
			sceneLoaded = null;
		}
	}
}
