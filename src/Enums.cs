/*
 * Declares the fixed option sets that the game's scripts switch on, each a plain enum with an int
 * underneath. Members without an explicit value are numbered from 0 in declaration order, so a
 * member's position is its value. Unity serializes enum fields by that integer, so inserting,
 * removing or reordering a member shifts every later value and changes what saved scenes, prefabs
 * or stored ints read back as. Several sets share names with each other, but their numbers agree
 * only where the order matches.
 */
using UnityEngine;

public enum EHERO_ANIMATION
{
    SELECTED,
    IDLE,
    ATTACK,
    SHAKE_IT,
    VICTORY,
    HERO_CAUGHT,
    POWER,
    UNLOCKED,
    GAME_OVER,
    MISSION_FAILED,
    IDLE_MENU,
    HAPPY
}

/// <summary>
/// Eight heroes are numbered 0 to 7; skin sets below exist only for HAKA, HOGAR, AGNES, ANIKI_BOBO
/// and CATRINA.
/// </summary>
public enum EHERO_TYPE
{
    AGNES,
    ANIKI_BOBO,
    HOGAR,
    HAKA,
    ZOE,
    SEBASTIAN,
    TUCCA,
    CATRINA
}

/// <summary>
/// Shares names such as IDLE, POWER and VICTORY with EHERO_ANIMATION but not numbers: IDLE is 0
/// here and 1 there, so a cast by int between the two lands on the wrong member.
/// </summary>
public enum EHERO_STATE
{
    IDLE,
    SHOOT,
    CAUGHT,
    POWER,
    GAME_OVER,
    VICTORY,
    STORYBOARD,
    MENU,
    WAIT_DIE
}

public enum EENEMY_ANIMATIONS
{
    WALK,
    ANNOUNCE_SPLASH_SCREEN,
    SMASH,
    GROW,
    SLIDE,
    ATTACK,
    PREPARE_JUMP_SKY,
    JUMP_WALK,
    JUMP_SKY,
    APPEAR,
    DISAPPEAR,
    PLAY_DEAD,
    REVIVE,
    IDLE,
    BOUNCE,
    BOUNCE_ATTACK,
    WORM_HEAD_JUMP,
    JUMP_INTO_HOLE,
    EAT_ANIMAL
}

/// <summary>
/// WALK is 2 here but 0 in EANIMAL_BEHAVIOR, so same-named behaviours of enemies and animals do not
/// share values.
/// </summary>
public enum EENEMY_BEHAVIOR
{
    GROW,
    SLIDE_GROW,
    WALK,
    WALK_PATH,
    STOP,
    UPDATE_SPEED,
    LOOP_WAYPOINTS,
    JUMP_WALK,
    JUMP_ATTACK_HERO,
    MINI_SIDE_JUMP_DROP_ENEMY,
    JUMP_SKY,
    TARGET_HERO,
    INVISIBILITY,
    SPAWN_ATTACK_ENEMIES,
    SPAWN_JUMP_ENEMIES,
    SPLASH_SCREEN,
    LEAVE_PATH,
    PLAY_DEAD,
    INVISIBILITY_PATH,
    BOUNCE,
    BOUNCE_PATH,
    JUMP_INTO_HOLE,
    JUMP_FROM_HOLE,
    BOUNCE_ATTACK_HERO,
    WORM_HEAD_JUMP,
    EAT_ANIMAL,
    NONE
}

public enum EENEMY_BEHAVIOR_TRIGGERS
{
    START,
    STOP
}

public enum EANIMAL_BEHAVIOR
{
    WALK,
    WALK_PATH,
    STOP,
    UPDATE_SPEED,
    LOOP_WAYPOINTS,
    LEAVE_PATH
}

public enum EANIMAL_BEHAVIOR_TRIGGERS
{
    START,
    STOP
}


public enum EENEMY_SPAWN_TYPE
{
    GROW,
    MOVE_GROW,
    JUMP,
    ATTACK
}

public enum EENEMY_STATE
{
    START,
    IDLE,
    MOVE,
    SMASHED,
    ATTACK
}

public enum EENEMY_TYPE
{
    PURPLE,
    BLUE,
    GREEN,
    RED,
    BLARGH,
    BLERGH,
    BLIRGH,
    BOUNCINI,
    GOLDEN_BOUNCINI,
    WORMINI
}

public enum EBOX_STATE
{
    LOCKED,
    LOADING,
    READY,
    SENT
}

