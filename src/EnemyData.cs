using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fixed tables per enemy type. Walkers evolve PURPLE > BLUE > GREEN > RED and have 1 to 4 lives,
/// as Hero and the walker classes (OriginalLife 1, 2, 3, 4) use them; a hit walker becomes the
/// type at index RemainingLives - 1 of its devolution list, and a boss breaks into purples.
/// </summary>
public static class EnemyData
{
    // Walkers run down the screen unless a path says otherwise (ELEAVE_PATH.DOWN_DIRECTION).
    public static readonly Vector3 BASE_RUN_DIRECTION = new Vector3(0f, -1f, 0f);

    public static readonly Dictionary<EENEMY_TYPE, EENEMY_FAMILY_TYPE> FAMILY_TYPE = new Dictionary<EENEMY_TYPE, EENEMY_FAMILY_TYPE>()
    {
        { EENEMY_TYPE.PURPLE, EENEMY_FAMILY_TYPE.WALKER },
        { EENEMY_TYPE.BLUE, EENEMY_FAMILY_TYPE.WALKER },
        { EENEMY_TYPE.GREEN, EENEMY_FAMILY_TYPE.WALKER },
        { EENEMY_TYPE.RED, EENEMY_FAMILY_TYPE.WALKER },
        { EENEMY_TYPE.BLARGH, EENEMY_FAMILY_TYPE.BOSS },
        { EENEMY_TYPE.BLERGH, EENEMY_FAMILY_TYPE.BOSS },
        { EENEMY_TYPE.BLIRGH, EENEMY_FAMILY_TYPE.BOSS },
        { EENEMY_TYPE.BOUNCINI, EENEMY_FAMILY_TYPE.BOUNCER },
        { EENEMY_TYPE.GOLDEN_BOUNCINI, EENEMY_FAMILY_TYPE.BOUNCER },
        { EENEMY_TYPE.WORMINI, EENEMY_FAMILY_TYPE.BOSS }
    };

    // Bosses: not given by the code (levels set a boss's life from their mission); 10 in arenas.
    public static readonly Dictionary<EENEMY_TYPE, int> LIFE = new Dictionary<EENEMY_TYPE, int>()
    {
        { EENEMY_TYPE.PURPLE, 1 },
        { EENEMY_TYPE.BLUE, 2 },
        { EENEMY_TYPE.GREEN, 3 },
        { EENEMY_TYPE.RED, 4 },
        { EENEMY_TYPE.BLARGH, 10 },
        { EENEMY_TYPE.BLERGH, 10 },
        { EENEMY_TYPE.BLIRGH, 10 },
        { EENEMY_TYPE.BOUNCINI, 1 },
        { EENEMY_TYPE.GOLDEN_BOUNCINI, 1 },
        { EENEMY_TYPE.WORMINI, 10 }
    };

    // Only walkers evolve (the others' CanEvolve is false); RED is the last step and does not.
    public static readonly Dictionary<EENEMY_TYPE, EENEMY_TYPE> EVOLUTION_ENEMY_TYPE = new Dictionary<EENEMY_TYPE, EENEMY_TYPE>()
    {
        { EENEMY_TYPE.PURPLE, EENEMY_TYPE.BLUE },
        { EENEMY_TYPE.BLUE, EENEMY_TYPE.GREEN },
        { EENEMY_TYPE.GREEN, EENEMY_TYPE.RED }
    };

    public static readonly Dictionary<EENEMY_TYPE, List<EENEMY_TYPE>> DEVOLUTION_ENEMY_TYPES = new Dictionary<EENEMY_TYPE, List<EENEMY_TYPE>>()
    {
        { EENEMY_TYPE.PURPLE, new List<EENEMY_TYPE>() },
        { EENEMY_TYPE.BLUE, new List<EENEMY_TYPE>() { EENEMY_TYPE.PURPLE } },
        { EENEMY_TYPE.GREEN, new List<EENEMY_TYPE>() { EENEMY_TYPE.PURPLE, EENEMY_TYPE.BLUE } },
        { EENEMY_TYPE.RED, new List<EENEMY_TYPE>() { EENEMY_TYPE.PURPLE, EENEMY_TYPE.BLUE, EENEMY_TYPE.GREEN } },
        { EENEMY_TYPE.BLARGH, new List<EENEMY_TYPE>() { EENEMY_TYPE.PURPLE } },
        { EENEMY_TYPE.BLERGH, new List<EENEMY_TYPE>() { EENEMY_TYPE.PURPLE } },
        { EENEMY_TYPE.BLIRGH, new List<EENEMY_TYPE>() { EENEMY_TYPE.PURPLE } },
        { EENEMY_TYPE.BOUNCINI, new List<EENEMY_TYPE>() },
        { EENEMY_TYPE.GOLDEN_BOUNCINI, new List<EENEMY_TYPE>() },
        { EENEMY_TYPE.WORMINI, new List<EENEMY_TYPE>() { EENEMY_TYPE.PURPLE } }
    };

    // Not given by the code: a flashing enemy turns white (its normal tint is mid grey).
    public static readonly Dictionary<EENEMY_TYPE, Color> FLASH_COLOR = new Dictionary<EENEMY_TYPE, Color>()
    {
        { EENEMY_TYPE.PURPLE, Color.white },
        { EENEMY_TYPE.BLUE, Color.white },
        { EENEMY_TYPE.GREEN, Color.white },
        { EENEMY_TYPE.RED, Color.white },
        { EENEMY_TYPE.BLARGH, Color.white },
        { EENEMY_TYPE.BLERGH, Color.white },
        { EENEMY_TYPE.BLIRGH, Color.white },
        { EENEMY_TYPE.BOUNCINI, Color.white },
        { EENEMY_TYPE.GOLDEN_BOUNCINI, Color.white },
        { EENEMY_TYPE.WORMINI, Color.white }
    };
}
