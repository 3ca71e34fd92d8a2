// Stand-in for the load operations of Unity's "AssetBundle Manager & Example" sample (namespace
// AssetBundles): coroutines (IEnumerator) that keep running until the bundle's download is over; the
// asset is then loaded from the bundle once (null if the download failed).
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !IsDone();
		}

		public void Reset()
		{
		}

		public abstract bool IsDone();
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : Object;
	}

	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		readonly string _assetBundleName;
		readonly string _assetName;
		Object _asset;

		internal AssetBundleLoadAssetOperationFull(string assetBundleName, string assetName)
		{
			_assetBundleName = assetBundleName;
			_assetName = assetName;
		}

		public override bool IsDone()
		{
			return AssetBundleManager.Poll(_assetBundleName);
		}

		public override T GetAsset<T>()
		{
			if (_asset == null && IsDone())
			{
				string error;
				LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(_assetBundleName, out error);
				if (bundle != null && bundle.m_AssetBundle != null)
					_asset = bundle.m_AssetBundle.LoadAsset<T>(_assetName);
			}
			return _asset as T;
		}
	}

	// Loads the manifest (UnityEngine.AssetBundleManifest) from the platform's manifest bundle.
	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		internal AssetBundleLoadManifestOperation(string assetBundleName, string assetName) : base(assetBundleName, assetName)
		{
		}
	}
}
