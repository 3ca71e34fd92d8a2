/*
 * Wraps the Facebook SDK as a game plugin. Start initializes the SDK, and if a session already
 * exists, InitComplete loads the player's profile. Connect waits for initialization and then shows
 * the login dialog. LoginCallback requests the profile, and PlayerProfileCallback parses it into a
 * Profile, which also starts the friends request. Subclasses get the results through
 * PostUpdatePlayerProfile and PostFriendsCallback, which raise the static events. Each action that
 * shows an SDK dialog calls ScreenOpened first, and its callback calls ScreenClosed, so
 * SocialScreenOpen tracks whether a social screen is showing. An action called while logged out
 * starts a login instead, and it is not retried after the login succeeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Facebook.MiniJSON;
using Facebook.Unity;



public class SocialNetworkPlugin : BasePlugin
{
    /// <summary>
    /// Page id inserted into the Graph query in LikeCheck. The response has a "likes" key only when
    /// the player likes this page.
    /// </summary>
    private const string _BRIRAVAN_FACEBOOK_ID = "YOUR_FACEBOOK_PAGE_ID";
  
    protected string _FACEBOOK_WP_APP_URL = string.Empty;
    protected string _FACEBOOK_WP_APP_SECRET = string.Empty;
    /// <summary>
    /// Read permissions asked for at login. If the player declines birthday or email,
    /// UpdatePlayerProfile stores "permission" in place of the missing value.
    /// </summary>
    protected List<string> _FACEBOOK_PERMISSIONS = new List<string>() {"email", "user_friends", "user_birthday" };
   
    /// <summary>
    /// Seconds, measured with Time.time, that WaitToConnect waits for SDK initialization before it
    /// gives up.
    /// </summary>
    private const float _INITIALIZE_TIMEOUT = 10.0f;
    private static SocialNetworkPlugin _instance;

    public static event Action EventConnected;
    public static event Action EventConnectFailed;
    public static event Action EventFriendsLoaded;
    public static event Action<bool> EventLiked;
    public static event Action<bool> EventShared;

    public bool SocialScreenOpen { get; private set; }

    public bool Connected
    {
        get { return FB.IsLoggedIn; }
    }
   
    /// <summary>
    /// Returns null while no PluginsController exists. Otherwise it loads the plugin on the first
    /// call and reuses the cached instance after that.
    /// </summary>
    public static SocialNetworkPlugin Instance
    {
        get
        {
            //Validate that there is a controller first
            if (PluginsController.Instance == null)
                return null;

            _instance = _instance ?? PluginsController.Instance.LoadPlugin(typeof(SocialNetworkPlugin)) as SocialNetworkPlugin;

            return _instance;
        }
    }

    public static bool UsingFacebook
    {
        get
        {
            return true;
        }
    }

    protected virtual void Awake()
    {
        
    }

    protected virtual void Start()
    {
        if (IsInitialized())
            return;

        // The SDK calls InitComplete when it is ready, and HideUnity when it reports the game
        // being hidden or shown.
        FB.Init(InitComplete, HideUnity);
    }

    public override bool IsInitialized()
    {
        return FB.IsInitialized;
    }

    public virtual void Connect()
    {
        if (Connected)
            return;

        // Login runs in a coroutine because the SDK may still be initializing when Connect is
        // called.
        StartCoroutine(WaitToConnect());     
    }

    public void Disconnect()
    {
        if (!Connected)
            return;

        FB.LogOut();
    }

    public void LikeCheck()
    {
        if (!Connected)
        {
            Connect();
            return;
        }

        // The target_id filter limits the likes edge to this one page, so the presence of the key
        // alone answers the check.
        FB.API("/me?fields=likes.target_id(" + _BRIRAVAN_FACEBOOK_ID + ")", HttpMethod.GET, delegate (IGraphResult result)
         {
             if (result.Error != null)
             {
                 Debug.Log("Facebook Like Check Error: " + result.Error);
             }
             else if (EventLiked != null)
             {
                 IDictionary<string, object> response = result.ResultDictionary;
                 EventLiked(response.ContainsKey("likes"));
             }
         });
    }

    public void CreateMessage(string title, string message, string[] receivers)
    {
        if (!Connected)
        {
            Connect();
            return;
        }

        ScreenOpened();
        // ScreenClosed runs on any result, including cancel or error.
        FB.AppRequest(message, receivers, null, null, null, string.Empty, title, (result) => { ScreenClosed(); });
    }

    public void ShareScreenshot(string caption, string imageName, Action<bool> callback)
    {
        if (!Connected)
        {
            Connect();
            return;
        }

        // The capture runs in a coroutine because it must wait for the end of the frame.
        StartCoroutine(ShareCoroutine(caption, imageName, callback));
    }

    public void InviteFriends(string[] friendList = null)
    {
        if (!Connected)
        {
            Connect();
            return;
        }

        ScreenOpened();
        FB.AppRequest("Come play this great game!", friendList, null, null, null, string.Empty, "Let's play together!", result =>
        {
            ScreenClosed();
            IDictionary<string, object> response = result.ResultDictionary;
            // "to" holds the ids of the friends who got the invite. They are joined with "|" and
            // the trailing separator is trimmed, so ids 1 and 2 give "1|2".
            if (response.ContainsKey("to"))
            {
                var recievingFriends = response["to"] as List<object>;
                string friendString = string.Empty;
                for (int i = 0; i < recievingFriends.Count; i ++)
                {
                    friendString += recievingFriends[i] + "|";                 
                }
                friendString = friendString.Length > 0 ?  friendString.Remove(friendString.Length - 1) : friendString;                
            }
        });
    }

    /// <summary>
    /// Polls once per frame. If 10 seconds pass without initialization, it logs a warning and exits
    /// without raising EventConnectFailed, so a caller waiting for a result gets neither event.
    /// </summary>
    IEnumerator WaitToConnect()
    {
        float initTime = Time.time;
        while (!IsInitialized())
        {     
            yield return null;
            if (Time.time - initTime >= _INITIALIZE_TIMEOUT)
            {
                Debug.LogWarning("Error initializing FB plugin.");
                yield break;
            }
        }
        // The login dialog counts as an open social screen until LoginCallback closes it.
        ScreenOpened();
        FB.LogInWithReadPermissions(_FACEBOOK_PERMISSIONS, LoginCallback);
    }

    void ScreenClosed()
    {
        // Removing a handler that is not subscribed has no effect on the event. This is why the
        // profile and friends callbacks can call this without a matching ScreenOpened.
        InputManager.EventAndroidBack -= ScreenClosed;
        SocialScreenOpen = false;
    }

    void ScreenOpened()
    {
        // Pressing the Android back button while a social screen is open runs ScreenClosed through
        // this subscription.
        InputManager.EventAndroidBack += ScreenClosed;
        SocialScreenOpen = true;
    }

    IEnumerator ShareCoroutine(string text, string imageName, Action<bool> callback)
    {
        // ReadPixels copies the current render target, which holds the finished frame only after
        // rendering ends, so the coroutine waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        // Full-screen RGB texture without alpha or mipmaps.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        WWWForm wwwForm = new WWWForm();

        wwwForm.AddField("caption", text);
        // The upload file name gets ".png" appended, so an imageName of "shot" becomes "shot.png".
        wwwForm.AddBinaryData("image", texture.EncodeToPNG(), imageName + ".png");
        UnityEngine.Object.Destroy(texture);

        
        ScreenOpened();

        Action<bool> tempCallback = callback;
        // Posting the multipart form to me/photos uploads the screenshot with its caption.
        FB.API("me/photos", HttpMethod.POST, delegate (IGraphResult result)
        {
            ScreenClosed();
            if (tempCallback != null)
                tempCallback(string.IsNullOrEmpty(result.Error));

            if (EventShared != null)
                EventShared(result.Error == null);

           
        }, wwwForm);
    }

    private void UpdatePlayerProfile(string message)
    {

        // A null or empty result is ignored, so neither event fires.
        if (string.IsNullOrEmpty(message))
            return;

        Dictionary<string, object> dict = Json.Deserialize(message) as Dictionary<string, object>;

        // The profile request asks for picture.data.url, and this code needs it: a missing key
        // throws from the dictionary indexer.
        Dictionary<string, object> picture = dict["picture"] as Dictionary<string, object>;
        Dictionary<string, object> data_picture = picture["data"] as Dictionary<string, object>;

       
        string bday = dict.ContainsKey("birthday") ? dict["birthday"] as string : "permission";
        string email = dict.ContainsKey("email") ? dict["email"] as string : "permission" ;
        string gender = dict.ContainsKey("gender") ? dict["gender"] as string : null;


        bool facebookLike = false;
        // TryParse leaves false when the value is missing, is not a string, or is not "true" or
        // "false".
        if (dict.ContainsKey("facebooklike"))
            bool.TryParse(dict["facebooklike"] as string, out facebookLike);

        bool twitterFollow = false;
        if (dict.ContainsKey("twitterfollow"))
            bool.TryParse(dict["twitterfollow"] as string, out twitterFollow);


        // The friends request is asynchronous, so EventConnected below fires before
        // FriendsCallback runs.
        FB.API("/me?fields=friends.fields(id,name,gender,installed,picture.height(64).width(64))", HttpMethod.GET, FriendsCallback);  

        PostUpdatePlayerProfile(new Profile(dict["id"] as string, dict["name"] as string, gender, bday, data_picture["url"] as string, facebookLike, twitterFollow,email));
    }

    /// <summary>
    /// Subclasses override this to keep the profile. The base version only raises EventConnected,
    /// so an override that skips the base call suppresses the event.
    /// </summary>
    protected virtual void PostUpdatePlayerProfile(Profile profile)
    {
        
        if(EventConnected != null)
            EventConnected();
    }

    /// <summary>
    /// Subclasses override this to keep the friend list. The base version only raises
    /// EventFriendsLoaded.
    /// </summary>
    protected virtual void PostFriendsCallback(List<Profile> profiles)
    {
        if(EventFriendsLoaded != null)
            EventFriendsLoaded();
    }

    #region Facebook delegates and callbacks


    private void InitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

        // When the SDK already has a session, the profile loads without showing a login dialog.
        if (FB.IsLoggedIn)
        {           
            FB.API("/me?fields=id,name,gender,birthday,email,picture.height(64).width(64)", HttpMethod.GET, PlayerProfileCallback);
        }
    }

    private void HideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    // Login //

    private void LoginCallback(ILoginResult result)
    {
        ScreenClosed();

        Debug.Log("Facebook login Callback Invoked");

        // Both errors and cancellation raise EventConnectFailed. A login that succeeds while
        // PlayerData.UserProfile is already set does nothing further.
        if (!String.IsNullOrEmpty(result.Error))
        {
            if (EventConnectFailed != null)
                EventConnectFailed();
            
            Debug.Log("LoginCallback Error: " + result.Error);
            
        }
        else if (!FB.IsLoggedIn)
        {
            if (EventConnectFailed != null)
                EventConnectFailed();
            
            Debug.Log("Login cancelled by Player");
        }
        else if (PlayerData.UserProfile != null)
        {         
            Debug.Log("Login cancelled: Player already logged in");
        }
        else
        {            
            // Same profile field list as InitComplete, so both paths produce the same dictionary
            // shape.
            FB.API("/me?fields=id,name,gender,birthday,email,picture.height(64).width(64)", HttpMethod.GET, PlayerProfileCallback);
        }
    }

    // Player Profile

    private void PlayerProfileCallback(IGraphResult result)
    {
        ScreenClosed();

        if (result.Error != null)
        {
            if (EventConnectFailed != null)
                EventConnectFailed();
            
            Debug.Log("PlayerProfileCallback Error: " + result.Error);           
        }
        else if (PlayerData.UserProfile != null)
        {
            // Keeps the existing profile when both InitComplete and LoginCallback have requested
            // it.
            Debug.Log("Player Profile update cancelled: Player already logged in");
        }
        else
        {
            // RawResult is the JSON text, which UpdatePlayerProfile parses with MiniJSON.
            UpdatePlayerProfile(result.RawResult);
        }
    }

    // Friends Callback

    private void FriendsCallback(IGraphResult result)
    {
        ScreenClosed();

        if (result.Error != null)
        {
            Debug.Log("Friends Error: " + result.Error);          
            return;
        }

        IDictionary<string, object> dict = result.ResultDictionary;

        // The response has no "friends" key when the user_friends permission was declined.
        if (!dict.ContainsKey("friends"))
        {
            Debug.Log("Friends Error: user_friends permissions disabled");
            return;
        }


        Dictionary<string, object> friends = dict["friends"] as Dictionary<string, object>;
        List<object> array = friends["data"] as List<object>;

        List<Profile> profiles = new List<Profile>();

        // Each friend's birthday and email are set to "friend", and the like and follow flags are
        // false.
        foreach (Dictionary<string, object> item in array)
        {
            Dictionary<string, object> picture = item["picture"] as Dictionary<string, object>;
            Dictionary<string, object> data_picture = picture["data"] as Dictionary<string, object>;

            profiles.Add(new Profile(item["id"] as string, item["name"] as string, item.ContainsKey("gender") ? item["gender"] as string : null, "friend", data_picture["url"] as string, false, false, "friend"));
        }

        PostFriendsCallback(profiles);
    }       
  
    #endregion


}
