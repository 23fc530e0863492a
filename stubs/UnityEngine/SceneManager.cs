// Stand-in for Unity's engine (UnityEngine.SceneManagement): scene loading; the host builds each scene in sceneLoaded.
using System.Collections.Generic;
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_Done;
		public bool isDone => m_Done;
		public float progress => m_Progress;
		// while false, progress stops at 0.9 and the scene waits
		public bool allowSceneActivation { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		internal string m_Name;
		internal int m_Handle;
		public string name => m_Name;
	}

	public static class SceneManager
	{
		internal static Scene s_Active;
		static int s_Handles;
		static readonly List<(string name, AsyncOperation op)> s_Loads = new List<(string, AsyncOperation)>();

		/// <summary>Raised after a load has removed the old scene's objects; the host builds the new scene's objects here
		/// (their Awake/OnEnable wait until every handler has returned).</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => s_Active;

		// the load happens at the start of the next frame, as in Unity
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			s_Loads.Add((sceneName, op));
			return op;
		}

		internal static void Reset()
		{
			s_Loads.Clear();
			s_Active = default;
		}

		internal static void FrameStart()
		{
			if (s_Loads.Count == 0) return;
			(string name, AsyncOperation op) = s_Loads[0];
			op.m_Progress = 0.9f;
			if (!op.allowSceneActivation) return;
			s_Loads.RemoveAt(0);
			Activate(name);
			op.m_Progress = 1f;
			op.m_Done = true;
		}

		// destroys every root object not kept by DontDestroyOnLoad, then raises sceneLoaded
		internal static void Activate(string sceneName)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) Engine.DestroyNow(go);
			s_Active = new Scene { m_Name = sceneName, m_Handle = ++s_Handles };
			using (Engine.Building())
				sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
		}
	}
}
