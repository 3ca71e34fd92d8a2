// Stand-in for the AssetBundleManager of Unity's "AssetBundle Manager & Example" sample (namespace
// AssetBundles): bundles are downloaded with WWW.LoadFromCacheOrDownload(BaseDownloadingURL + name), so
// the engine stand-in serves them from Resources/AssetBundles/<name>/ (through the host mapping; an
// unmapped host fails as offline and the error is kept). Initialize loads the platform's manifest
// bundle (named after the platform, e.g. BaseDownloadingURL + "Android") and its asset
// "AssetBundleManifest". A loaded bundle is counted per load and unloaded when UnloadAssetBundle has
// been called as often. The stand-in bundles have no dependencies and are not cached by version.
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		internal int m_ReferencedCount = 1;

		internal LoadedAssetBundle(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
		}
	}

	public class AssetBundleManager : MonoBehaviour
	{
		static readonly Dictionary<string, LoadedAssetBundle> _loaded = new Dictionary<string, LoadedAssetBundle>();
		static readonly Dictionary<string, WWW> _downloading = new Dictionary<string, WWW>();
		static readonly Dictionary<string, int> _downloadingReferences = new Dictionary<string, int>();
		static readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

		static AssetBundleManager()
		{
			EngineHost.ResetHooks.Add(() => { BaseDownloadingURL = null; _loaded.Clear(); _downloading.Clear(); _downloadingReferences.Clear(); _errors.Clear(); });
		}

		public static string BaseDownloadingURL { get; set; }

		public static AssetBundleLoadManifestOperation Initialize()
		{
			string platformName;
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer: platformName = "iOS"; break;
				case RuntimePlatform.OSXPlayer: platformName = "OSX"; break;
				default: platformName = "Android"; break;
			}
			LoadAssetBundle(platformName);
			return new AssetBundleLoadManifestOperation(platformName, "AssetBundleManifest");
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
		{
			LoadAssetBundle(assetBundleName);
			return new AssetBundleLoadAssetOperationFull(assetBundleName, assetName);
		}

		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			Poll(assetBundleName);
			if (_errors.TryGetValue(assetBundleName, out error))
				return null;
			LoadedAssetBundle bundle;
			return _loaded.TryGetValue(assetBundleName, out bundle) ? bundle : null;
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			Poll(assetBundleName);
			LoadedAssetBundle bundle;
			if (!_loaded.TryGetValue(assetBundleName, out bundle) || --bundle.m_ReferencedCount > 0)
				return;
			bundle.m_AssetBundle.Unload(false);
			_loaded.Remove(assetBundleName);
		}

		static void LoadAssetBundle(string assetBundleName)
		{
			Poll(assetBundleName);
			LoadedAssetBundle bundle;
			if (_loaded.TryGetValue(assetBundleName, out bundle))
				bundle.m_ReferencedCount++;
			else if (_downloading.ContainsKey(assetBundleName))
				_downloadingReferences[assetBundleName]++;
			else
			{
				_errors.Remove(assetBundleName);
				_downloading[assetBundleName] = WWW.LoadFromCacheOrDownload(BaseDownloadingURL + assetBundleName, default(Hash128));
				_downloadingReferences[assetBundleName] = 1;
			}
		}

		// Moves a finished download to the loaded bundles or to the errors; true once nothing is downloading.
		internal static bool Poll(string assetBundleName)
		{
			WWW download;
			if (!_downloading.TryGetValue(assetBundleName, out download))
				return true;
			if (!download.isDone)
				return false;
			if (download.error != null || download.assetBundle == null)
			{
				_errors[assetBundleName] = "Failed downloading bundle " + assetBundleName + " from " + download.url + ": " + (download.error ?? "not a bundle");
				Debug.LogError(_errors[assetBundleName]);
			}
			else
				_loaded[assetBundleName] = new LoadedAssetBundle(download.assetBundle) { m_ReferencedCount = _downloadingReferences[assetBundleName] };
			download.Dispose();
			_downloading.Remove(assetBundleName);
			_downloadingReferences.Remove(assetBundleName);
			return true;
		}
	}
}
