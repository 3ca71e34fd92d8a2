using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

/// <summary>
/// GetInstance casts the shared Instance to this type, so it only works when the registered
/// instance is this subclass.
/// </summary>
public class SmashTime_BundleLoader : BundleLoader
{
	private const string _BUNDLE_BACKGROUNDS = "backgrounds";
	private const string _BUNDLE_ENEMIES = "enemies";
	private const string _BUNDLE_HEROES = "heroes";
	private const string _BUNDLE_HEROSKINS = "heroskins";
	/// <summary>
	/// Bundle names are lowercased and their spaces turned into underscores before lookup, so this
	/// one becomes "ui_banners".
	/// </summary>
	private const string _BUNDLE_BANNERS = "UI Banners";
	private const string _BUNDLE_LEVELS = "levels";
	
	/// <summary>
	/// Asset name of the LevelsData object inside the levels bundle.
	/// </summary>
	private const string _LEVELS_DATA = "LevelsData";
	/// <summary>
	/// Suffix that names the second background collection, e.g. "Background Desert" becomes
	/// "Background Desert Assets".
	/// </summary>
	private const string _BACKGROUND_ASSETS = " Assets";
	
	/// <summary>
	/// Worlds missing from this table make LoadBackground and UnloadBackground end without doing
	/// anything; the same holds for the enemy and hero tables below.
	/// </summary>
	private readonly Dictionary<EWORLD_TYPE, string> _WORLD_BG_BUNDLES = new Dictionary<EWORLD_TYPE, string>()
	{
		{EWORLD_TYPE.DESERT, "Background Desert"}, 
		{EWORLD_TYPE.FOREST, "Background Forest"}, 
		{EWORLD_TYPE.CASTLE, "Background Castle"}, 
		{EWORLD_TYPE.HALLOWEEN, "Background Halloween"},
		{EWORLD_TYPE.CHRISTMAS, "Background Christmas"},
		{EWORLD_TYPE.RAIN_FOREST, "Background RainForest"},
		{EWORLD_TYPE.VILLAGE, "Background Village"}
	};
	
	private readonly Dictionary<EENEMY_TYPE, string> _ENEMY_BUNDLES = new Dictionary<EENEMY_TYPE, string>()
	{
		{EENEMY_TYPE.GREEN, "GreenEnemy"},
		{EENEMY_TYPE.RED, "RedEnemy"},
		{EENEMY_TYPE.BLARGH, "BlarghEnemy"},
		{EENEMY_TYPE.BLERGH, "BlerghEnemy"},
		{EENEMY_TYPE.BLIRGH, "BlirghEnemy"},
		{EENEMY_TYPE.WORMINI, "WorminiEnemy"},
		{EENEMY_TYPE.BOUNCINI, "BounciniEnemy"},
		{EENEMY_TYPE.GOLDEN_BOUNCINI, "GoldenBounciniEnemy"},
	};
	
	/// <summary>
	/// Besides naming hero collections, each value is stripped from skin texture names to build
	/// skin collection names in LoadHero and UnloadHero.
	/// </summary>
	private readonly Dictionary<EHERO_TYPE, string> _HERO_BUNDLES = new Dictionary<EHERO_TYPE, string>()
	{
		{EHERO_TYPE.AGNES, "Agnes"},
		{EHERO_TYPE.ANIKI_BOBO, "AnikiBobo"},
		{EHERO_TYPE.HAKA, "Haka"},
		{EHERO_TYPE.HOGAR, "Hogar"},
		{EHERO_TYPE.SEBASTIAN, "Sebastian"},
		{EHERO_TYPE.ZOE, "Zoe"},
		{EHERO_TYPE.TUCCA, "Tucca"},
		{EHERO_TYPE.CATRINA, "Catrina"},
	};
	
	/// <summary>
	/// Hides the base Awake with new, calls it first, and then adjusts the bundle location for this
	/// build.
	/// </summary>
	protected new void Awake()
	{
		base.Awake();
		
		// Appending the game version keeps bundle paths separate per version.
		BundlePath += PlayerData.GameVersion;
		
		string platform = "Android";

		// Any platform other than WP8 and iPhone, editor included, falls back to the Android
		// folder.
		switch (Application.platform)
		{
			case RuntimePlatform.Android: 	platform = "Android"; 	break;
			case RuntimePlatform.WP8Player:	platform = "WP8"; 		break;
			case RuntimePlatform.IPhonePlayer:	platform = "iOS";		break;
			default:						platform = "Android"; 	break;
		}
		
		AssetBundleManager.BaseDownloadingURL = "https://bundles.example/assetbundles/" + platform + "/";
	}
	
	public static SmashTime_BundleLoader GetInstance()
	{
		return (SmashTime_BundleLoader)Instance;
	}
	
