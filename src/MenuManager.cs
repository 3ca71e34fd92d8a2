/*
 * Runs the map screen's menus: it builds the sub-menus from prefabs over several frames, keeps
 * exactly one menu GameObject active at a time, and reports the ranks of ended events. Loading
 * happens in stages. Awake either starts Awake_Coroutine itself or hands this object to Loader as
 * an ILoadable, OnEnable does nothing until AwakeLoaded is set, and Start_Coroutine waits for
 * OnEnableLoaded. Ranks, whether computed locally for the offline arena or received from
 * ServerManager, pass through StoreRank into _endedEventScores, which feeds event-end
 * notifications one at a time until RemoveEndedEvent empties it. Handlers added in
 * OnEnable_Coroutine and StoreRank are removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;


public class MenuManager : MonoBehaviour, ILoadable
{
	public tk2dCamera menuCamera;
	public MapMenu mapMenu;
	public DiscountsMenu discountsMenu;
	
	private LevelMenu _levelMenu;
	private ArenaMenu _arenaMenu;

	/// <summary>
	/// The one menu that ActivateMenu keeps active. It starts as the map menu, so the first
	/// ActivateMapMenu call returns early without toggling anything.
	/// </summary>
	private GameObject _currentMenu;

	/// <summary>
	/// Scores of ended events, keyed by event id. GetRanks stores the offline arena result under
	/// the key -1.
	/// </summary>
	private Dictionary<int, GameEventScore> _endedEventScores;
	/// <summary>
	/// Set once an event-end notification has been shown or deferred, and cleared only when
	/// RemoveEndedEvent empties the dictionary. While it is set, StoreRank raises no further
	/// notifications.
	/// </summary>
	private bool _showingEventEnd;
	/// <summary>
	/// Event id whose notification StoreRank deferred because Loader was still loading;
	/// LoadingEnded reads it back.
	/// </summary>
	private int _cachedLoadingEndedEvent;
	
	
	private static MenuManager _instance;
	public static MenuManager Instance
	{
		get
		{
			// While no instance is found, the ?? makes each access call FindObjectOfType again.
			// OnDestroy clears the cache.
			_instance = _instance ?? FindObjectOfType( typeof(MenuManager) ) as MenuManager;
			return (_instance);
		}
	}

	public GameObject CurrentMenu
	{
		get{ return (_currentMenu); }
	}
	
	public bool AwakeLoaded { get; private set; }
	public bool OnEnableLoaded { get; private set; }
	public bool StartLoaded { get; private set; }

	public SkinsMenu SkinsMenu { get; private set; }
	public ArenaListMenu ArenaListMenu { get; private set; }
	public DailyRewardMenu DailyRewardMenu { get; private set; }
	
	
	void Awake()
	{
		if( Loader.Instance == null )
		{
			StartCoroutine( Awake_Coroutine() );
		}
		else
		{
			Loader.Instance.AddLoadable( this );
		}
	}

	/// <summary>
	/// Each prefab is instantiated, parented under this object, and followed by a yield, which
	/// spreads the work over one frame per menu. OnEnable returns early until AwakeLoaded is set at
	/// the end.
	/// </summary>
	public IEnumerator Awake_Coroutine()
	{
		_currentMenu = mapMenu.gameObject;

		_endedEventScores = new Dictionary<int, GameEventScore>();

		SystemManager.Instance.uiCamera = menuCamera;

		SkinsMenu = ( Instantiate( Resources.Load<GameObject>( "RuntimePrefabs/UI/SkinMenu" ) ) as GameObject ).GetComponent<SkinsMenu>();
		SkinsMenu.transform.parent = transform;
		yield return null;

		_levelMenu = ( Instantiate( Resources.Load<GameObject>( "RuntimePrefabs/UI/Level Menu" ) ) as GameObject ).GetComponent<LevelMenu>();
		_levelMenu.transform.parent = transform;
		yield return null;

		_arenaMenu = ( Instantiate( Resources.Load<GameObject>( "RuntimePrefabs/UI/ArenaMenu" ) ) as GameObject ).GetComponent<ArenaMenu>();
		_arenaMenu.transform.parent = transform;
		yield return null;

		ArenaListMenu = ( Instantiate( Resources.Load<GameObject>( "RuntimePrefabs/UI/ArenaListMenu" ) ) as GameObject ).GetComponent<ArenaListMenu>();
		ArenaListMenu.transform.parent = transform;
		yield return null;

		DailyRewardMenu = ( Instantiate( Resources.Load<GameObject>( "RuntimePrefabs/UI/DailyRewardMenu" ) ) as GameObject ).GetComponent<DailyRewardMenu>();
		DailyRewardMenu.transform.parent = transform;
		yield return null;
		
		MainHUD.Instance.Hide();
		ActivateMapMenu();
		
		AwakeLoaded = true;
	}

	/// <summary>
	/// Waits for OnEnable_Coroutine to finish, then one more frame. The HUD that Awake_Coroutine
	/// hid is shown again only when this is not the first map visit.
	/// </summary>
	public IEnumerator Start_Coroutine()
	{
		while( OnEnableLoaded == false )
		{
			yield return null;
		}

		yield return null;
		
		if( PlayerData.FirstMapVisit == false )
		{
			MainHUD.Instance.Show();
		}
		
		StartLoaded = true;
	}
	
	private void OnEnable()
	{
		// On the first enable the menus are not built yet, so nothing starts here.
		if( AwakeLoaded == false )
		{
			return;
		}
		
		StartCoroutine( OnEnable_Coroutine() );
	}

	public IEnumerator OnEnable_Coroutine()
	{
		// Play music if loading is complete
		
		if( Loader.Instance.IsLoading == false )
		{
			SmashTime_SoundManager.GetInstance().Play( ESOUND.MUSIC_MENU, ESOUND_TYPE.MUSIC );
		}

		yield return null;

		Loader.EventLoadingComplete += LoadingComplete;
		InputManager.EventAndroidBack += AndroidBackButton;

		// Server handlers are only added when a profile exists. OnDisable removes them all, and
		// removing a handler that was never added leaves the event unchanged.
		if( PlayerData.UserProfile != null )
		{
			ServerManager.EventEndedEventsLoaded += GetRanks;
			ServerManager.EventRankLoaded += StoreRank;
			ServerManager.EventUserProfileLoaded += RequestEndedEvents;
			ServerManager.EventPrizeCollected += RemoveEndedEvent;
		}

		// Called even without a profile, so the offline arena rank is still checked.
		RequestEndedEvents();
		
		OnEnableLoaded = true;
	}

	private void OnDisable()
	{
		Loader.EventLoadingComplete -= LoadingComplete;
		InputManager.EventAndroidBack -= AndroidBackButton;
		
		// LoadingEnded may have been subscribed by StoreRank when a notification was deferred.
		Loader.EventLoadingComplete -= LoadingEnded;

		ServerManager.EventEndedEventsLoaded -= GetRanks;
		ServerManager.EventRankLoaded -= StoreRank;
		ServerManager.EventUserProfileLoaded -= RequestEndedEvents;
		ServerManager.EventPrizeCollected -= RemoveEndedEvent;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	private void RequestEndedEvents()
	{
		// Compares the stored end time with the current Unix time in seconds. When the end time is
		// still in the future, PlayerData.GenerateOfflineArenaTimestamp is called instead of
		// ranking.
		if( PlayerData.OfflineArenaEndTimestamp < System.DateTime.UtcNow.Subtract( new System.DateTime( 1970, 1, 1 ) ).TotalSeconds )
		{
			if( PlayerData.OfflineArenaHighscore >= 0 )
			{
				GetRanks();
			}
		}
		else
		{
			PlayerData.GenerateOfflineArenaTimestamp();
		}

		if( PlayerData.UserProfile != null )
		{
			ServerManager.Instance.RequestEndedEvents();
		}
	}

	/// <summary>
	/// Also subscribed to ServerManager.EventEndedEventsLoaded, so it runs again when the
	/// ended-event list arrives.
	/// </summary>
	public void GetRanks()
	{
		// Calculate the rank of the last offline arena highscore if time has passed

		if( ( PlayerData.OfflineArenaEndTimestamp < System.DateTime.UtcNow.Subtract( new System.DateTime( 1970, 1, 1 ) ).TotalSeconds )	&&
		    ( PlayerData.OfflineArenaHighscore > 0 )																					)
		{
			NPCsData npcsData = Resources.Load<NPCsData>( "RuntimePrefabs/GameData/NPCsData" );
			NPCArenaData currentNPCArenaData = npcsData.npcsArenaData[0];
			
			List<GameEventScore> gameEventScores = new List<GameEventScore>();
			
			GameEventScore playerScore = new GameEventScore( "FaceIcon", LanguageManager.Instance.GetText( 10030 ).Text, PlayerData.OfflineArenaHighscore, 1, PlayerData.OfflineArenaHighscoreHero, true );
			gameEventScores.Add( playerScore );
			
			for( int i = 0; i < currentNPCArenaData.npcData.Length; i++ )
			{
				GameEventScore score = new GameEventScore( currentNPCArenaData.npcData[i].spriteName, currentNPCArenaData.npcData[i].name, currentNPCArenaData.npcData[i].score, 1, currentNPCArenaData.npcData[i].hero, true );
				gameEventScores.Add( score );
			}
			
			// Ranks the player against every NPC of the first NPC arena entry, highest score
			// first. Example: player 500 and NPCs 800 and 300 sort to 800, 500, 300, giving rank
			// 2. List.Sort is unstable, so tied scores may land in either order.
			gameEventScores.Sort( ( a, b ) => b.Score.CompareTo( a.Score ) );
			
			playerScore.Rank = gameEventScores.IndexOf( playerScore ) + 1;

			StoreRank( -1, playerScore );

			// While the highscore stays -1, both this check and the one in RequestEndedEvents are
			// false, so the rank is stored only once.
			PlayerData.OfflineArenaHighscore = -1;
		}

		// Request ranks for every ended event

		if( ( PlayerData.UserProfile != null ) &&
		    ( ServerManager.Instance.EndedEvents != null )	)
		{
			for( int i = 0; i < ServerManager.Instance.EndedEvents.Length; i++ )
			{
				// Each reply arrives through EventRankLoaded and is handled by StoreRank.
				ServerManager.Instance.RequestRank( ServerManager.Instance.EndedEvents[i].EventId );
			}
		}
	}
	
	public void ActivateMapMenu()
	{
		ActivateMenu( mapMenu.gameObject );	
	}
	
	public void ActivateLevelMenu()
	{
		if( _levelMenu.gameObject.activeSelf == false )
		{
			ActivateMenu( _levelMenu.gameObject );
		}
	}
	
	public void ActivateSkinsMenu()
	{
		if( SkinsMenu.gameObject.activeSelf == false )
		{
			ActivateMenu( SkinsMenu.gameObject );
		}
	}

	public void ActivateDiscountsMenu()
	{
		AnalyticsPlugin.Instance.RegisterEvent( "discounts_watched" );

		discountsMenu.gameObject.SetActive( true );
	}

	private void CloseDiscounts()
	{
		Animation discountsMenuAnimation = discountsMenu.GetComponent<Animation>();
		discountsMenuAnimation.Play( "DiscountsMenu Exit" );
		
		DiscountsMenu discountsMenuScript = discountsMenu.GetComponent<DiscountsMenu>();
		discountsMenuScript.balloon.AnimatedUIExit( true );
		discountsMenuScript.dorravia.GetComponent<AnimatedUI>().AnimatedUIExit( true );

		// Deactivates the menu after the exit clip's length. The null check covers the menu being
		// destroyed before the timer fires.
		SystemManager.Instance.TimeExecution( discountsMenuAnimation[ "DiscountsMenu Exit" ].length,
		                                     () =>
		                                     {
													if( discountsMenu != null )
													{
														discountsMenu.gameObject.SetActive( false );
													}
		                                     }	);
	}
	
	/// <summary>
	/// Selecting the current menu does nothing; otherwise the previous menu is hidden before the
	/// new one is shown.
	/// </summary>
	public void ActivateMenu( GameObject menu )
	{
		if( menu == _currentMenu )
		{
			return;
		}
		
		if( _currentMenu != null )
		{
			_currentMenu.SetActive( false );
		}
		
		_currentMenu = menu;
		_currentMenu.SetActive( true );
	}
	
	public void ActivateAchievementsUI()
	{
		GameServicesManager.Instance.ShowAchievemets();
	}

	public void ActivateArenaListMenu()
	{
		// The arena list stays locked below max level 5 and shows a notification instead.
		if( PlayerData.MaxLevel < 5 )
		{
			MainNotification.Instance.ActivateTextNotification( 10037, 10036, false, false, 506, 10035 );
		}
		else
		{
			ActivateMenu( ArenaListMenu.gameObject );
		}
	}

	private void SocialConnectedArenaButton()
	{
		// Unsubscribes itself and the failure handlers, so the connection outcome is handled once.
		SocialNetworkPlugin.EventConnected -= SocialConnectedArenaButton;
		SocialNetworkPlugin.EventConnectFailed -= SocialFailedArenaButton;
		SocialPopupSimple.EventClosed -= SocialFailedArenaButton;

		ActivateMenu( ArenaListMenu.gameObject );
	}

	public void SocialFailedArenaButton()
	{
		SocialPopupSimple.EventClosed -= SocialConnectedArenaButton;
		SocialNetworkPlugin.EventConnectFailed -= SocialFailedArenaButton;
		SocialPopupSimple.EventClosed -= SocialFailedArenaButton;
	}
	
	public void ActivateArenaMenu()
	{
		if( _arenaMenu.gameObject.activeSelf == false )
		{
			ActivateMenu( _arenaMenu.gameObject );
		}
	}

	public void ActivateDailyRewardMenu()
	{
		// Without network access, the daily reward menu is not opened and a notification is shown.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			MainNotification.Instance.ActivateTextNotification( 10018, 103 );
			return;
		}

		if( DailyRewardMenu.gameObject.activeSelf == false )
		{
			ActivateMenu( DailyRewardMenu.gameObject );
		}
	}
	
	public void PlayLevel()
	{
		if( PlayerData.GetHeroEnergy( PlayerData.CurrentHero ) >= 0 )
		{
			// Stops any tween on the main camera before the level loads.
			iTween.Stop( SystemManager.Instance.mainCamera.gameObject );

			Loader.Instance.LoadLevel();
		}
		else
		{
			MainNotification.Instance.ActivateEnergyNotification();			
		}
	}
	
	public void PlayArena()
	{
		if( PlayerData.GetHeroEnergy( PlayerData.CurrentHero ) >= 0 )
		{
			iTween.Stop( SystemManager.Instance.mainCamera.gameObject );
			
			Loader.Instance.LoadArena();
		}
		else
		{
			MainNotification.Instance.ActivateEnergyNotification();
		}
	}

	private void RequestEndedEvents( Profile profile )
	{
		ServerManager.Instance.RequestEndedEvents();
	}

	/// <summary>
	/// Ranks of zero or below are ignored. An existing key is replaced silently. A new key raises a
	/// notification only when the map menu is in the hierarchy and none is pending; during loading,
	/// it is deferred to LoadingEnded.
	/// </summary>
	private void StoreRank( int eventId, GameEventScore score )
	{
		if( score.Rank <= 0 )
		{
			return;
		}

		// Update the score if we are replacing it

		if( _endedEventScores.ContainsKey( eventId ) == true )
		{
			_endedEventScores[eventId] = score;
		}
		else
		{
			_endedEventScores.Add( eventId, score );

			// Notify the user he has an event end in progress

			if( ( mapMenu.gameObject.activeInHierarchy == false ) ||
			    ( _endedEventScores.Count == 0 )		          ||
			    ( _showingEventEnd == true )					)
			{
				return;
			}

			if( Loader.Instance.IsLoading == true )
			{
				_cachedLoadingEndedEvent = eventId;
				Loader.EventLoadingComplete += LoadingEnded;
			}
			else
			{
				MainNotification.Instance.ActivateEventEndNotification( eventId, score.Rank, score.Hero );
			}

			_showingEventEnd = true;
		}
	}

	/// <summary>
	/// Called after a prize collection. On success it drops that event, then shows the notification
	/// for whichever entry the dictionary enumerates first, leaving _showingEventEnd set.
	/// </summary>
	public void RemoveEndedEvent( bool success, int eventId )
	{
		if( success == false )
		{
			return;
		}

		// Remove the now victimized event

		_endedEventScores.Remove( eventId );

		// If list is ended don't even try

		if( _endedEventScores.Count == 0 )
		{
			_showingEventEnd = false;
			return;
		}
		else
		{
			// Show next event end dialog

			foreach( KeyValuePair<int, GameEventScore> endedEvent in _endedEventScores )
			{
				MainNotification.Instance.ActivateEventEndNotification( endedEvent.Key, endedEvent.Value.Rank, endedEvent.Value.Hero );
				break;
			}
		}
	}

	private void LoadingComplete()
	{
		SmashTime_SoundManager.GetInstance().Play( ESOUND.MUSIC_MENU, ESOUND_TYPE.MUSIC );

		// Push registration happens only when the player has notifications enabled.
		if( PlayerData.Notifications == true )
		{
			PushNotificationsPlugin.Instance.RegisterPushNotifications();
		}
	}
	
	private void AndroidBackButton()
	{	
		SmashTime_SoundManager.GetInstance().Play( ESOUND.FX_UI_BACK_CLICK, ESOUND_TYPE.FX );

		// On the map menu, back asks for confirmation with Application.Quit as the callback; from
		// any other menu it returns to the map.
		if( _currentMenu == mapMenu.gameObject )
		{
			MainNotification.Instance.ActivateTextNotification( 6, -1, true, true, 7, 10035, Application.Quit );
		}
		else
		{
			ActivateMapMenu();
		}
	}

	private void LoadingEnded()
	{
		// Proceeds only for a deferral made by StoreRank. On an early return it stays subscribed
		// until OnDisable removes it.
		if( ( mapMenu.gameObject.activeInHierarchy == false ) ||
		    ( _endedEventScores.Count == 0 )		          ||
		    ( _showingEventEnd == false ) )
		{
			return;
		}

		GameEventScore score = _endedEventScores[_cachedLoadingEndedEvent];
		MainNotification.Instance.ActivateEventEndNotification( _cachedLoadingEndedEvent, score.Rank, score.Hero );

		Loader.EventLoadingComplete -= LoadingEnded;
	}
}
