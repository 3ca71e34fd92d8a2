/*
 * Drives a looping board where the player's piece moves one tile for each hero level gained. On
 * enable it reads the current hero's level and walks the linked tiles from the start tile to the
 * matching spot in the current lap. It clears the prizes on the tiles it passes, places the piece
 * there, and adds portraits of other players' heroes of the same type. MoveNext animates each hop,
 * awards the landed tile's prize, raises the stored level per step and saves it to the server once
 * at the end. Running off the end of the tile chain refills every prize and returns the piece to
 * the start tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Board : MonoBehaviour 
{
    private const float _SPACING_X = 0.5f;
    private const float _ANIMATION_Y_OFFSET = 1f;
    private const float _ANIMATION_TIME = 0.5f;

    private const string _GEM_ICON = "Gem1";
    private const string _COIN_ICON = "Coin";

    public BoardTile startTile;

    public tk2dSprite playerPiece;
    public UserFace friendPiece;

    public tk2dTextMesh prizeInfo;

    public Collider2D disablerCollider;

    /// <summary>
    /// Tile the piece stands on; tiles form a singly linked chain through nextTile that ends in
    /// null.
    /// </summary>
    private BoardTile _currentTile;
    private BHero _hero;
    private int _boardSize;
    /// <summary>
    /// Portraits created here, mapped to their hero level; a non-empty map makes GenerateFriends
    /// return early, so OnDisable destroys and empties it.
    /// </summary>
    private Dictionary<UserFace, int> _friendPortraits = new Dictionary<UserFace, int>();
    private tk2dSprite _prizeIcon;

    public bool isMoving
    {
        get;
        private set;
    }

    private void OnEnable()
    {
        ServerManager.EventHeroesLoaded += GenerateFriends;

        _currentTile = startTile;
        // Counts every child of the start tile's parent as a tile, so the tiles are expected to be
        // siblings under one parent.
        _boardSize = startTile.transform.parent.childCount;

        isMoving = false;

        if (_prizeIcon == null)
        {
            _prizeIcon = prizeInfo.GetComponentInChildren<tk2dSprite>();
        }

        int level = PlayerData.GetHeroLevel(PlayerData.CurrentHero);
        int board = 0;

        // Rounds level down to the start of the current lap: with 10 tiles and level 23, board is
        // 20 and the loop below advances 3 tiles.
        if (level >= _boardSize)
        {
            board = _boardSize * (level / _boardSize);
        }

        if (_currentTile != null)
        {
            _currentTile.RemovePrize();

            // Runs level minus board steps, removing each passed tile's prize; running off the
            // chain resets the board and puts the piece back on the start tile.
            for (int i = board; i < level; i++)
            {
                _currentTile = _currentTile.nextTile;

                if (_currentTile != null)
                {
                    _currentTile.RemovePrize();
                }
                else
                {
                    ResetBoard();
                }
            }

            // Stops any hop still tweening so it cannot override the direct placement below.
            iTween.Stop(playerPiece.gameObject);
            playerPiece.transform.position = new Vector3(_currentTile.transform.position.x, _currentTile.transform.position.y, playerPiece.transform.position.z);
        }

        GenerateFriends();
    }

    private void OnDisable()
    {
        ServerManager.EventHeroesLoaded -= GenerateFriends;

        foreach (UserFace face in _friendPortraits.Keys)
        {
            if (face != null)
            {
                Destroy(face.gameObject);
            }
        }
        _friendPortraits.Clear();
    }

    public void MoveNext(int steps = 1)
    {
        isMoving = true;
        StartCoroutine(MoveNextAnimation(steps));
    }

    private IEnumerator MoveNextAnimation(int steps)
    {
        int heroLevel = PlayerData.GetHeroLevel(PlayerData.CurrentHero);

        for (int i = 0; i < steps; i++)
        {
            _currentTile = _currentTile.nextTile;

            // When the chain ends, ResetBoard refills prizes and moves the piece to the start
            // tile, so the hop below lands there.
            if (_currentTile == null)
            {
                ResetBoard();
            }

            // ANIMATION
            bool animating = true;
            disablerCollider.enabled = true;
            Vector3 finalPos = new Vector3(_currentTile.transform.position.x, _currentTile.transform.position.y, playerPiece.transform.position.z);
            float startTime = Time.time;
            // The first path point's x works out to finalPos.x, so the piece rises to
            // _ANIMATION_Y_OFFSET above the target tile and drops onto it.
            Vector3[] path = new Vector3[] { new Vector3(playerPiece.transform.position.x + (finalPos.x - playerPiece.transform.position.x), 
                finalPos.y + _ANIMATION_Y_OFFSET, playerPiece.transform.position.z), finalPos };

            iTween.MoveTo(playerPiece.gameObject, iTween.Hash("position", finalPos, "path", path, "time", _ANIMATION_TIME, "easetype", iTween.EaseType.easeInOutCubic));
            // Waits on elapsed time rather than a tween callback; disablerCollider stays enabled
            // for the whole hop.
            while (animating)
            {
                if (Time.time - startTime > _ANIMATION_TIME)
                {
                    animating = false;
                    disablerCollider.enabled = false;
                }

                yield return null;
            }

            // The prize is granted and the level stored locally after each hop, but the server
            // save happens once after all steps.
            _currentTile.Activate();
            PlayerData.SetHeroLevel(PlayerData.CurrentHero, ++heroLevel);
        }

        SaveHero(heroLevel);
        isMoving = false;
    }

    private void HidePrizeInfo()
    {
        prizeInfo.transform.Translate(999f, 0f, 0f);
    }

    private void ResetBoard()
    {
        _currentTile = startTile;

        while (_currentTile != null)
        {
            // AddPrize marks each tile unopened again so its prize can be won on the next lap.
            _currentTile.AddPrize();
            _currentTile = _currentTile.nextTile;
        }

        _currentTile = startTile;
        playerPiece.transform.position = new Vector3(_currentTile.transform.position.x, _currentTile.transform.position.y, playerPiece.transform.position.z);
    }

    private void SaveHero(int level)
    {
        ServerManager.Instance.SaveHero(PlayerData.CurrentHero, level);
    }

    private void GenerateFriends()
    {
        if (PlayerData.UserProfile == null || _friendPortraits.Count != 0)
        {
            return;
        }

        List<HeroServerData> heroes = new List<HeroServerData>(ServerManager.Instance.Heroes);
        // Ascending level order lets the tile pointer only move forward: index counts tiles
        // already walked, so friends at levels 2, 2 and 5 advance it 2, 0 and 3 steps.
        heroes.Sort((HeroServerData x, HeroServerData y) => x.Level.CompareTo(y.Level));

        int index = 0;
        BoardTile tile = startTile;

        for (int i = 0; i < heroes.Count; i++)
        {
            HeroServerData heroData = heroes[i];

            // Only other players' heroes of the current type whose level falls within one lap get
            // a portrait.
            if (heroData.Type == PlayerData.CurrentHero && heroData.PlayerID != PlayerData.UserProfile.ID && heroData.Level < _boardSize)
            {
                for (; index < heroData.Level; index++)
                {
                    tile = tile.nextTile;
                }

                if (tile != null)
                {
                    UserFace newFace = Instantiate(friendPiece.gameObject).GetComponent<UserFace>();
                    newFace.transform.parent = friendPiece.transform.parent;
                    newFace.ProfileID = heroData.PlayerID;
                    _friendPortraits.Add(newFace, heroData.Level);
                    // Portraits sit _SPACING_X to the right of their tile's center.
                    newFace.transform.position = new Vector3(tile.transform.position.x + _SPACING_X, tile.transform.position.y, friendPiece.transform.position.z);
                }
            }
        }
    }
}
