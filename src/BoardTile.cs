/*
 * One tile of the board: it links to the next tile, shows a chest or crystal sprite for its prize
 * tier, and grants coins or crystals when the piece lands on it. An opened flag, switched by
 * AddPrize and RemovePrize, decides whether the prize can still be granted and which chest sprite
 * shows.
 */
using System;
using UnityEngine;

public class BoardTile : MonoBehaviour
{
    private const int _MIN_TIER = 1;
    private const int _MAX_TIER = 3;

    private const string _RANDOM = "Board_Chest1";

    public BoardTile nextTile;

    public ETILE_TYPE tileType;

    public EPRIZE_TYPE prizeType;
    public uint prizeTier;

    private readonly int[] _COIN_PRIZES = { 10, 20, 100 };
    private readonly int[] _CRYSTALS_PRIZES = { 1, 2, 3 };

    private readonly string[] _CLOSED_CHESTS = { "Board_Chest1", "Board_Chest2", "Board_Chest3" };
    private readonly string[] _OPENED_CHESTS = { "Board_Chest1o", "Board_Chest2o", "Board_Chest3o" };
    private readonly string[] _CRYSTALS = { "Board_Chest1", "Board_Chest2", "Board_Chest3" };

    private bool _opened;

    private tk2dSprite _prizeSprite;

    private void Awake()
    {
        // Clamps the tier to 1 to 3 so prizeTier - 1 always indexes the three-entry prize and
        // sprite arrays.
        prizeTier = Math.Max(Math.Min(_MAX_TIER, prizeTier), _MIN_TIER);
    }

    private void OnEnable()
    {
        if (_prizeSprite == null)
        {
            // Gets the sprite on this object, or adds one if none is found or the lookup throws.
            try
            {
                _prizeSprite = GetComponent<tk2dSprite>();
                if (_prizeSprite == null)
                {
                    _prizeSprite = gameObject.AddComponent<tk2dSprite>();
                }
            }
            catch (MissingComponentException)
            {
                _prizeSprite = gameObject.AddComponent<tk2dSprite>();
            }
        }

        AssignSprite();
    }

    private void OnDrawGizmos()
    {
        if (nextTile != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, nextTile.transform.position);
        }
    }

    private void AssignSprite()
    {
        // Only DEFAULT tiles show a prize sprite; crystal prizes use the same sprite whether
        // opened or not, and other prize types keep whatever sprite is set.
        if (tileType == ETILE_TYPE.DEFAULT)
        {
            string spriteID = string.Empty;

            switch (prizeType)
            {
                case EPRIZE_TYPE.COIN:
                    spriteID = !_opened ? _CLOSED_CHESTS[prizeTier - 1] : _OPENED_CHESTS[prizeTier - 1];
                    break;
                case EPRIZE_TYPE.CRYSTAL:
                    spriteID = _CRYSTALS[prizeTier - 1];
                    break;
                default:
                    return;
            }

            _prizeSprite.SetSprite(spriteID);
        }
    }

    public void Activate()
    {
        // An opened tile grants nothing, so landing on it again in the same lap gives no reward; a
        // tier 2 coin tile gives 20 coins once.
        if (_opened)
        {
            return;
        }

        if (tileType == ETILE_TYPE.DEFAULT)
        {
            switch (prizeType)
            {
                case EPRIZE_TYPE.COIN:
                    PlayerData.Coins += _COIN_PRIZES[prizeTier - 1];
                    break;
                case EPRIZE_TYPE.CRYSTAL:
                    PlayerData.Crystals += _CRYSTALS_PRIZES[prizeTier - 1];
                    break;
                default:
                    break;
            }
        }

        RemovePrize();
    }

    public int GetPrizeQuantity()
    {
        // Reports the amount by tier alone, without checking tile type or opened state.
        switch (prizeType)
        {
            case EPRIZE_TYPE.COIN:
                return _COIN_PRIZES[prizeTier - 1];
            case EPRIZE_TYPE.CRYSTAL:
                return _CRYSTALS_PRIZES[prizeTier - 1];
            default:
                return 0;
        }
    }

    public void AddPrize()
    {
        _opened = false;

        // Before OnEnable has fetched the sprite only the flag changes; OnEnable's AssignSprite
        // then shows the matching sprite.
        if (_prizeSprite != null)
        {
            AssignSprite();
        }
    }

    public void RemovePrize()
    {
        _opened = true;

        if (_prizeSprite != null)
        {
            AssignSprite();
        }
    }
}
