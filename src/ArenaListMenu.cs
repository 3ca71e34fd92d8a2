/*
 * Shows the list of arena events as a vertical column of ArenaSlot rows inside a kinetic scroll
 * area, cloning defaultArena and arenaMark for each extra row. OnEnable resets the scroll and row
 * positions. With a profile it subscribes SetInfo to the server's event and banner load
 * notifications; without one it builds a single offline arena. It then calls SetInfo at once. With
 * a profile, SetInfo sets _eventsGenerated after a successful fill, so later notifications do
 * nothing until the next enable. Picking a row or closing plays the "ArenaListMenu Exit" animation
 * and switches menus once it has run its length.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ArenaListMenu : AnimatedMenu
{
    /// <summary>
    /// Raised right after a permitted arena is picked, before the exit animation has finished
    /// playing.
    /// </summary>
    public static event Action EventClosedAndPicked;
    /// <summary>
    /// Raised only when the menu is closed in the menu scene; closing from another scene does not
    /// raise it.
    /// </summary>
    public static event Action EventClosedNoAction;

    private const float _ARENA_SPACING_Y = 6.7f;
    private const int _MAX_VISIBLE_ARENAS = 3;
    private const float _TUTORIAL_DELAY = 1f;

    public GameObject loadingIcon;

    public KineticSlider arenaArea;
    public ArenaSlot defaultArena;
    public GameObject arenaMark;

    /// <summary>
    /// Built by PlayerData.GenerateOfflineArena when the menu opens with no user profile; SetInfo
    /// shows it in the single offline row.
    /// </summary>
    public static GameEvent OfflineEvent { get; private set; }

    /// <summary>
    /// Rows in top-to-bottom order; starts as just defaultArena, SetInfo appends clones and Update
    /// rotates the order while scrolling.
    /// </summary>
    private List<ArenaSlot> _arenaList;
    /// <summary>
    /// Count of rows recycled from top to bottom; Update compares the scroll y against multiples of
    /// the spacing scaled by it.
    /// </summary>
    private int _listIndex;
    private float _animationLength;
    /// <summary>
    /// Set once SetInfo has filled the rows, so repeated load notifications while logged in are
    /// ignored.
    /// </summary>
    private bool _eventsGenerated;
    /// <summary>
    /// Set while the tutorial is due, which limits the list to one row and skips hero-restricted
    /// events; cleared in OnDisable.
    /// </summary>
    private bool _forceOfflineEvent;

    protected override void OnEnable()
    {
        // Read from the clip once and kept across later enables.
        if (_animationLength == 0f)
            _animationLength = GetComponent<Animation>().clip.length;

        arenaArea.kineticObject.localPosition = Vector3.zero;
        _listIndex = 0;
        _eventsGenerated = false;

        if (_arenaList == null)
        {
            _arenaList = new List<ArenaSlot>() { defaultArena };
        }
        else
        {
            // Restacks existing rows at y = 0, -6.7, -13.4 so a list rotated by Update lines up
            // again with the reset scroll position.
            for (int i = 0; i < _arenaList.Count; ++i)
                _arenaList[i].transform.localPosition = new Vector3(_arenaList[i].transform.localPosition.x, -_ARENA_SPACING_Y * i, _arenaList[i].transform.localPosition.z);
        }

        if (PlayerData.UserProfile != null)
        {
            // Both notifications call SetInfo, since it needs events and banner links before it
            // will fill the rows.
            ServerManager.EventGameEventsLoaded += SetInfo;
            ServerManager.EventBannersLoaded += SetInfo;
        }
        else
        {
            OfflineEvent = PlayerData.GenerateOfflineArena();
        }

        Loader.Instance.AddCoroutine(BundleLoader.Instance.LoadBanners());
        // Called directly so data already loaded, or the offline arena, fills the rows without
        // waiting for a notification.
        SetInfo();
        
        base.OnEnable();
    }

    void OnDisable()
    {
        _forceOfflineEvent = false;

        ServerManager.EventGameEventsLoaded -= SetInfo;
        ServerManager.EventBannersLoaded -= SetInfo;
    }

    void Update()
    {
        // Recycling runs only when exactly three rows exist; with fewer, no row has to move.
        if (_arenaList == null || _arenaList.Count != _MAX_VISIBLE_ARENAS)
            return;

        // Scrolled past the next row boundary: with _listIndex 0 and y above 6.7, the top row
        // moves 20.1 units down beneath the last row and becomes the last entry.
        if (arenaArea.kineticObject.localPosition.y > (_listIndex + 1) * _ARENA_SPACING_Y)
        {
            if (arenaArea.kineticObject.localPosition.y <= arenaArea.maxLimit.y)
            {
                ArenaSlot first = _arenaList[0];
                ++_listIndex;
                first.transform.localPosition = first.transform.localPosition - Vector3.up * _ARENA_SPACING_Y * _MAX_VISIBLE_ARENAS;
                _arenaList.Add(first);
                _arenaList.RemoveAt(0);
            }

        }
        else if (arenaArea.kineticObject.localPosition.y < _listIndex * _ARENA_SPACING_Y)
        {
            // Scrolled back above the current boundary: the bottom row moves 20.1 units up and
            // becomes the first entry.
            if (arenaArea.kineticObject.localPosition.y >= arenaArea.minLimit.y)
            {
                ArenaSlot last = _arenaList[_arenaList.Count - 1];
                --_listIndex;
                last.transform.localPosition = last.transform.localPosition + Vector3.up * _ARENA_SPACING_Y * _MAX_VISIBLE_ARENAS;
                _arenaList.Insert(0, last);
                _arenaList.RemoveAt(_arenaList.Count - 1);
            }
        }
    }

    private void SetInfo()
    {
        if (PlayerData.UserProfile != null)
        {
            // With a profile, waits until the server has events and, if banner links are loaded,
            // at least one link; a null BannerLinks does not block. Also stops after a successful
            // fill.
            if (ServerManager.Instance == null || ServerManager.Instance.GameEvents.Length == 0 || (ServerManager.Instance.BannerLinks != null && ServerManager.Instance.BannerLinks.Count == 0) || _eventsGenerated)
                return;
        }

        loadingIcon.SetActive(false);
        defaultArena.gameObject.SetActive(true);
        arenaMark.SetActive(true);

        if (PlayerData.ShowArenaMenusTutorial)
            _forceOfflineEvent = true;

        // At most three rows, e.g. five server events give 3; offline or during the tutorial only
        // one row is filled.
        int arenaCount = PlayerData.UserProfile != null && !_forceOfflineEvent ? Mathf.Min(_MAX_VISIBLE_ARENAS, ServerManager.Instance.GameEvents.Length) : 1;
        int skipCounter = 0;
        List<int> eventsSeen = new List<int>();

        // Hides rows left over from an earlier, larger fill.
        if (_arenaList.Count > arenaCount)
        {
            for (int i = arenaCount; i < _arenaList.Count; ++i)
                _arenaList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < arenaCount; ++i)
        {
            GameEvent currentEvent = PlayerData.UserProfile != null ? ServerManager.Instance.GameEvents[i] : OfflineEvent;
            // An event is skipped when the tutorial forces the offline view and it has a hero
            // restriction, or when any allowed hero's value is not below the number of EHERO_TYPE
            // values.
            if ((_forceOfflineEvent && currentEvent.AllowedHeroes.Count > 0) || (currentEvent.AllowedHeroes.Count > 0 && currentEvent.AllowedHeroes.FindAll(a => (int)a >= Enum.GetValues(typeof(EHERO_TYPE)).Length).Count > 0))
            {
                ++skipCounter; // Skip arenas for heroes not implemented.
                continue;
            }

            ArenaSlot slot;
            // Rows are indexed by i - skipCounter so skipped events leave no gap: with event 1
            // skipped, event 2 fills row 1. A row is cloned only when that index is past the list
            // end.
            if (_arenaList.Count <= i - skipCounter)
            {
                slot = ((GameObject)Instantiate(defaultArena.gameObject)).GetComponent<ArenaSlot>();
                slot.transform.parent = defaultArena.transform.parent;
                // Placed 6.7 units below the previous row, keeping the template's depth.
                slot.transform.localPosition = -Vector3.up * (i - skipCounter) * _ARENA_SPACING_Y + Vector3.forward * defaultArena.transform.localPosition.z;
                slot.transform.localRotation = defaultArena.transform.localRotation;
                slot.transform.localScale = defaultArena.transform.localScale;
                _arenaList.Add(slot);
                AnimatedUI animatedUI = slot.GetComponent<AnimatedUI>();
                // Staggers each new row's entry animation by 0.2 seconds per row.
                animatedUI.startDelay = (i - skipCounter) * 0.2f;
                animatedUI.ResetData();
                animatedUI.AnimatedUIStart(true);

                // Each cloned row gets its own copy of the marker at the same vertical offset;
                // these copies are not kept in any list.
                GameObject mark = (GameObject)Instantiate(arenaMark);
                mark.transform.parent = arenaMark.transform.parent;
                mark.transform.localPosition = arenaMark.transform.localPosition - Vector3.up * (i - skipCounter) * _ARENA_SPACING_Y;
                mark.transform.localRotation = arenaMark.transform.localRotation;
                mark.transform.localScale = arenaMark.transform.localScale;
            }
            else
            {
                slot = _arenaList[i - skipCounter];
                slot.gameObject.SetActive(true);
            }
            slot.SetInfo(currentEvent);

            // Requests scores for events with none cached; ArenaSlot refreshes its rank when
            // EventGameEventScoresLoaded fires.
            if (PlayerData.UserProfile != null)
            {
                List<GameEventScore> scores = ServerManager.Instance.GetGameEventScores(ServerManager.Instance.GameEvents[i].EventId);
                if (scores == null || scores.Count == 0)
                    ServerManager.Instance.RequestGameEventScores(ServerManager.Instance.GameEvents[i].EventId);
            }

            // Only events that got a row are recorded, then stored in PlayerData.EventsSeen after
            // the loop.
            eventsSeen.Add(currentEvent.EventId);
        }

        if (!_firstEnable && _forceOfflineEvent)
        {
            // The tutorial screen opens one second later unless the exit animation is already
            // playing by then.
            SystemManager.Instance.TimeExecution(_TUTORIAL_DELAY, () => 
            {
                Animation animation = GetComponent<Animation>();
                if (animation.IsPlaying("ArenaListMenu Exit"))
                    return;

                GameObject tutorialGo = (GameObject)Instantiate(Resources.Load<GameObject>("RuntimePrefabs/Tutorial/MapTutorialScreen"));
                tutorialGo.GetComponent<MapTutorialScreen>().ActivateArenaMenusTutorial();
            });
        }

        // Cleared so the tutorial is shown only once.
        PlayerData.ShowArenaMenusTutorial = false;
        PlayerData.EventsSeen = eventsSeen.ToArray();
        _eventsGenerated = true;

        // Scroll limit from the rows shown: three rows give (3 - 0 - 2) × 6.7 = 6.7; one or two
        // rows give 0, so the list cannot scroll.
        arenaArea.maxLimit.y = Mathf.Max(0f, _ARENA_SPACING_Y * (arenaCount - skipCounter - 2));
    }

    private void OpenArenaMenu(tk2dUIItem arenaItem)
    {
        GameEvent arena = arenaItem.GetComponent<ArenaSlot>().GetArenaData();
        // Allowed when the event has no hero restriction or includes the current hero.
        if (arena.AllowedHeroes.Count == 0 || arena.AllowedHeroes.Contains(PlayerData.CurrentHero))
        {
            PlayerData.CurrentArena = arena;
            Animation animation = GetComponent<Animation>();
            animation.Play("ArenaListMenu Exit");
            // The menu switch waits for the exit animation's length and goes through the manager
            // of the current scene.
            SystemManager.Instance.TimeExecution(animation["ArenaListMenu Exit"].length, () =>
            {
                if (Loader.CurrentScene == ESCENE.MENU)
                    MenuManager.Instance.ActivateArenaMenu();
                else
                    ArenaUIManager.GetInstance().ActivateArenaMenu();
            });
            if (EventClosedAndPicked != null)
                EventClosedAndPicked();
        }
        else
        {
            // Otherwise a notification names the first allowed hero and the list stays open.
            MainNotification.Instance.ActivateHeroNotification(arena.AllowedHeroes[0]);
        }
    }

    private void Close()
    {
        if (Loader.CurrentScene == ESCENE.MENU )
        {
            Animation animation = GetComponent<Animation>();
            animation.Play("ArenaListMenu Exit");
            SystemManager.Instance.TimeExecution(animation["ArenaListMenu Exit"].length, () =>
            {
                MenuManager.Instance.ActivateMapMenu();
            });
            if (EventClosedNoAction != null)
                EventClosedNoAction();
        }
        else
        {
            // Outside the menu scene the map opens immediately, with no exit animation and no
            // event raised.
            GameUIManager.Instance.OpenMap();
        }
        
    }
}
