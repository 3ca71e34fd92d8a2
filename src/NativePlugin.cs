/*
 * Offers runtime checks for an Android build. Awake runs CrackCheck, which uses Unity's
 * genuine-app test, and AndroidAPI reads the API level out of the OS description string.
 * CrackCheckInfo builds a native checker around the current activity and logs every probe it
 * exposes in one message, so the checks can be inspected on a device.
 */
using UnityEngine;

public class NativePlugin : BasePlugin {


	private static NativePlugin _instance;
	public static NativePlugin Instance
	{
		get
		{
			// Without a controller there is nothing to load from, so null is returned and nothing
			// is cached.
			if(PluginsController.Instance == null)
			{
				return null;
			}
			
			_instance = _instance ?? (PluginsController.Instance.LoadPlugin(typeof(NativePlugin)) as NativePlugin);
			return _instance;
		}
	}
	

	protected virtual void Awake()
	{
        CrackCheck();
    }

    public int AndroidAPI
    {
        get
        {
            if (Application.platform != RuntimePlatform.Android)
                return 0;

            // A description such as "Android OS 9 / API-28 (PKQ1)" is split at the dash, and the
            // text before the first space is kept, giving 28. A string with no dash, or with a
            // non-numeric part there, throws.
            string[] output = SystemInfo.operatingSystem.Split('-');

            return int.Parse(output[1].Split(' ')[0]);
        }
    }
    
	
	#region Base Plugin

	public override bool IsInitialized ()
	{
		return true;
	}

    #endregion

    #region Crack Checker

    public bool CrackCheck()
    {
        // Returns true only when the platform can test genuineness and reports the app as not
        // genuine; when the test is unavailable it returns false.
        bool fail = false;

        if (Application.genuineCheckAvailable)
            fail = fail || !Application.genuine;

        return fail;
    }

    public void CrackCheckInfo()
    {
        // The using blocks release the Java references to the player class and the activity once
        // logging is done.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity"))
        {
            // The checker is built with the current activity. Each probe is then called by its
            // Java name, and the plain and Reflection variants are logged side by side next to the
            // get values.
            AndroidJavaObject CheckJSON = new AndroidJavaObject("com.briravan.CheckPlugin", obj_Activity);

            Debug.Log("genuine: " + Application.genuine +
                "\ngenuineCheckAvailable: " + Application.genuineCheckAvailable +
                "\ncheckDebuggerConnected: " + CheckJSON.Call<bool>("checkDebuggerConnected") +
                "\ncheckDebuggerConnectedReflection: " + CheckJSON.Call<bool>("checkDebuggerConnectedReflection") +
                "\ncheckDebuggable: " + CheckJSON.Call<bool>("checkDebuggable") +
                "\ncheckDebuggableReflection: " + CheckJSON.Call<bool>("checkDebuggableReflection") +
                "\ngetFileLength: " + CheckJSON.Call<long>("getFileLength") +
                "\ncheckFileLength: " + CheckJSON.Call<bool>("checkFileLength", (long)100000000) +
                "\ncheckFileLengthReflection: " + CheckJSON.Call<bool>("checkFileLengthReflection", (long)100000000) +
                "\ngetLastModified: " + CheckJSON.Call<long>("getLastModified") +
                "\ncheckLastModified: " + CheckJSON.Call<bool>("checkLastModified", (long)100000000) +
                "\ncheckLastModifiedReflection: " + CheckJSON.Call<bool>("checkLastModifiedReflection", (long)100000000) +
                "\ngetInstallerPackageName: " + CheckJSON.Call<string>("getInstallerPackageName") +
                "\ncheckInstallerPackageName: " + CheckJSON.Call<bool>("checkInstallerPackageName", string.Empty) +
                "\ncheckInstallerPackageNameReflection: " + CheckJSON.Call<bool>("checkInstallerPackageNameReflection", string.Empty) +
                "\ngetPMInfoSignature: " + CheckJSON.Call<int>("getPMInfoSignature") +
                "\ncheckPMInfoSignature: " + CheckJSON.Call<bool>("checkPMInfoSignature", (int)100000000) +
                "\ncheckPMInfoSignatureReflection: " + CheckJSON.Call<bool>("checkPMInfoSignatureReflection", (int)100000000) +
                "\ngetPMCheckSignature: " + CheckJSON.Call<string>("getPMCheckSignature") +
                "\ncheckPMCheckSignature: " + CheckJSON.Call<bool>("checkPMCheckSignature", string.Empty) +
                "\ncheckPMCheckSignatureReflection: " + CheckJSON.Call<bool>("checkPMCheckSignatureReflection", string.Empty));
        }
    }

    #endregion
}
