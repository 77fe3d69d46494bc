/*
 * Caches assets loaded synchronously from Resources in one dictionary per asset type, keyed by
 * path, behind a single lazily made instance. The Get methods load on first request, so calling
 * the preload methods first is optional. IsLoading is always false because every load has finished
 * by the time its call returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// リソースの読み込みとキャッシュ(Resourcesから同期で読む)
	/// スプライトとサウンドはここから取り出す
	/// </summary>
	public class ResourceLoader
	{
		/// <summary>
		/// Created on first GetInstance and never replaced.
		/// </summary>
		private static ResourceLoader f_instance;

		// 読み込んだもの(パス -> アセット)
		private Dictionary<string, GameObject> f_prefabDict = new Dictionary<string, GameObject>();
		/// <summary>
		/// Each type has its own dictionary, so the same path can be cached as a prefab and as a
		/// sound separately.
		/// </summary>
		private Dictionary<string, AudioClip> f_soundDict = new Dictionary<string, AudioClip>();
		private Dictionary<string, Texture2D> f_textureDict = new Dictionary<string, Texture2D>();

		public static ResourceLoader GetInstance()
		{
			if (f_instance == null) {
				f_instance = new ResourceLoader();
			}
			return f_instance;
		}

		// ---------------------------------------
		// 読み込み

		public void LoadRsPrefab(string[] names, System.Action callback = null)
		{
			foreach (string name in names) {
				// A missing asset is logged and not cached. The loop continues, and the callback
				// still runs.
				_Load(f_prefabDict, name);
			}
			if (callback != null) {
				// Runs before this method returns, since nothing is loaded asynchronously.
				callback();
			}
		}

		public void LoadRsSound(string[] names, System.Action callback = null)
		{
			foreach (string name in names) {
				_Load(f_soundDict, name);
			}
			if (callback != null) {
				callback();
			}
		}

		public void LoadRsTexture(string name)
		{
			_Load(f_textureDict, name);
		}

		/// <summary>
		/// 読み込み中か。読み込みは同期なので、呼び出しから戻ったときには終わっている
		/// </summary>
		public bool IsLoading()
		{
			return false;
		}

		// ---------------------------------------
		// 解放

		public void UnloadRsSound(string[] names)
		{
			foreach (string name in names) {
				// Only drops the cache entry. A later GetSound loads the asset from Resources
				// again.
				f_soundDict.Remove(name);
			}
		}

		public void UnloadRsTexture(string name)
		{
			f_textureDict.Remove(name);
		}

		// ---------------------------------------
		// 取り出し(読み込まれていなければここで読む)

		public GameObject GetPrefab(string name)
		{
			return _Load(f_prefabDict, name);
		}

		public AudioClip GetSound(string name)
		{
			return _Load(f_soundDict, name);
		}

		public Texture2D GetTexture(string name)
		{
			return _Load(f_textureDict, name);
		}

		/// <summary>
		/// キャッシュになければResourcesから読む。無ければエラーを出してnull
		/// </summary>
		private T _Load<T>(Dictionary<string, T> dict, string name) where T : UnityEngine.Object
		{
			T asset;
			// A cache hit returns without touching Resources.
			if (dict.TryGetValue(name, out asset)) {
				return asset;
			}

			asset = Resources.Load<T>(name);
			// Failures are not cached, so each later request for the same path tries
			// Resources.Load again and logs again.
			if (asset == null) {
				Debug.LogError("[ResourceLoader] " + typeof(T).Name + " not found: " + name);
				return null;
			}
			dict[name] = asset;
			return asset;
		}
	}
}