	/// <summary>
	/// Builds one collection from a bundle prefab. It reads the prefab's sprite collection
	/// materials, loads the matching data from Resources at "&lt;assetName&gt;
	/// Data/&lt;assetName&gt;" (e.g. "Agnes Data/Agnes"), and copies the bundle material properties
	/// onto the local materials. It then either adds a reference to an existing entry or
	/// instantiates the local data object.
	/// </summary>
	private IEnumerator InstantiateCollectionPrefab(GameObject prefab, string bundleName, string assetName)
	{
		if (ForceLocalLoad)
			yield break;

		tk2dSpriteCollectionData spriteCollectionData = prefab.GetComponent<tk2dSpriteCollectionData>();
		
		Material[] materials = spriteCollectionData.materials;
		
		Object asset = null;
		
		// While Loader reports loading, the load is polled frame by frame so the loading screen
		// keeps updating; otherwise a blocking load is used.
		if (Loader.Instance.IsLoading)
		{
			ResourceRequest operation = Resources.LoadAsync<tk2dSpriteCollectionData>(assetName + " Data/" + assetName);
			
			while(!operation.isDone)
			{
				yield return null;
			}
			
			asset = operation.asset;
		}
		else
		{
			asset = Resources.Load<tk2dSpriteCollectionData>(assetName + " Data/" + assetName);
		}
		
		List<Texture> textures = new List<Texture>();
		
		for(int i=0; i<materials.Length; i++)
		{
			if (materials[i] != null)
			{
				// Looking the shader up again by name binds the material to the shader available
				// at runtime.
				materials[i].shader = Shader.Find(materials[i].shader.name);
				
				textures.Add(materials[i].mainTexture);
			}
			
			//used to avoid freezes on android (but not enough):
			yield return null;
		}
		
		tk2dSpriteCollectionData resSprCollectionData = asset as tk2dSpriteCollectionData;
		
		// The loop counts the local data's materials but indexes the bundle's array with the same
		// index, so the bundle must have at least as many materials, in the same order.
		for(int i=0; i<resSprCollectionData.materials.Length; i++)
		{
			if (materials[i] != null)
			{
				resSprCollectionData.materials[i].CopyPropertiesFromMaterial( materials[i] );
			}
		}
		
		// The name is searched again because another coroutine may have registered it during the
		// yields above; a match then gains a reference instead of a second instance.
		BundleData bundleData = null;
		
		for(int i=0; i<_collectionObjs.Count; i++)
		{
			if(_collectionObjs[i].Name != assetName) continue;
			
			bundleData = _collectionObjs[i];
			
			break;
		}
		
		if(bundleData != null)
		{
			Debug.LogWarning(bundleName + " -- " + assetName + " already loaded!");
			
			bundleData.AddReference();
		}
		else
		{
			// The clone comes from the Resources data, not the bundle prefab; the bundle
			// contributes only the copied material properties and the textures listed above.
			GameObject goAsset = Instantiate((asset as tk2dSpriteCollectionData).gameObject) as GameObject;
			
			if (goAsset != null)
			{
				goAsset.hideFlags = HideFlags.HideInHierarchy;
				
				// Strips the clone suffix so the object keeps the asset name, e.g. "Agnes(Clone)"
				// becomes "Agnes".
				goAsset.name = goAsset.name.Replace("(Clone)", string.Empty);
				
				_collectionObjs.Add(new BundleData(assetName, goAsset, textures.ToArray()));
			}
		}
	}
	
