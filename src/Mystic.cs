/*
 * Base type for mystics. Each mystic carries an id, type, evolution, level, ability and energy,
 * and is written by ToString as six pipe-separated fields that the string constructor and
 * GetMystic read back. Evolve raises EnergySlots from EvolutionEnergySlot, and LevelUp clamps to
 * the EvolutionLevelCap of the current evolution. Both of them save the mystic through PlayerData.
 * Subclasses override Use to act on an enemy, and the base Use only logs an error and returns
 * false.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mystic
{
    public static int MYSTICS_DURATION = 60;
    public static int MYSTICS_FADE_OUT_TIME = 5;

    /// <summary>
    /// GOD_MODE has no entry in this table or in MYSTIC_DESCRIPTIONS.
    /// </summary>
    public static readonly Dictionary<EMYSTIC_TYPE, List<int>> MYSTIC_NAMES = new Dictionary<EMYSTIC_TYPE, List<int>>() {
            { EMYSTIC_TYPE.STRENGTH, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.DEFENSE, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.PROTECTION, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.SLOWNESS, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.SMASH, new List<int>(){150, 150, 150}}
        };

    public static readonly Dictionary<EMYSTIC_TYPE, List<int>> MYSTIC_DESCRIPTIONS = new Dictionary<EMYSTIC_TYPE, List<int>>() {
            { EMYSTIC_TYPE.STRENGTH, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.DEFENSE, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.PROTECTION, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.SLOWNESS, new List<int>(){150, 150, 150}},
            { EMYSTIC_TYPE.SMASH, new List<int>(){150, 150, 150}}
        };

    /// <summary>
    /// Evolve reads the slot count from this table, whereas Init computes it as (int)evolution + 1.
    /// </summary>
    public static readonly Dictionary<EMYSTIC_EVOLUTION, int> EvolutionEnergySlot = new Dictionary<EMYSTIC_EVOLUTION, int>() {
        {EMYSTIC_EVOLUTION.FIRST, 2},
        {EMYSTIC_EVOLUTION.SECOND, 3},
        {EMYSTIC_EVOLUTION.THIRD, 4}
    };

    /// <summary>
    /// Gives the highest level allowed at each evolution. The random constructor and LevelUp both
    /// read it.
    /// </summary>
    public static readonly Dictionary<EMYSTIC_EVOLUTION, int> EvolutionLevelCap = new Dictionary<EMYSTIC_EVOLUTION, int>() {
        {EMYSTIC_EVOLUTION.FIRST, 20},
        {EMYSTIC_EVOLUTION.SECOND, 50},
        {EMYSTIC_EVOLUTION.THIRD, 80}
    };


    public static readonly Dictionary<EMYSTIC_ABILITY_TYPE, string> STAT_SPRITES = new Dictionary<EMYSTIC_ABILITY_TYPE, string>() {
        { EMYSTIC_ABILITY_TYPE.EXTRA_COINS, "secondability_coins"},
        { EMYSTIC_ABILITY_TYPE.EXTRA_ENERGY, "secondability_energy"},
        { EMYSTIC_ABILITY_TYPE.EXTRA_SCORE, "secondability_score"},
        { EMYSTIC_ABILITY_TYPE.EXTRA_TIME, "secondability_time"}
    };

    public static readonly Dictionary<EMYSTIC_ABILITY_TYPE, int> STAT_DESCRIPTION = new Dictionary<EMYSTIC_ABILITY_TYPE, int>() {
            { EMYSTIC_ABILITY_TYPE.EXTRA_COINS, 150},
            { EMYSTIC_ABILITY_TYPE.EXTRA_ENERGY, 150},
            { EMYSTIC_ABILITY_TYPE.EXTRA_SCORE, 150},
            { EMYSTIC_ABILITY_TYPE.EXTRA_TIME, 150}
        };

    public static readonly Dictionary<EMYSTIC_ABILITY_TYPE, int> STAT_ABILITY = new Dictionary<EMYSTIC_ABILITY_TYPE, int>() {
            { EMYSTIC_ABILITY_TYPE.EXTRA_COINS, 150},
            { EMYSTIC_ABILITY_TYPE.EXTRA_ENERGY, 150},
            { EMYSTIC_ABILITY_TYPE.EXTRA_SCORE, 150},
            { EMYSTIC_ABILITY_TYPE.EXTRA_TIME, 150}
        };


    public string ID { get; protected set; }
    public EMYSTIC_TYPE MysticType { get; protected set; }
    public int MysticLevel { get; protected set; }
    public EMYSTIC_EVOLUTION CurrentEvolution { get; protected set; }
    public EMYSTIC_ABILITY_TYPE AbilityType { get; protected set; }
    public float AbilityFactor { get; protected set; }
    public int EnergySlots { get; protected set; }
    public int CurrentEnergy { get; protected set; }
    public EMYSTIC_POSITION MysticPosition { get; set; }



    public Mystic(EMYSTIC_TYPE type)
    {
        // The integer Random.Range excludes its upper bound, so the evolution is drawn from 1 up
        // to the number of evolution names. The level is drawn from 1 to one below the cap, for
        // example 1 to 19 at FIRST. The ability is drawn from 0 up to the number of ability names
        // minus 1, and the factor is a float between 0.1 and 5.0.
        EMYSTIC_EVOLUTION evolveType = (EMYSTIC_EVOLUTION)UnityEngine.Random.Range(1, System.Enum.GetNames(typeof(EMYSTIC_EVOLUTION)).Length + 1);
        Init(System.Guid.NewGuid().ToString(), type, evolveType, UnityEngine.Random.Range(1, EvolutionLevelCap[evolveType]), (EMYSTIC_ABILITY_TYPE)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(EMYSTIC_ABILITY_TYPE)).Length), UnityEngine.Random.Range(0.1f, 5.0f));
    }

    public Mystic(string id, EMYSTIC_TYPE type, EMYSTIC_EVOLUTION evolution, int level, EMYSTIC_ABILITY_TYPE ability, float abilityLevel)
    {
        Init(id, type, evolution, level, ability, abilityLevel);
    }

    public Mystic(string data)
    {
        // Empty or null data skips Init, so every property keeps its default: a null ID and zero
        // values.
        if (string.IsNullOrEmpty(data)) return;

        // Expects the field order written by ToString: id, type, evolution, level, ability,
        // factor. A string with fewer than six fields throws.
        string[] split = data.Split('|');
        Init(split[0], (EMYSTIC_TYPE)(int.Parse(split[1])), (EMYSTIC_EVOLUTION)(int.Parse(split[2])), int.Parse(split[3]), (EMYSTIC_ABILITY_TYPE)(int.Parse(split[4])), float.Parse(split[5]));
    }

    private void Init(string id, EMYSTIC_TYPE type, EMYSTIC_EVOLUTION evolution, int level, EMYSTIC_ABILITY_TYPE ability, float abilityLevel)
    {
        ID = id;
        MysticType = type;
        MysticLevel = level;
        AbilityType = ability;
        AbilityFactor = abilityLevel;
        CurrentEvolution = evolution;

        EnergySlots = (int)CurrentEvolution + 1;
        // Energy always starts at 3, whatever the slot count is.
        CurrentEnergy = 3;
    }

    public static Mystic GetMystic(string data)
    {
        // Empty data gives a Defense with no fields set. Types without a case, including GOD_MODE,
        // also fall back to a Defense built from the data.
        if (string.IsNullOrEmpty(data)) return new Defense(data);

        string[] split = data.Split('|');
        switch ((EMYSTIC_TYPE)(int.Parse(split[1])))
        {
            case EMYSTIC_TYPE.DEFENSE:
                return new Defense(data);
            case EMYSTIC_TYPE.GOD_MODE:
                break;
            case EMYSTIC_TYPE.PROTECTION:
                return new Protection(data);
            case EMYSTIC_TYPE.SLOWNESS:
                return new Slowness(data);
            case EMYSTIC_TYPE.SMASH:
                return new Smash(data);
            case EMYSTIC_TYPE.STRENGTH:
                return new Strength(data);
        }
        return new Defense(data);
    }

    public virtual bool Use(Enemy enemy)
    {
        Debug.LogError("-------------------------------------------------------------------------------- USE base: " + MysticType);
        return false;
    }

    public bool UseEnergy()
    {
        // Returns false instead of letting energy go below zero.
        if (CurrentEnergy == 0)
        {
            return false;
        }

        CurrentEnergy--;

        return true;
    }

    public bool Evolve()
    {
        // THIRD is the last evolution, so Evolve fails there and nothing is saved.
        if (CurrentEvolution == EMYSTIC_EVOLUTION.THIRD)
        {
            return false;
        }

        switch (CurrentEvolution)
        {
            case EMYSTIC_EVOLUTION.FIRST:CurrentEvolution = EMYSTIC_EVOLUTION.SECOND;break;
            case EMYSTIC_EVOLUTION.SECOND:CurrentEvolution = EMYSTIC_EVOLUTION.THIRD;break;
        }

        // Only the slot count changes here. CurrentEnergy is left as it was.
        EnergySlots = EvolutionEnergySlot[CurrentEvolution];

        PlayerData.SaveMystic(this);

        return true;
    }

    public bool LevelUp(int newLevel)
    {
        // This fails only when the level is exactly at the cap; any other value is accepted and
        // clamped, including one below the current level. Example at FIRST (cap 20): LevelUp(25)
        // stores 20, and a following LevelUp(30) returns false.
        if (MysticLevel == EvolutionLevelCap[CurrentEvolution])
        {
            return false;
        }

        MysticLevel = (newLevel > EvolutionLevelCap[CurrentEvolution]) ? EvolutionLevelCap[CurrentEvolution] : newLevel;

        PlayerData.SaveMystic(this);

        return true;
    }

    public override string ToString()
    {
        // Enums are written as integers so the string constructor can int.Parse them back.
        return string.Format("{0}|{1}|{2}|{3}|{4}|{5}", ID, (int)MysticType, (int)CurrentEvolution, MysticLevel, (int)AbilityType, AbilityFactor);
    }

    public virtual void SetData()
    {
    
    }

    public virtual void Deactivate()
    {

    }
}
