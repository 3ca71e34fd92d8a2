/*
 * Controls the player's face marker on the level map. It sets the face sprite from the current
 * hero. After loading finishes it animates the face to the highest unlocked level, with the map's
 * kinetic object following along the x axis. MoveFace decides whether a move happens, and bosses
 * are positioned at Start and moved alongside the face. The running coroutine is stored in
 * _moveCoroutine; that field backs Moving and lets CloseMapMenu stop the animation and snap the
 * face to its target.
 */
using UnityEngine;
using System.Collections;

public class PlayerFaceMap : UserFace
{
    #region CONST	
    public const float PLAYER_FACE_SCALE_TIME = 0.5f;
    public const float PLAYER_FACE_MOVE_DELAY = 0.5f;
    #endregion
    #region PUBLIC_MEMBERS

    /// <summary>
    /// Set when MoveFace ran while this object was inactive, so the move was skipped.
    /// </summary>
    public bool MoveFlag { get; private set; }
    public bool Moving
    {
        get { return _moveCoroutine != null; }
    }
    #endregion

    #region PRIVATE_MEMBERS
    IEnumerator _moveCoroutine;
    MapMenu _mapMenu;
    #endregion

    #region UNITY_CALLS
    void Awake()
    {
        MoveFlag = false;
        _mapMenu = MenuManager.Instance.mapMenu;
    }

    void Start()
    {
        this.GetComponent<tk2dSprite>().SetSprite(HeroData.HERO_MAP_SPRITES[PlayerData.CurrentHero]);
        // If a move is already running, the bosses are not repositioned here.
        if (_moveCoroutine != null)
        {
            return;
        }
        for (int i = 0; i < _mapMenu.bosses.Count; ++i)
        {
            _mapMenu.bosses[i].SetPosition();
        }
    }

    /// <summary>
    /// The new modifier hides UserFace's OnEnable, so base.OnEnable is called explicitly to keep
    /// its setup.
    /// </summary>
    new void OnEnable()
    {
        base.OnEnable();
        Loader.EventLoadingComplete += MoveFace;
        PlayerData.EventHeroChanged += HeroChanged;
    }

    new void OnDisable()
    {
        base.OnDisable();
        Loader.EventLoadingComplete -= MoveFace;
        PlayerData.EventHeroChanged -= HeroChanged;
    }
    #endregion
 
    #region MENU
    public void MoveFace()
    {
        // No move happens while loading. On a first map visit, a move only happens once the intro
        // animation is running.
        if ((PlayerData.FirstMapVisit && !_mapMenu.OnIntroAnimation) || Loader.Instance.IsLoading)
        {
            return;
        }
        MoveFlag = !gameObject.activeSelf;
        if (MoveFlag)
        {
            return;
        }

        _mapMenu.bigodes.SetCat();
        // The move needs PlayerData.MoveFace to be set and MaxLevel to be within the Levels array.
        // Clearing the flag afterwards stops a repeat call from moving the face again.
        if (_mapMenu == null || !PlayerData.MoveFace || PlayerData.MaxLevel > _mapMenu.Levels.Length)
        {
            return;
        }
        PlayerData.MoveFace = false;

        // A call made while a move is running does not restart it, but the bosses below are still
        // told to move.
        if (_moveCoroutine == null)
        {
            _moveCoroutine = MoveFaceCoroutine(PlayerData.MaxLevel);
            StartCoroutine(_moveCoroutine);
        }

        for (int i = 0; i < _mapMenu.bosses.Count; ++i)
        {
            _mapMenu.bosses[i].MoveBoss();
        }
    }

    void HeroChanged(EHERO_TYPE hero)
    {
        this.GetComponent<tk2dSprite>().SetSprite(HeroData.HERO_MAP_SPRITES[hero]);
    }

    IEnumerator MoveFaceCoroutine(int goalLevel)
    {
        float time = 0;
        float totalTime = 1.0f;
        // The move takes 1 second normally, and 3 seconds if any boss whose StartLevel is at or
        // below the goal reports IsHideLevel for that goal.
        for (int i = 0; i < _mapMenu.bosses.Count; ++i)
        {
            if (goalLevel >= _mapMenu.bosses[i].StartLevel)
            {
                if (_mapMenu.bosses[i].IsHideLevel(goalLevel))
                {
                    totalTime = 3.0f;
                }
            }
        }
        Transform cacheFace = this.transform;
        Vector3 startPos = cacheFace.position;
        // Levels is indexed from 0 while level numbers start at 1. The face is placed 0.7 units
        // above the level's node.
        Vector3 goalPos = _mapMenu.Levels[goalLevel - 1].transform.position + new Vector3(0.0f, 0.7f, 0.0f);
        Vector3 diffPos = goalPos - startPos;
        Vector3 startKinect = _mapMenu.kineticObject.position;
        Vector3 diff = diffPos;
        // diff keeps the full offset, but diffPos drops z so the face and kinetic object keep
        // their depth.
        diffPos.z = 0;

        while (time < totalTime)
        {
            yield return null;

            time += Time.deltaTime;
            diff = diffPos * SystemManager.EaseOutQuad(0.0f, 1.0f, time / totalTime);

            cacheFace.position = startPos + diff;
            // Vector3.Scale with Vector3.right keeps only the x part, so the kinetic object only
            // follows horizontally.
            _mapMenu.kineticObject.position = startKinect + Vector3.Scale(diff, Vector3.right);
        }

        // The last frame can leave time/totalTime above or below 1, so the positions are snapped
        // to the exact end offset.
        diff = diffPos; diff.z = 0;
        cacheFace.position = startPos + diff;
        _mapMenu.kineticObject.position = startKinect + Vector3.Scale(diff, Vector3.right);

        PlayerData.CurrentLevel = PlayerData.MaxLevel;
        // Clearing the field is what makes Moving false again and lets the next MoveFace start a
        // new move.
        _moveCoroutine = null;
    }
    public void CloseMapMenu()
    {
        // This only acts while a move is running, skipping the rest of the animation.
        if (_moveCoroutine != null
            && _mapMenu.Levels != null
            && _mapMenu.Levels[PlayerData.MaxLevel - 1] != null)
        {
            StopCoroutine(_moveCoroutine);
            _moveCoroutine = null;
            PlayerData.CurrentLevel = PlayerData.MaxLevel;
            Vector3 auxPos = _mapMenu.Levels[PlayerData.CurrentLevel - 1].transform.position + new Vector3(0.0f, 0.7f, 0.0f);
            // The target keeps the face's current depth.
            auxPos.z = transform.position.z;
            transform.position = auxPos;
            if (_mapMenu.kineticObject == null)
            {
                return;
            }
            // The kinetic object takes only the target's x and keeps its own y and z.
            auxPos.z = _mapMenu.kineticObject.position.z;
            auxPos.y = _mapMenu.kineticObject.position.y;
            _mapMenu.kineticObject.position = auxPos;
        }
    }
    #endregion
}