	public override IEnumerator LoadCollection(string bundleName, string assetName = "")
	{
		if (ForceLocalLoad)
			yield break;

		// With no asset name, the bundle name is used for both: LoadBanners opens bundle
		// "ui_banners" and loads asset "UI Banners".
		if(assetName == string.Empty) assetName = bundleName;
		
		if(_collectionObjs == null) _collectionObjs = new List<BundleData>();
		
		BundleData bundleData = null;
		
		// Entries are matched by asset name only, so equal asset names from different bundles
		// share one entry.
		for(int i=0; i<_collectionObjs.Count; i++)
		{
			if(_collectionObjs[i].Name != assetName) continue;
			
			bundleData = _collectionObjs[i];
			
			break;
		}
		
		if(bundleData != null)
		{
			Debug.LogWarning(bundleName + " -- " + assetName + " already loaded!");
			
			bundleData.AddReference();
		}
		else
		{
			// The manager path is taken only when online and the bundle is not in
			// _offlineActiveBundles; once a bundle is kept there, later loads of it take the other
			// path even when online.
			if (Application.internetReachability != NetworkReachability.NotReachable && !_offlineActiveBundles.ContainsKey(bundleName.ToLower().Replace(" ", "_")))
			{
				// Initialize may return null, in which case nothing is awaited. ManagerInitialized
				// is set either way, which releases the waiting loops in LoadCollections,
				// LoadLevel and LoadLevelsInfo.
				var request = AssetBundleManager.Initialize();

				if (request != null)
				{
					yield return StartCoroutine(request);
				}
				
				ManagerInitialized = true;
				
				var bundleRequest = AssetBundleManager.LoadAssetAsync(bundleName.ToLower().Replace(" ", "_"), assetName, typeof(GameObject));

				yield return StartCoroutine(bundleRequest);
				
				// A missing asset unloads the bundle and ends the coroutine without registering
				// anything.
				if (bundleRequest.GetAsset<GameObject>() == null)
				{
					Debug.LogWarning(bundleName + " -- " + assetName + " not found!");
					
					AssetBundleManager.UnloadAssetBundle(bundleName.ToLower().Replace(" ", "_"));
					
					yield break;
				}
				
				yield return StartCoroutine(InstantiateCollectionPrefab(bundleRequest.GetAsset<GameObject>(), bundleName, assetName));
				
				AssetBundleManager.UnloadAssetBundle(bundleName.ToLower().Replace(" ", "_"));
				
				yield return null;
			}
			else
			{
				// Unload the old bundle if it is still loaded
				string filteredName = bundleName.ToLower().Replace(" ", "_");

				string error = string.Empty;

				// Unity refuses to open a bundle that is already loaded, so any copy held by the
				// manager is unloaded first; passing false keeps objects already loaded from it.
				LoadedAssetBundle loadedBundle = AssetBundleManager.GetLoadedAssetBundle(filteredName, out error);

				if (loadedBundle != null && loadedBundle.m_AssetBundle != null)
				{
					loadedBundle.m_AssetBundle.Unload(false);

					yield return null;
				}
				
				if(_offlineLoadedBundles == null)
				{
					_offlineLoadedBundles = new List<string>();
				}
				if(_offlineActiveBundles == null)
				{
					_offlineActiveBundles = new Dictionary<string, AssetBundle>();
				}
				
				// A coroutine that finds the name already marked yields each frame until the mark
				// is removed, and then the while test ends the loop without a load of its own;
				// only the coroutine that set the mark loads in this loop.
				do
				{
					if(_offlineLoadedBundles.Contains(filteredName))
					{
						yield return null;
					}
					else
					{
						// Waits for the end of the frame before starting the bundle work.
						yield return new WaitForEndOfFrame();

						AssetBundle loadBundle = null;
						WWW bundleRequest = null;

						// A bundle kept in _offlineActiveBundles is reused with no download, which
						// leaves bundleRequest null.
						if (_offlineActiveBundles.ContainsKey(filteredName) && _offlineActiveBundles[filteredName] != null)
						{
							loadBundle = _offlineActiveBundles[filteredName];
						}
						else
						{
							string bundleUrl = GetLastBundleUrl(filteredName);
							
							// The value GetAllBundles returns for this name is passed as the cache
							// version argument.
							bundleRequest = WWW.LoadFromCacheOrDownload(bundleUrl, GetAllBundles(filteredName));
								
							// The mark is set before the first yield so that concurrent calls for
							// this bundle wait.
							if(_offlineLoadedBundles.Count == 0 || !_offlineLoadedBundles.Contains(filteredName))
								_offlineLoadedBundles.Add(filteredName);
							
							while (!bundleRequest.isDone)
							{
								yield return null;
							}

							// An error ends the coroutine only when the request has no URL;
							// otherwise execution falls through to the fallback below.
							if (bundleRequest.error != null)
							{
								Debug.LogWarning("Bundle error: " + bundleRequest.error + " -- " + bundleName + " -- " + assetName + " -- " + bundleUrl);
								
								if(string.IsNullOrEmpty(bundleRequest.url))
								{
									_offlineLoadedBundles.Remove(filteredName);
									
									yield break;
								}
							}
						}

						// The downloaded bundle is used when the request succeeded, otherwise any
						// kept entry, otherwise null.
						loadBundle = bundleRequest == null || bundleRequest.error != null || bundleRequest.assetBundle == null ? (_offlineActiveBundles.ContainsKey(filteredName) ? _offlineActiveBundles[filteredName] : null) : bundleRequest.assetBundle;
						
						Debug.Log("Check 0");

						// The dictionary then takes precedence: a kept non-null bundle wins, a
						// missing key is added with the downloaded bundle, and a null entry is
						// replaced when the download produced one.
						if (_offlineActiveBundles.ContainsKey(filteredName) && _offlineActiveBundles[filteredName] != null)
						{
							Debug.Log("Check 1");
							
							loadBundle = _offlineActiveBundles[filteredName];
						}
						else if (!_offlineActiveBundles.ContainsKey(filteredName))
						{
							Debug.Log("Check 2");
							
							_offlineActiveBundles.Add(filteredName, bundleRequest.assetBundle);
							
							loadBundle = _offlineActiveBundles[filteredName];
						}
						else if (_offlineActiveBundles.ContainsKey(filteredName) && _offlineActiveBundles[filteredName] == null && bundleRequest.assetBundle != null)
						{
							Debug.Log("Check 3");
							
							_offlineActiveBundles[filteredName] = bundleRequest.assetBundle;
							
							loadBundle = _offlineActiveBundles[filteredName];
						}
						
						Debug.Log("Load bundle (" + bundleName + "): " + loadBundle);
						
						// continue jumps to the while test, and since the mark was just removed
						// the loop ends with nothing loaded.
						if (loadBundle == null)
						{
							_offlineLoadedBundles.Remove(filteredName);
							continue;
						}

						AssetBundleRequest assetRequest = loadBundle.LoadAssetAsync<GameObject>(assetName);

						while (!assetRequest.isDone)
						{
							yield return null;
						}

						Debug.Log("Check 4");

						if (assetRequest.asset == null)
						{
							Debug.LogWarning(bundleName + " -- " + assetName + " not found!");
							
							// bundleRequest is null when a kept bundle was reused, so the
							// NullReferenceException from Dispose is caught and ignored.
							try
							{
								bundleRequest.Dispose();
							}
							catch(System.NullReferenceException) {}
							
							_offlineLoadedBundles.Remove(filteredName);

							yield break;
						}
						
						Debug.Log("Check 5");

						// The bundle itself stays open in _offlineActiveBundles for later loads;
						// only the WWW request is disposed.
						yield return StartCoroutine(InstantiateCollectionPrefab( assetRequest.asset as GameObject, bundleName, assetName ));

						try
						{
							bundleRequest.Dispose();
						}
						catch(System.NullReferenceException) {}
						
						Debug.Log("Check 6");
						
						_offlineLoadedBundles.Remove(filteredName);
						
						break;
					}
				}
				while(_offlineLoadedBundles.Contains(filteredName));

				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Adds references to assets already loaded, then loads the rest from one bundle in order.
	/// </summary>
	public override IEnumerator LoadCollections(string bundleName, string[] assetNames)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(_collectionObjs == null) _collectionObjs = new List<BundleData>();
		
		List<string> notLoadedAssets = new List<string>();
		
		for(int i=0; i<assetNames.Length; i++)
		{
			BundleData bundleData = null;
			
			for(int j=0; j<_collectionObjs.Count; j++)
			{
				if(_collectionObjs[j].Name != assetNames[i]) continue;
				
				bundleData = _collectionObjs[j];
				
				break;
			}
			
			if(bundleData != null)
			{
				Debug.LogWarning(bundleName + " -- " + assetNames[i] + " already loaded!");
				
				bundleData.AddReference();
			}
			else
			{
				notLoadedAssets.Add(assetNames[i]);
			}
		}
		
		// Nothing is opened when every asset is already registered.
		if(notLoadedAssets.Count == 0) yield break;
		
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Waits until LoadCollection has initialized the manager.
			while (ManagerInitialized == false)
			{
				yield return null;
			}
			
			for(int i=0; i<notLoadedAssets.Count; i++)
			{
				string assetName = notLoadedAssets[i];
				
				var bundleRequest = AssetBundleManager.LoadAssetAsync(bundleName.ToLower().Replace(" ", "_"), assetName, typeof(GameObject));

				yield return StartCoroutine(bundleRequest);
				
				// The first missing asset stops the batch; assets built earlier in the loop stay
				// registered.
				if (bundleRequest.GetAsset<GameObject>() == null)
				{
					Debug.LogWarning(bundleName + " -- " + assetName + " not found!");
					
					AssetBundleManager.UnloadAssetBundle(bundleName.ToLower().Replace(" ", "_"));
					
					yield break;
				}
				
				yield return StartCoroutine(InstantiateCollectionPrefab(bundleRequest.GetAsset<GameObject>(), bundleName, assetName));
			}
			
			// The bundle is unloaded once, after all assets have been built.
			AssetBundleManager.UnloadAssetBundle(bundleName.ToLower().Replace(" ", "_"));
			
			yield return null;
		}
		else
		{
			// Unload the old bundle if it is still loaded
			string filteredName = bundleName.ToLower().Replace(" ", "_");

			string error = string.Empty;

			LoadedAssetBundle loadedBundle = AssetBundleManager.GetLoadedAssetBundle(filteredName, out error);

			if (loadedBundle != null && loadedBundle.m_AssetBundle != null)
			{
				loadedBundle.m_AssetBundle.Unload(false);

				yield return null;
			}
			
			if(_offlineLoadedBundles == null)
			{
				_offlineLoadedBundles = new List<string>();
			}
			
			do
			{
				if(_offlineLoadedBundles.Contains(filteredName))
				{
					yield return null;
				}
				else
				{
					yield return new WaitForEndOfFrame();
					
					string bundleUrl = GetLastBundleUrl(bundleName.ToLower().Replace(" ", "_"));
					
					// This path always goes through the cache or download and does not look at
					// _offlineActiveBundles.
					WWW bundleRequest = WWW.LoadFromCacheOrDownload(bundleUrl, GetAllBundles(bundleName.ToLower().Replace(" ", "_")));
					
					if(_offlineLoadedBundles.Count == 0 || !_offlineLoadedBundles.Contains(filteredName))
						_offlineLoadedBundles.Add(filteredName);
					
					while (!bundleRequest.isDone)
					{
						yield return null;
					}

					if (bundleRequest.error != null)
					{
						Debug.LogWarning("Bundle error: " + bundleRequest.error);
						
						bundleRequest.Dispose();
						_offlineLoadedBundles.Remove(filteredName);
						
						yield break;
					}

					// All assets are read from the same opened bundle before it is unloaded.
					for(int i=0; i<notLoadedAssets.Count; i++)
					{
						string assetName = notLoadedAssets[i];
						
						AssetBundleRequest assetRequest = bundleRequest.assetBundle.LoadAssetAsync<GameObject>(assetName);

						while (!assetRequest.isDone)
						{
							yield return null;
						}

						if (assetRequest.asset == null)
						{
							Debug.LogWarning(bundleName + " -- " + assetName + " not found!");
							
							bundleRequest.assetBundle.Unload(false);
							bundleRequest.Dispose();
							
							_offlineLoadedBundles.Remove(filteredName);
							
							yield break;
						}

						yield return StartCoroutine(InstantiateCollectionPrefab( assetRequest.asset as GameObject, bundleName, assetName ));
					}
					
					// Unload(false) releases the bundle but keeps the objects built from it.
					bundleRequest.assetBundle.Unload(false);
					bundleRequest.Dispose();
					
					_offlineLoadedBundles.Remove(filteredName);
				}
			}
			while(_offlineLoadedBundles.Contains(filteredName));

			yield return null;
		}
	}
	
	/// <summary>
	/// Drops one reference to the named collection and destroys it at zero or when forced. It
	/// requires _collectionObjs to exist, which happens in the load methods; unknown names are
	/// ignored.
	/// </summary>
	public IEnumerator UnloadCollection(string name, bool forceUnload = false)
	{
		if (ForceLocalLoad)
			yield break;
		
		BundleData target = null;
		
		for(int i=0; i<_collectionObjs.Count; i++)
		{
			if(_collectionObjs[i].Name != name) continue;
			
			target = _collectionObjs[i];
			
			break;
		}
		
		if(target != null)
		{
			target.RemoveReference();
			
			if(forceUnload || target.RefCount <= 0)
			{
				_collectionObjs.Remove(target);
				
				Destroy(target.GameObject);
				
				// Destroy takes effect at the end of the frame, so one frame passes before the
				// atlases are released.
				yield return null;
				
				target.UnloadAtlases();
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Applies the same reference release as UnloadCollection to each name in turn.
	/// </summary>
	public IEnumerator UnloadCollections(string[] names, bool forceUnload = false)
	{
		if (ForceLocalLoad)
			yield break;
		
		for(int i=0; i<names.Length; i++)
		{
			BundleData target = null;
			
			for(int j=0; j<_collectionObjs.Count; j++)
			{
				if(_collectionObjs[j].Name != names[i]) continue;
				
				target = _collectionObjs[j];
				
				break;
			}
			
			if(target != null)
			{
				target.RemoveReference();
				
				if(forceUnload || target.RefCount <= 0)
				{
					_collectionObjs.Remove(target);
					
					Destroy(target.GameObject);
					
					yield return null;
					
					target.UnloadAtlases();
				}
			}
		}
		
		yield return null;
	}
	
	public IEnumerator UnloadBackground(EWORLD_TYPE worldType, bool forceUnload = false)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_WORLD_BG_BUNDLES.ContainsKey(worldType)) yield break;
		
		string name = _WORLD_BG_BUNDLES[worldType];
		
		// Releases both background collections, e.g. "Background Forest" and "Background Forest
		// Assets".
		yield return StartCoroutine( UnloadCollections(new string[]{name, name + _BACKGROUND_ASSETS}, forceUnload) );
	}
	
	public override IEnumerator UnloadEnemy(EENEMY_TYPE enemyType, bool forceUnload = false)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_ENEMY_BUNDLES.ContainsKey(enemyType)) yield break;
		
		string name = _ENEMY_BUNDLES[enemyType];
		
		yield return StartCoroutine( UnloadCollection(name, forceUnload) );
	}
	