public enum ECURRENCY_TYPE
{
    CRYSTALS,
    COINS
}

public enum EEASE_TYPE
{
    EASE_IN_QUAD,
    EASE_OUT_QUAD,
    EASE_INOUT_QUAD,
    EASE_IN_CUBIC,
    EASE_OUT_CUBIC,
    EASE_INOUT_CUBIC,
    EASE_IN_QUART,
    EASE_OUT_QUART,
    EASE_INOUT_QUART,
    EASE_IN_QUINT,
    EASE_OUT_QUINT,
    EASE_INOUT_QUINT,
    EASE_IN_SINE,
    EASE_OUT_SINE,
    EASE_INOUT_SINE,
    EASE_IN_EXPO,
    EASE_OUT_EXPO,
    EASE_INOUT_EXPO,
    EASE_IN_CIRC,
    EASE_OUT_CIRC,
    EASE_INOUT_CIRC,
    EASE_IN_BOUNCE,
    EASE_OUT_BOUNCE,
    EASE_INOUT_BOUNCE,
    EASE_IN_BACK,
    EASE_OUT_BACK,
    EASE_INOUT_BACK,
    EASE_IN_ELASTIC,
    EASE_OUT_ELASTIC,
    EASE_INOUT_ELASTIC,
    PUNCH,
    LINEAR,
    SPRING
}

public enum EREWARD_TYPE
{
    CRYSTAL,
    COIN,
    HERO,
    SKIN,
    DICE,
    MYSTIC
}

public enum EGAME_MODE
{
    ARENA,
    LEVEL,
    TUTORIAL
}

public enum EARENA_PHASE
{
    PHASE_1,
    PHASE_2,
    PHASE_3
}

public enum EMISSION_TYPE
{
    KILL,
    SURVIVE_TIME,
    SCORE,
    BOSS
}

public enum EARENA_WAVE_TYPE
{
    EASY,
    MEDIUM,
    HARD,
    RANDOM,
    GOLDEN_BOUNCINI
}

public enum EANIMAL_COLOR
{
    PURPLE,
    BLUE,
    GREEN,
    RED,
    YELLOW
}

/// <summary>
/// Values 0 to 4 match EANIMAL_COLOR member for member; ALL takes 5, one past YELLOW.
/// </summary>
public enum EANIMAL_MISSION_COLOR
{
    PURPLE,
    BLUE,
    GREEN,
    RED,
    YELLOW,
    ALL
}

/// <summary>
/// PURPLE to BOUNCINI match EENEMY_TYPE as 0 to 7; ALL takes 8, which is GOLDEN_BOUNCINI in
/// EENEMY_TYPE, and WORMINI has no counterpart here.
/// </summary>
public enum EENEMY_MISSION_TYPE
{
    PURPLE,
    BLUE,
    GREEN,
    RED,
    BLARGH,
    BLERGH,
    BLIRGH,
    BOUNCINI,
    ALL
}

/// <summary>
/// START to PAUSE equal ELEVEL_STATE as 0 to 3; HERO_CAUGHT is 4 here but 5 there, after SUCCESS.
/// </summary>
public enum EARENA_STATE
{
    START,
    COUNTDOWN,
    PLAYING,
    PAUSE,
    HERO_CAUGHT,
    GAME_OVER,
    NONE,
    INITIALIZING,
    RESULTS
}

public enum EARENA_TIMER_EVENT
{
    ONE_SECOND_REDUCTION,
    TIME_EXTENSION,
    TIME_OUT
}

public enum EGOLDEN_BOUNCINI_BONUS_TYPE
{
    LAST_5_SECONDS,
    STREAK_5_COMBOS
}

public enum EHERO_UNLOCK_TYPE
{
	COINS, 
	STARS,
	CONNECT_FACEBOOK
}

public enum ELEVEL_STATE
{
    START,
    COUNTDOWN,
    PLAYING,
    PAUSE,
    SUCCESS,
    HERO_CAUGHT,
    MISSION_FAIL,
    GAME_OVER,
    PREPLAY,
    INITIALIZING,
    RESULTS
}


public enum EJUMP_DIRECTIONS
{
    LEFT,
    RIGHT
}

public enum EFONT_TYPE
{
    FONT_BOLD,
    FONT_BOLD_SHADOW,
    FONT_KAPS,
    FONT_KAPS_SHADOW,
    FONT_STORE,
    FONT_STORE_SHADOW,
    /// <summary>
    /// COUNT is 6, the number of fonts above it, and stays equal to that number only while new
    /// fonts go before it.
    /// </summary>
    COUNT
}

