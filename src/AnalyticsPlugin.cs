/*
 * Sends gameplay and purchase analytics to both AWS Mobile Analytics and Unity Analytics under a
 * hashed device identifier. Awake derives the identifier and sets it as the Unity user ID. Each
 * event is built once and either recorded by the AWS manager or held in a coroutine that waits for
 * a manager to be assigned. The same event is also sent at once as a Unity custom event. While the
 * country is unknown, events start an IP-based lookup whose result is itself reported, and focus
 * changes pause and resume the AWS session.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

using Amazon.MobileAnalytics.Authentication;
using Amazon.Runtime;
using Amazon.Runtime.CredentialManagement;
using Amazon.Runtime.Internal;
using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics;
using Amazon.MobileAnalytics.MobileAnalyticsManager;

/// <summary>
/// Attribute key names shared by analytics callers; each constant is the name sent with the event.
/// </summary>
public class EREGISTER_ATTRIBUTE
{
	public const string OS = "a_os";
	public const string DEVICE_MODEL = "a_device_model";
	public const string STORE = "a_store";
	public const string IP = "a_ip_adr";
	public const string COUNTRY = "a_country";
	public const string CITY = "a_city";
	public const string VERSION = "a_version";
	public const string FB_ID = "a_fb_id";
	public const string BIRTHDAY = "a_birthday";
	public const string HERO_SELECTED = "a_hero_selected";
	public const string HERO_BOUGHT = "a_hero_bought";
	public const string PACK = "a_pack";
	public const string FROM = "a_from";
	public const string TO = "a_to";
	public const string DEVICE_ID = "a_device_id";
	public const string SITE = "a_site";
	public const string LEVEL_RESULT = "a_level_result";
	public const string TRACEBACK = "a_traceback";
}

public class AnalyticsPlugin : BasePlugin 
{
    protected const int _FEATURE_AB = 60;

    /// <summary>
    /// MD5 hex of a device identifier, so events carry the hash instead of the raw hardware value.
    /// </summary>
    public string DeviceID { get; protected set; }
    public string Country { get; private set; }

    protected bool _sessionPaused;
    protected MobileAnalyticsManager _analyticsManager;
    protected int _eventCounter;

    private static AnalyticsPlugin _instance;
    public static AnalyticsPlugin Instance
    {
        get 
        { 
            if (_instance == null) {
                _instance = PluginsController.Instance.LoadPlugin(typeof(AnalyticsPlugin)) as AnalyticsPlugin;
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        // Keeps any value already assigned, since the setter is protected, and computes one only
        // when none exists.
        DeviceID = string.IsNullOrEmpty(DeviceID) ? UniqueID() : DeviceID;
        _eventCounter = 1;
        UnityEngine.Analytics.Analytics.SetUserId(DeviceID);
    }

    private void OnDestroy()
    {
        if (_analyticsManager != null)
            _analyticsManager.PauseSession();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (_analyticsManager != null)
        {
            // Resumes only when a pause was recorded here. Losing focus pauses the session and
            // marks it paused.
            if (focus && _sessionPaused)
            {
                _sessionPaused = false;
                _analyticsManager.ResumeSession();
            }
            else if (!focus)
            {
                _sessionPaused = true;
                _analyticsManager.PauseSession();
            }
        }
    }

    public override bool IsInitialized()
    {
        return _analyticsManager != null;
    }

    public virtual void RegisterEvent(string eventTag, Dictionary<string, string> attrDictionary = null, Dictionary<string, double> metricsDictionary = null)
    {
        // Every event starts a country lookup while the country is unknown. session_info is exempt
        // because it is the event GetIP sends with the result.
        if (eventTag != "session_info" && string.IsNullOrEmpty(Country))
            StartCoroutine(GetIP());

        var customEvent = new CustomEvent(eventTag);

        Dictionary<string, object> eventDictionary = new Dictionary<string, object>();

        if (attrDictionary != null)
        {
            foreach (var pair in attrDictionary)
            {
                customEvent.AddAttribute(pair.Key, pair.Value);
                // Keys must be distinct across attributes and metrics, because a repeated key
                // makes Add throw.
                eventDictionary.Add(pair.Key, pair.Value);
            }
        }

        if (metricsDictionary != null)
        {
            foreach (var pair in metricsDictionary)
            {
                customEvent.AddMetric(pair.Key, pair.Value);
                eventDictionary.Add(pair.Key, pair.Value);
            }
        }
        

        // Without a manager, the event is handed to a coroutine that checks every frame and
        // records it once a manager is assigned.
        if (_analyticsManager == null)
            StartCoroutine(InitBeforeRegisterEvent(customEvent));
        else
            _analyticsManager.RecordEvent(customEvent);

        // The Unity copy is sent at once, whether or not AWS is ready.
        RegisterUnityEvent(eventTag, attrDictionary, metricsDictionary);
    }

    public virtual void RegisterMonetizationEvent(GameItem item, string store, Product product, Dictionary<string, string> attrDictionary = null, Dictionary<string, double> metricsDictionary = null)
    {
        if (string.IsNullOrEmpty(Country))
            StartCoroutine(GetIP());

        // Null arguments become empty dictionaries, so the loops below and RegisterUnityEvent can
        // iterate without null checks.
        attrDictionary = attrDictionary ?? new Dictionary<string, string>();
        metricsDictionary = metricsDictionary ?? new Dictionary<string, double>();

        // Unity
        string signature = null;
        // The receipt is JSON whose Payload field is itself a JSON string. The signature is read
        // from that inner object when present and otherwise stays null.
        if (product.hasReceipt)
        {
            var dictionary = ((Dictionary<string, object>)MiniJsonExtensions.HashtableFromJson(product.receipt))["Payload"] as string;
            var receiptDictionary = MiniJsonExtensions.HashtableFromJson(dictionary);

            signature = receiptDictionary.ContainsKey("signature") ? ((Dictionary<string, object>)MiniJsonExtensions.HashtableFromJson(dictionary))["signature"] as string : signature;
        }
        // The Unity transaction uses the product ID, the localized store price as the amount, the
        // store's currency code, the raw receipt and the signature, if any.
        Analytics.Transaction(product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.receipt, signature);

        // AWS
        var monEvent = new MonetizationEvent();

        foreach (var pair in attrDictionary)
        {
            monEvent.AddAttribute(pair.Key, pair.Value);
        }

        foreach (var pair in metricsDictionary)
        {
            monEvent.AddMetric(pair.Key, pair.Value);
        }

        // Quantity carries the item's pack value, and ItemPrice carries the localized store price
        // converted to double.
        monEvent.Quantity = item.PackValue;
        monEvent.ProductId = item.ID;
        monEvent.ItemPriceFormatted = item.Price;
        monEvent.Store = store;
        monEvent.TransactionId = product.transactionID;
        monEvent.ItemPrice = (double)product.metadata.localizedPrice;
        monEvent.Currency = product.metadata.isoCurrencyCode;

        // Always goes through the waiting coroutine, which records the event at once when a
        // manager already exists.
        StartCoroutine(InitBeforeRegisterEvent(monEvent));

        RegisterUnityEvent("IN APP", attrDictionary, metricsDictionary);
    }

    /// <summary>
    /// Flattens attributes and stringified metrics into one map for Unity. Example: a metric
    /// score=12.5 is sent as "12.5". A key repeated across the two dictionaries makes Add throw.
    /// </summary>
    protected void RegisterUnityEvent(string eventTag, Dictionary<string, string> attrDictionary = null, Dictionary<string, double> metricsDictionary = null)
    {
        Dictionary<string, object> eventDictionary = new Dictionary<string, object>();

        if (attrDictionary != null)
        {
            foreach (var pair in attrDictionary)
            {
                eventDictionary.Add(pair.Key, pair.Value);
            }
        }

        if (metricsDictionary != null)
        {
            foreach (var pair in metricsDictionary)
            {
                eventDictionary.Add(pair.Key, pair.Value.ToString());
            }
        }

        UnityEngine.Analytics.Analytics.CustomEvent(eventTag, eventDictionary);
    }

    /// <summary>
    /// Does nothing when offline. On success, decodes the JSON reply, stores its country field and
    /// reports it as session_info. On a request error, Country stays empty, so the next event tries
    /// again.
    /// </summary>
    protected IEnumerator GetIP()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            yield break;

        WWW www = new WWW("http://ip-api.com/json");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            var ip = (Dictionary<string, object>)BJSON.JsonDecode(www.text);

            Country = ip["country"].ToString();
            RegisterEvent("session_info", new Dictionary<string, string>() { { EREGISTER_ATTRIBUTE.COUNTRY, ip["country"].ToString() } });
        }

        www.Dispose();
    }

    /// <summary>
    /// Checks once per frame. If no manager is ever assigned, the coroutine never finishes and the
    /// event is never recorded.
    /// </summary>
    protected IEnumerator InitBeforeRegisterEvent(CustomEvent customEvent)
    {
        while (_analyticsManager == null)
            yield return null;

        _analyticsManager.RecordEvent(customEvent);
    }

    protected IEnumerator InitBeforeRegisterEvent(MonetizationEvent monEvent)
    {
        while (_analyticsManager == null)
            yield return null;

        _analyticsManager.RecordEvent(monEvent);
    }

    /// <summary>
    /// Picks the first usable source: the telephony device ID, then the secure Android ID if that
    /// call threw, then the Wi-Fi MAC address with colons removed if the ID is still empty. The
    /// result is returned as the MD5 of that string in 32 lowercase hex characters.
    /// </summary>
    private string UniqueID()
    {
        bool failed = false, keepTrying = false;
        string id = string.Empty;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
        string TELEPHONY_SERVICE = contextClass.GetStatic<string>("TELEPHONY_SERVICE");
        AndroidJavaObject telephonyService = activity.Call<AndroidJavaObject>("getSystemService", TELEPHONY_SERVICE);

        try
        {
            id = telephonyService.Call<string>("getDeviceId");
        }
        catch (Exception)
        {
            failed = true;
        }

        id = id ?? string.Empty;

        // keepTrying stays false, so this branch runs exactly when getDeviceId threw.
        if ((failed && !keepTrying) || (!failed && id == string.Empty && keepTrying))
        {
            AndroidJavaClass secureClass = new AndroidJavaClass("android.provider.Settings$Secure");
            string ANDROID_ID = secureClass.GetStatic<string>("ANDROID_ID");
            AndroidJavaObject contentResolver = activity.Call<AndroidJavaObject>("getContentResolver");
            id = secureClass.CallStatic<string>("getString", contentResolver, ANDROID_ID);

            id = id ?? string.Empty;
        }

        if (id == string.Empty)
        {
            string macAddress = "00000000000000000000000000000000";

            try
            {
                StreamReader sr = new StreamReader("/sys/class/net/wlan0/address");
                macAddress = sr.ReadLine();
                sr.Close();
            }
            catch (Exception) { }

            id = macAddress.Replace(":", string.Empty);
        }

        MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
        // Bytes come from the platform's default encoding. Each of the 16 hash bytes is written as
        // two hex digits, so 0x0A becomes "0a".
        byte[] data = MD5.ComputeHash(System.Text.Encoding.Default.GetBytes(id));
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        for (int i = 0; i < data.Length; i++)
        {
            builder.Append(data[i].ToString("x2"));
        }

        return builder.ToString();
    }
}