	public override IEnumerator UnloadHero(EHERO_TYPE heroType, int skin = 0, bool forceUnload = false)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_HERO_BUNDLES.ContainsKey(heroType)) yield break;
		
		string name = _HERO_BUNDLES[heroType];
		
		// Skin 0 means the base collection. Otherwise the hero name is removed from the skin
		// texture name and appended after a space, e.g. an entry "HakaGold" gives "Haka Gold";
		// this must match LoadHero.
		if(skin > 0)
		{
			name += " " + HeroData.HERO_SKIN_TEXTURE[heroType][skin].Replace(_HERO_BUNDLES[heroType], string.Empty);
		}
		
		yield return StartCoroutine( UnloadCollection(name, forceUnload) );
	}
	
	public override IEnumerator UnloadHeroSkins(EHERO_TYPE heroType, bool forceUnload = false)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_HERO_BUNDLES.ContainsKey(heroType)) yield break;
		
		string name = _HERO_BUNDLES[heroType] + "Skins";
		
		// The unload is started but not awaited, so this coroutine ends before it does.
		StartCoroutine( UnloadCollections(new string[]{name, name + "Sad"}, forceUnload) );
	}
	
	public override IEnumerator UnloadBanners(bool forceUnload = false)
	{
		if (ForceLocalLoad)
			yield break;
		
		yield return StartCoroutine( UnloadCollection(_BUNDLE_BANNERS, forceUnload) );
	}
	
	/// <summary>
	/// Instantiates a level prefab from the levels bundle and strips "(Clone)" from its name; the
	/// instance is neither returned nor tracked here.
	/// </summary>
	public override IEnumerator LoadLevel(string prefabName)
	{
		if (ForceLocalLoad)
			yield break;
		
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Waits until LoadCollection has initialized the manager.
			while (ManagerInitialized == false)
			{
				yield return null;
			}
			
			var bundleRequest = AssetBundleManager.LoadAssetAsync(_BUNDLE_LEVELS, prefabName, typeof(GameObject));

			yield return StartCoroutine(bundleRequest);
			
			if (bundleRequest.GetAsset<GameObject>() == null)
			{
				Debug.LogWarning("Level " + prefabName + " not found!");
				yield break;
			}
			
			GameObject asset = Instantiate(bundleRequest.GetAsset<GameObject>()) as GameObject;
			
			if (asset != null)
			{
				asset.name = asset.name.Replace("(Clone)", string.Empty);
			}
			
			AssetBundleManager.UnloadAssetBundle(_BUNDLE_LEVELS);
			
			yield return null;
		}
		else
		{
			// Unload the old bundle if it is still loaded
			string error = string.Empty;

			LoadedAssetBundle loadedBundle = AssetBundleManager.GetLoadedAssetBundle(_BUNDLE_LEVELS, out error);

			if (loadedBundle != null && loadedBundle.m_AssetBundle != null)
			{
				loadedBundle.m_AssetBundle.Unload(false);

				yield return null;
			}
			
			if(_offlineLoadedBundles == null)
			{
				_offlineLoadedBundles = new List<string>();
			}
			
			do
			{
				// Uses "levels" as the busy mark, shared with LoadLevelsInfo, so the two wait on
				// each other in this path.
				if(_offlineLoadedBundles.Contains(_BUNDLE_LEVELS))
				{
					yield return null;
				}
				else
				{
					yield return new WaitForEndOfFrame();
					
					string bundleUrl = GetLastBundleUrl(_BUNDLE_LEVELS);
					
					WWW bundleRequest = WWW.LoadFromCacheOrDownload(bundleUrl, GetAllBundles(_BUNDLE_LEVELS));
					
					if(_offlineLoadedBundles.Count == 0 || !_offlineLoadedBundles.Contains(_BUNDLE_LEVELS))
						_offlineLoadedBundles.Add(_BUNDLE_LEVELS);
					
					while (!bundleRequest.isDone)
					{
						yield return null;
					}

					if (bundleRequest.error != null)
					{
						Debug.LogWarning("Bundle error: " + bundleRequest.error);
						bundleRequest.Dispose();
						_offlineLoadedBundles.Remove(_BUNDLE_LEVELS);
						yield break;
					}

					AssetBundleRequest assetRequest = bundleRequest.assetBundle.LoadAssetAsync<GameObject>(prefabName);

					while (!assetRequest.isDone)
					{
						yield return null;
					}

					if (assetRequest.asset == null)
					{
						Debug.LogWarning("Level " + prefabName + " not found!");
						
						bundleRequest.assetBundle.Unload(false);
						bundleRequest.Dispose();

						_offlineLoadedBundles.Remove(_BUNDLE_LEVELS);
						
						yield break;
					}
					
					GameObject asset = Instantiate(assetRequest.asset as GameObject);
					
					if (asset != null)
					{
						asset.name = asset.name.Replace("(Clone)", string.Empty);
					}
					
					bundleRequest.assetBundle.Unload(false);
					bundleRequest.Dispose();
					
					_offlineLoadedBundles.Remove(_BUNDLE_LEVELS);

					break;
				}
			}
			while(_offlineLoadedBundles.Contains(_BUNDLE_LEVELS));

			yield return null;
		}
	}

	public IEnumerator LoadLevel(int level)
	{
		if (ForceLocalLoad)
			yield break;
		
		// Values below 1 are clamped, and the prefab name is the decimal string: 0 loads "1", 12
		// loads "12".
		if(level < 1)
		{
			Debug.LogWarning("Level was lower than 1. Falling back to 1.");
			level = 1;
		}
		
		yield return StartCoroutine(LoadLevel(level.ToString()));
	}
	
	/// <summary>
	/// Loads LevelsData from the bundle and the local LevelsData from Resources, then copies the
	/// three level lists from the bundle copy onto the local object. This changes the in-memory
	/// asset, not the file on disk.
	/// </summary>
	public override IEnumerator LoadLevelsInfo()
	{
		if (ForceLocalLoad)
			yield break;

		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			while (ManagerInitialized == false)
			{
				yield return null;
			}
			
			// LOAD ASSET FROM REMOTE BUNDLE
			
			var bundleRequest = AssetBundleManager.LoadAssetAsync(_BUNDLE_LEVELS, _LEVELS_DATA, typeof(LevelsData));

			yield return StartCoroutine(bundleRequest);
			
			if (bundleRequest.GetAsset<LevelsData>() == null)
			{
				Debug.LogWarning("LevelsData not found!");
				yield break;
			}
			
			// LOAD ASSET FROM LOCAL RESOURCES
			
			var levelDataFile = Resources.LoadAsync<LevelsData>("RuntimePrefabs/GameData/LevelsData");
			
			while(!levelDataFile.isDone)
			{
				yield return null;
			}
			
			// When the local asset is missing, the bundle's data is not applied anywhere.
			if (levelDataFile.asset == null)
			{
				Debug.LogWarning("LevelsData not found locally!");
				yield break;
			}
			
			LevelsData localData = levelDataFile.asset as LevelsData;

			LevelsData remoteData = bundleRequest.GetAsset<LevelsData>();

			localData.aLevelsData = remoteData.aLevelsData;
			localData.bLevelsData = remoteData.bLevelsData;
			localData.commonLevelsData = remoteData.commonLevelsData;

			// UNLOAD BUNDLE (to "save up" memory)
			
			AssetBundleManager.UnloadAssetBundle(_BUNDLE_LEVELS);
			
			yield return null;
		}
		else
		{
			// Unload the old bundle if it is still loaded
			string error = string.Empty;

			LoadedAssetBundle loadedBundle = AssetBundleManager.GetLoadedAssetBundle(_BUNDLE_LEVELS, out error);

			if (loadedBundle != null && loadedBundle.m_AssetBundle != null)
			{
				loadedBundle.m_AssetBundle.Unload(false);

				yield return null;
			}
			
			if(_offlineLoadedBundles == null)
			{
				_offlineLoadedBundles = new List<string>();
			}
			
			do
			{
				if(_offlineLoadedBundles.Contains(_BUNDLE_LEVELS))
				{
					yield return null;
				}
				else
				{
					yield return new WaitForEndOfFrame();
					
					string bundleUrl = GetLastBundleUrl(_BUNDLE_LEVELS);
					
					WWW bundleRequest = WWW.LoadFromCacheOrDownload(bundleUrl, GetAllBundles(_BUNDLE_LEVELS));
					
					if(_offlineLoadedBundles.Count == 0 || !_offlineLoadedBundles.Contains(_BUNDLE_LEVELS))
						_offlineLoadedBundles.Add(_BUNDLE_LEVELS);
					
					while (!bundleRequest.isDone)
					{
						yield return null;
					}

					// On a download error the mark is removed and the coroutine ends.
					if (bundleRequest.error != null)
					{
						Debug.LogWarning("Bundle error: " + bundleRequest.error);
						
						_offlineLoadedBundles.Remove(_BUNDLE_LEVELS);
						
						yield break;
					}
					
					// LOAD ASSET FROM REMOTE BUNDLE

					AssetBundleRequest assetRequest = bundleRequest.assetBundle.LoadAssetAsync<LevelsData>(_LEVELS_DATA);

					while (!assetRequest.isDone)
					{
						yield return null;
					}

					if (assetRequest.asset == null)
					{
						Debug.LogWarning("LevelsData not found!");
						
						bundleRequest.assetBundle.Unload(false);
						bundleRequest.Dispose();

						_offlineLoadedBundles.Remove(_BUNDLE_LEVELS);
						
						yield break;
					}
					
					// LOAD ASSET FROM LOCAL RESOURCES

					var levelDataFile = Resources.LoadAsync<LevelsData>("RuntimePrefabs/GameData/LevelsData");
					
					while(!levelDataFile.isDone)
					{
						yield return null;
					}
					
					if (levelDataFile.asset == null)
					{
						Debug.LogWarning("LevelsData not found locally!");

						bundleRequest.assetBundle.Unload(false);
						bundleRequest.Dispose();

						_offlineLoadedBundles.Remove(_BUNDLE_LEVELS);
						
						yield break;
					}
					
					LevelsData localData = levelDataFile.asset as LevelsData;

					LevelsData remoteData = assetRequest.asset as LevelsData;

					localData.aLevelsData = remoteData.aLevelsData;
					localData.bLevelsData = remoteData.bLevelsData;
					localData.commonLevelsData = remoteData.commonLevelsData;
					
					// UNLOAD BUNDLE (to "save up" memory)
					
					bundleRequest.assetBundle.Unload(false);
					bundleRequest.Dispose();

					_offlineLoadedBundles.Remove(_BUNDLE_LEVELS);

					break;
				}
			}
			while(_offlineLoadedBundles.Contains(_BUNDLE_LEVELS));

			yield return null;
		}
	}
	
	/// <summary>
	/// Does no loading; when not forced local it only waits one frame.
	/// </summary>
	public IEnumerator LoadArena()
	{
		if (ForceLocalLoad)
			yield break;
		
		yield return null;
	}

	public override IEnumerator LoadBackground(EWORLD_TYPE worldType)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_WORLD_BG_BUNDLES.ContainsKey(worldType)) yield break;
		
		string assetName = _WORLD_BG_BUNDLES[worldType];

		// Both collections are started on the same bundle without being awaited, so this coroutine
		// returns before either finishes.
		StartCoroutine( LoadCollection(_BUNDLE_BACKGROUNDS, assetName ) );
		StartCoroutine( LoadCollection(_BUNDLE_BACKGROUNDS, assetName + _BACKGROUND_ASSETS ) );
	}
	
	public override IEnumerator LoadEnemy(EENEMY_TYPE enemyType)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_ENEMY_BUNDLES.ContainsKey(enemyType)) yield break;
		
		string assetName = _ENEMY_BUNDLES[enemyType];

		yield return StartCoroutine( LoadCollection(_BUNDLE_ENEMIES, assetName) );
	}
	
	public override IEnumerator LoadHero(EHERO_TYPE heroType, int skin = 0)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_HERO_BUNDLES.ContainsKey(heroType)) yield break;
		
		string assetName = _HERO_BUNDLES[heroType];
		
		if(skin > 0)
		{
			// Same skin naming as UnloadHero, e.g. an entry "HakaGold" gives "Haka Gold".
			assetName += " " + HeroData.HERO_SKIN_TEXTURE[heroType][skin].Replace(_HERO_BUNDLES[heroType], string.Empty);
		}

		yield return StartCoroutine( LoadCollection(_BUNDLE_HEROES, assetName) );
	}
	
	//This method has to be called seperately from LoadHero since the Hero skinning system works differently
	public override IEnumerator LoadHeroSkins(EHERO_TYPE heroType)
	{
		if (ForceLocalLoad)
			yield break;
		
		if(!_HERO_BUNDLES.ContainsKey(heroType)) yield break;
		
		//Load skin neutral atlas and skin (sad) atlas
		string assetName = _HERO_BUNDLES[heroType] + "Skins";

		// For "Agnes" this loads "AgnesSkins" and "AgnesSkinsSad", the same names UnloadHeroSkins
		// releases; neither load is awaited.
		StartCoroutine( LoadCollection(_BUNDLE_HEROSKINS, assetName) );
		StartCoroutine( LoadCollection(_BUNDLE_HEROSKINS, assetName + "Sad") );
	}
	
	public override IEnumerator LoadBanners()
	{
		if (ForceLocalLoad)
			yield break;
		
		// Loads "UI Banners" from bundle "ui_banners" without waiting for it to finish.
		StartCoroutine( LoadCollection(_BUNDLE_BANNERS) );
	}
}