public enum EALPHABET
{
    LATIN,
    CHINESE,
    JAPANESE,
    KOREAN,
    RUSSIAN,
    GREEK,
    ARABIC
}


/// <summary>
/// Names match EENEMY_TYPE but values do not: BLARGH is 0 here and 4 there, WORMINI 3 here and 9
/// there.
/// </summary>
public enum EBOSS_TYPE
{
    BLARGH,
    BLERGH,
    BLIRGH,
    WORMINI
}

public enum EENEMY_FAMILY_TYPE
{
	WALKER,
    BOUNCER,
    BOSS
}


/// <summary>
/// Each skin set starts with BASE at 0, so an unset skin field reads as BASE.
/// </summary>
public enum EHAKA_SKIN_TYPE
{
    BASE,
    BRAVEHEART,
    HULK,
    KRATOS
}

public enum EHOGAR_SKIN_TYPE
{
    BASE,
    HULK,
    NORDIC,
    READHEAD_GNOME,
	SANTA
}

public enum EAGNES_SKIN_TYPE
{
    BASE,
    RED,
    GREEN,
    BLUE,
    PURPLE,
	YELLOW,
	SANTA
}

public enum EANIKI_BOBO_SKIN_TYPE
{
    BASE,
    LUIGI_MARIO,
    GOKU_VEGETA,
    RYO_KEN,
    ELF_ELF
}

public enum ECATRINA_SKIN_TYPE
{
    BASE,
    BLUE,
    CORPSE_BRIDE,
    FAJITA
}

/// <summary>
/// Values are explicit and start at 1, so reordering leaves them unchanged, and
/// default(ENOTIFICATIONS_ID), which is 0, names no member.
/// </summary>
public enum ENOTIFICATIONS_ID
{
    DEFAULT = 1,
    ENERGY = 2,
    DAILYREWARD = 3
}

public enum EINVISIBILITY_WALK_SUB_STATE
{
    APPEARING,
    DISAPPEARING
}

/// <summary>
/// Same names and values as EINVISIBILITY_WALK_SUB_STATE: APPEARING is 0 and DISAPPEARING is 1.
/// </summary>
public enum EINVISIBILITY_WAYPOINT_SUB_STATE
{
    APPEARING,
    DISAPPEARING
}

public enum EANIMAL_ANIMATIONS
{
    WALK,
    SMASH
}

public enum EANIMAL_STATE
{
    START,
    IDLE,
    MOVE,
    SMASHED
}

public enum EANIMAL_TYPE
{
    GREEN_FIELD_BG_BIRD,
    GREEN_FIELD_BG_RABBIT,
    DESERT_BG_BEETLE,
    DESERT_BG_SNAKE,
    FOREST_BG_MOUSE,
    FOREST_BG_OWL,
    CASTLE_BG_PIG,
    CASTLE_BG_CHICKEN,
    HALLOWEEN_BG_BAT,
    HALLOWEEN_BG_GHOST,
    CHRISTMAS_BG_BEAR,
    CHRISTMAS_BG_DEER
}

public enum EDIRECTION
{
    /// <summary>
    /// NONE sits at 0, so a direction field that was never set reads as NONE rather than as a real
    /// direction.
    /// </summary>
    NONE,
    RIGHT,
    LEFT,
    UP,
    DOWN
}

public enum EFLASH_STATE
{
    ON,
    OFF
}

public enum ECARD_TYPE
{
    MYSTIC,
    ANIMAL
}

/// <summary>
/// Declares three logic-free enums whose members number from zero in declaration order, so
/// reordering changes their integer values.
/// </summary>
public enum EHERO_POWER
{
	DOUBLE_STRENGTH,
	TRIPLE_STRENGTH,
	QUADRUPLE_STRENGTH,
	MULTIPLIER_KEEPER,
	PURPLE_BLOBS_PROTECTION,
	DOUBLE_SCORE,
	DOUBLE_COINS,
	DOUBLE_CRYSTALS,
	RED_BLOBS_PROTECTION
}
public enum EPATTERN_ARENA_WAVE_DIFFICULTY
{
	EASY,
	MEDIUM,
	HARD
}
public enum EPRODUCT_TYPE
{
	CONSUMABLE,
	NON_CONSUMABLE,
	SUBSCRIPTION
}
