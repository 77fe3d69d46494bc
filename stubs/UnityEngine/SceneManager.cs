// Stand-in for Unity (UnityEngine.SceneManagement): plain replacement so the game's code runs without the engine;
// renders nothing. Scenes are not written: a loaded scene is an empty name in a list.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		// the first scene is the game's own
		private const string FIRST_SCENE = "Main";
		private static readonly List<string> f_scenes = new List<string> { FIRST_SCENE };

		public static int sceneCount { get { return f_scenes.Count; } }

		/// <summary>Additive adds an empty scene; Single replaces the list with it</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) {
				f_scenes.Clear();
			}
			f_scenes.Add(sceneName);
			Console.WriteLine("[Scene] load " + sceneName);
		}

		/// <summary>false when no scene of that name is loaded</summary>
		public static bool UnloadScene(string sceneName)
		{
			if (!f_scenes.Remove(sceneName)) {
				return false;
			}
			Console.WriteLine("[Scene] unload " + sceneName);
			return true;
		}

		internal static void Reset()
		{
			f_scenes.Clear();
			f_scenes.Add(FIRST_SCENE);
		}
	}
}
