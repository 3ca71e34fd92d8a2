/*
 * Drives an Android notifications library through JNI. Init creates the native instance and passes
 * it the Google and hub settings. Registration sends the collected tags, and the native side
 * reports success by calling PushNotificationRegistered on this GameObject, addressed by name.
 * Remote sends need both init and registration. Local notifications and cancellation are static
 * calls that need no instance, and regaining focus clears shown notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PushNotificationsPlugin : BasePlugin
{
	protected static string _DEFAULT_COLOR = "FFFFFF";
	protected static string _DEFAULT_SOUND = string.Empty;

    protected static string _GOOGLE_APP_ID = "000000000000";
    protected static string _AZURE_HUB_NAME = "Server Azure Name";
    protected static string _HUB_ENDPOINT = "http://serverurl.com";
    protected static string _LISTEN_ENDPOINT = "Endpoint=sb://www.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=";
    protected static string _FULL_ENDPOINT = "Endpoint=sb://www.servicebus.windows.net/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=";

    /// <summary>
    /// _registered becomes true only through the native callback and false on init or unregister.
    /// SendRemoteNotification checks it before sending.
    /// </summary>
    private bool _initialized = false, _registered = false;
    private static PushNotificationsPlugin _instance;
    private AndroidJavaObject _plugin;

    public List<string> Tags { get; private set; }

    /// <summary>
    /// Returns null without a controller. On first access the plugin is loaded and initialised at
    /// once instead of waiting for Start.
    /// </summary>
    public static PushNotificationsPlugin Instance
    {
        get
        {
            if (PluginsController.Instance == null)
                return null;

            if (_instance == null)
            {
                _instance = PluginsController.Instance.LoadPlugin(typeof(PushNotificationsPlugin)) as PushNotificationsPlugin;
                _instance.Init();
            }

            return _instance;
        }
    }

    void Start()
    {
		// Init returns early once it has run, so Start and the Instance accessor can both call it.
		Init();
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
            return;

        Debug.Log("Clear");
        new AndroidJavaClass("com.briravan.bicanotifications.DorraviaNotifications").CallStatic("ClearNotifications");
    }

    public override bool IsInitialized()
    {
        return _initialized;
    }

    public virtual void Init()
    {
        if (_initialized)
            return;

        if (Tags == null)
            Tags = new List<string>();

        _initialized = true;
        _registered = false;

        using (var androidClass = new AndroidJavaClass("com.briravan.bicanotifications.DorraviaNotifications"))
        {
            _plugin = androidClass.CallStatic<AndroidJavaObject>("Instance");
            // The GameObject's name is passed so the native side can send its callbacks to this
            // object.
            _plugin.Call("InitializeGoogle", new object[] { this.gameObject.name, _GOOGLE_APP_ID, _AZURE_HUB_NAME, _HUB_ENDPOINT, _LISTEN_ENDPOINT, _FULL_ENDPOINT });
        }
    }

    public void RegisterPushNotifications(params string[] tags)
    {
        if (Tags == null)
            Tags = new List<string>();

        // Tags accumulate across calls and the whole list is sent each time. Before init, tags are
        // only stored.
        Tags.AddRange(tags);

        if (!_initialized)
            return;

        // Uses raw JNI because the Java method takes a String array; the signature means one
        // String[] argument and a void return.
        var method = AndroidJNI.GetMethodID(_plugin.GetRawClass(), "RegisterPushNotifications", "([Ljava/lang/String;)V");
        var args = new jvalue[1];
        args[0].l = ConvertToStringJNIArray(Tags.ToArray());

        AndroidJNI.CallVoidMethod(_plugin.GetRawObject(), method, args);
        AndroidJNI.DeleteLocalRef(args[0].l);
    }


    /// <summary>
    /// Called by name from native code when registration succeeds. The registration ID is not kept.
    /// </summary>
    void PushNotificationRegistered(string registrationID)
    {
        _registered = true;
    }

    public void UnregisterPushNotifications()
    {
        if (!_initialized)
            return;

        _registered = false;

        _plugin.Call("UnregisterGoogle");
    }

    public void SendRemoteNotification(string receiverID, string message, string soundName = "", bool screenshot = false)
    {
        if (!_initialized || !_registered)
            return;

        _plugin.Call("SendNotification", new object[] { receiverID, message, soundName });
    }

    public static void SendLocalNotification(int notificationID, string message, DateTime time)
    {
		SendLocalNotification(notificationID, message, string.Empty, string.Empty, time, _DEFAULT_SOUND, _DEFAULT_COLOR);
    }

	public static void SendLocalNotification(int notificationID, string message, DateTime time, string soundName)
	{
		SendLocalNotification(notificationID, message, string.Empty, string.Empty, time, soundName, _DEFAULT_COLOR);
	}

	public static void SendLocalNotification(int notificationID, string message, string largeIcon, string bigImage, DateTime time, string soundName, string iconColor)
	{
        // The native call takes an absolute time in epoch milliseconds. Both DateTimes are
        // measured from the same base, so the base cancels out and only time minus now is added to
        // Java's clock. Example: a target five minutes ahead with a Java clock of N gives N +
        // 300000.
        var nowPlugin = new DateTime(1970, 1, 1, 0, 0, 0);

		long nowLong = new AndroidJavaClass("java.lang.System").CallStatic<long>("currentTimeMillis");

        var now = DateTime.Now;

        var androidClass = new AndroidJavaClass("com.briravan.bicanotifications.DorraviaNotifications");
		androidClass.CallStatic("ShowNotification", new object[] { Application.productName, message, largeIcon, bigImage, soundName, iconColor, notificationID, (long)((time - nowPlugin).TotalMilliseconds + nowLong - (now - nowPlugin).TotalMilliseconds) });
    }

    public static void CancelAllNotifications()
    {
        new AndroidJavaClass("com.briravan.bicanotifications.DorraviaNotifications").CallStatic("CancelAllNotifications");
    }

    public static void CancelNotification(int notificationID)
    {
        new AndroidJavaClass("com.briravan.bicanotifications.DorraviaNotifications").CallStatic("CancelNotification", new object[] { notificationID });
    }

    IntPtr ConvertToStringJNIArray(string[] array)
    {
        // Each array slot starts as an empty Java string and is then replaced by a new UTF string
        // built from the C# value.
        IntPtr stringClass = AndroidJNI.FindClass("java/lang/String");
        IntPtr initialStringElement = AndroidJNI.NewStringUTF(string.Empty);
        IntPtr stringArray = AndroidJNI.NewObjectArray(array.Length, stringClass, initialStringElement);
        AndroidJNI.DeleteLocalRef(initialStringElement);
        AndroidJNI.DeleteLocalRef(stringClass);

        for (int i = 0; i < array.Length; i++)
        {
            IntPtr element = AndroidJNI.NewStringUTF(array[i]);
            AndroidJNI.SetObjectArrayElement(stringArray, i, element);
            AndroidJNI.DeleteLocalRef(element);
        }

        return stringArray;
    }
}
