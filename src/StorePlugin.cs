/*
 * Sells packs through Unity IAP. Start registers every pack in _storePacks as a consumable product
 * unless its StoreID is INGAME, so packs must be added before Start runs. OnInitialized copies
 * each store's localized price into the matching pack and raises PricePacksUpdated. BuyItem starts
 * one purchase at a time, tracked by BuyingPack. ProcessPurchase or OnPurchaseFailed ends the
 * purchase through ItemBought or ItemFailed, which clear BuyingPack and raise the success or
 * failure event. INGAME packs skip the store and succeed at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


/// <summary>
/// Price is the only settable property. It starts as the given string and is replaced by the
/// store's localized price string after the store initializes.
/// </summary>
public class GameItem
{
	public GameItem(string id, int name, int description, string price, string spriteID, int packValue, string storeID)
	{
		ID = id;
		Name = name;
        Description = description;
		SpriteID = spriteID;
        Price = price;
        PackValue = packValue;
        StoreID = storeID;
	}

    public string ID { get; private set; }

    public string StoreID { get; private set; }

    public int Name { get; private set; }

    public int Description { get; private set; }

    public string Price { get; set; }

    public string SpriteID { get; private set; }
    
    public int PackValue { get; private set; }
}

public class StorePlugin : BasePlugin, IStoreListener
{
    /// <summary>
    /// StoreID value for packs granted in the game without a store purchase.
    /// </summary>
    public const string INGAME_TAG = "INGAME";

    /// <summary>
    /// Display names for each store. CurrentStore_Name reads this table with the indexer, so a
    /// store missing from it would throw there.
    /// </summary>
    public static readonly Dictionary<ESTORE, string> STORE_NAMES = new Dictionary<ESTORE, string>
    {
        {ESTORE.APPLE, "App Store"},
        {ESTORE.WINDOWS_PHONE, "Windows Phone Store"},
        {ESTORE.GOOGLE_PLAY, "Google Play"},
        {ESTORE.AMAZON, "Amazon Store"},
        {ESTORE.APTOIDE, "Aptoide Store"},
        {ESTORE.PLAYPHONE, "Play Phone Store"},
        {ESTORE.WEB, "Web Browser"},
    };

    protected IStoreController _storeControler;
    protected IExtensionProvider _storeExtensions;
    /// <summary>
    /// Passed to the Google Play configuration in Start, so it must be set before Start runs.
    /// </summary>
    protected string _googlePublicKey;

    /// <summary>
    /// ID is the product id used inside Unity IAP, and StoreID is the id the store knows the
    /// product by.
    /// </summary>
    protected List<GameItem> _storePacks;
    protected bool _storeInitialized;

    public static event Action PricePacksUpdated;
    public static event Action<GameItem> BuyItemSucceeded;
    public static event Action<string> BuyItemFailed;

    public GameItem[] StorePacks
    {
        // Returns a copy, so callers cannot change the plugin's list.
        get { return _storePacks.ToArray(); }
    }

    /// <summary>
    /// Non-null only while a store purchase is in flight.
    /// </summary>
    public GameItem BuyingPack { get; protected set; }

    public bool Buying
    {
        get { return BuyingPack != null; }    
    }

	public static StorePlugin _instance;
	public static StorePlugin Instance
    {
		get 
		{
            //Validate that there is a controller first
		    if (PluginsController.Instance == null)
                return null;

			// Returns null without a PluginsController. Otherwise it loads the plugin once and
			// caches it.
			_instance = _instance ?? PluginsController.Instance.LoadPlugin(typeof(StorePlugin)) as StorePlugin;

			return _instance;
		}
	}

    public static ESTORE CurrentStore
    {
        get
        {
            return ESTORE.GOOGLE_PLAY;
        }
    }

    public static string CurrentStore_Name
    {
        get
        {
            return STORE_NAMES[CurrentStore];
        }
    }

	protected virtual void Awake()
	{		
        // Awake runs before Start. An overriding Awake must call this before adding packs, or the
        // list is null or gets replaced.
        _storePacks = new List<GameItem>();
        _storeInitialized = false;
        BuyingPack = null;
	}

    void Start()
    {
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.DeveloperUser;

        var builder = ConfigurationBuilder.Instance(module);

        // Key Unity IAP uses for the Google Play store.
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(_googlePublicKey);

        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

        List<string> storeTags = new List<string>();
        // Each pack's StoreID is registered under all three store names, so one id serves every
        // store.
        storeTags.Add(GooglePlay.Name);
        storeTags.Add(AppleAppStore.Name);
        storeTags.Add(WinRT.Name);

        for (int i = 0; i < _storePacks.Count; i++)
        {
            // INGAME packs are never registered with Unity IAP.
            if (_storePacks[i].StoreID.Equals(INGAME_TAG))
                continue;

            IDs ids = new IDs();
            ids.Add(_storePacks[i].StoreID, storeTags.ToArray());


            // Registered under pack.ID; the ids object maps it to StoreID for each store.
            builder.AddProduct(_storePacks[i].ID, ProductType.Consumable, ids);
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    void OnEnable()
    {       
    }

    void OnDisable()
    {      
    }

    public override bool IsInitialized()
    {
        return _storeInitialized;
    }

    public void BuyItem(string packID)
    {
        // An unknown pack id does nothing and raises no failure event.
        for (int i = 0; i < _storePacks.Count; i++)
        {
            if (_storePacks[i].ID.Equals(packID))
            {
                BuyItem(_storePacks[i]);
                break;
            }
        }
    }

	public virtual bool BuyItem(GameItem pack)
    {     
        // Each failed check goes through ItemFailed, which raises BuyItemFailed with "FAILED". A
        // null pack reports a null id.
        if (Buying || pack == null)
        {
            ItemFailed(pack != null ? pack.ID : null, "FAILED");
            return false;
        }

        // INGAME packs succeed at once, without checking the network or store state.
        if (pack.StoreID.Equals(INGAME_TAG))
        {
            ItemBought(pack);
            return true;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ItemFailed(pack.ID, "FAILED");
            return false;
        }

        if (!_storeInitialized || _storeControler == null || _storeExtensions == null)
        {
            ItemFailed(pack.ID, "FAILED");
            return false;
        }

        Debug.Log("Initiate Purchase");

        // Set before InitiatePurchase so that Buying is already true when the store callbacks
        // arrive.
        BuyingPack = pack;
        _storeControler.InitiatePurchase(pack.ID);

        return true;
    } 

    protected virtual void UpdatePrices()
    {
        if(PricePacksUpdated != null)
            PricePacksUpdated();
    }

    protected virtual void ItemBought(GameItem item)
    {
        BuyingPack = null;

        if(BuyItemSucceeded != null)
            BuyItemSucceeded(item);
    }

    protected virtual void ItemFailed(string id, string error)
    {
        BuyingPack = null;

        if(BuyItemFailed != null)
            BuyItemFailed(error);
    }

	#region IStoreListener Callbacks

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        this._storeControler = controller;
        this._storeExtensions = extensions;
        this._storeInitialized = true;

        // Products that are not available to purchase keep their configured price.
        for (int i = 0; i < _storeControler.products.all.Length; i++)
        {
            Product product = _storeControler.products.all[i];
            if (!product.availableToPurchase)
                continue;

            for (int j = 0; j < _storePacks.Count; j++)
            {
                // The storeSpecificId is the pack's StoreID, because Start registered that id for
                // every store.
                if (_storePacks[j].StoreID.Equals(product.definition.storeSpecificId))
                {
                    _storePacks[j].Price = product.metadata.localizedPriceString;
                    break;
                }
            }
        }
		
        UpdatePrices();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        this._storeInitialized = false;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
		
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // definition.id is the GameItem.ID the product was registered under in Start.
        ItemFailed(product.definition.id, failureReason.ToString());
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Count marks "not found". For example, with 3 packs and no match, index stays 3.
        int index = _storePacks.Count;
        for (int i = 0; i < _storePacks.Count; i++)
        {
            if (_storePacks[i].ID.Equals(args.purchasedProduct.definition.id))
            {
                index = i;
                break;
            }

        }

        if (index == _storePacks.Count)
        {             
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            // Complete marks the transaction as finished in Unity IAP, even for an unrecognized
            // product, so the store does not deliver it again.
            return PurchaseProcessingResult.Complete;
		}

		bool validPurchase = true;

		// Receipts are validated only on these platforms. Elsewhere, validPurchase stays true.
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// Validate throws IAPSecurityException for a receipt that fails validation, and the
			// catch turns that into an invalid purchase.
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

			try{

				// On Google Play, result has a single product ID.
				// On Apple stores, receipts contain multiple products.
				var result = validator.Validate(args.purchasedProduct.receipt);
			}catch(IAPSecurityException){
				validPurchase = false;
			}
		}

		if (!validPurchase)
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Invalid receipt for product: '{0}'", args.purchasedProduct.definition.id));
			ItemFailed(args.purchasedProduct.definition.id, "FAILED");
			// An invalid receipt still completes the transaction, so it is consumed, and the
			// purchase is reported as failed.
			return PurchaseProcessingResult.Complete;
		}
		
        // Analytics is told about the sale before ItemBought clears BuyingPack and raises
        // BuyItemSucceeded.
        AnalyticsPlugin.Instance.RegisterMonetizationEvent(_storePacks[index], CurrentStore_Name, args.purchasedProduct, null, null);
        ItemBought(_storePacks[index]);

        return PurchaseProcessingResult.Complete;
    }

    #endregion
}
