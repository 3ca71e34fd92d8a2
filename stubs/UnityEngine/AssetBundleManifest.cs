// Stand-in for UnityEngine.AssetBundleManifest (Unity engine): the list of bundles and their
// hashes, an asset of the platform's manifest bundle, i.e. a data file
// Resources/AssetBundles/<platform>/AssetBundleManifest.json:
//   { "type": "AssetBundleManifest", "fields": { "bundles": [ { "name": "levels", "hash": "<32 hex digits>" } ] } }
using System;

namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		[Serializable]
		class Entry
		{
			public string name;
			public string hash;
		}

		[SerializeField] Entry[] bundles;

		public string[] GetAllAssetBundles() => Array.ConvertAll(bundles ?? new Entry[0], b => b.name);

		public Hash128 GetAssetBundleHash(string assetBundleName) =>
			Hash128.Parse(Array.Find(bundles ?? new Entry[0], b => b.name == assetBundleName)?.hash);
	}
}
