using System.Collections.Generic;

/// <summary>
/// Fixed tables per hero. Lists indexed by skin follow each HeroSkin subclass's _SKIN_INDEX
/// (0 is the base skin), the prefab paths are ResourceData's, and the achievement that unlocks a
/// skin follows SmashTime_AchievementsManager, whose achievements come per hero in skin order.
/// Values the code does not give (costs, base energy, skin abilities, text ids, banner and map
/// sprite names) are the plainest that let the game run; each is marked where it is declared.
/// </summary>
public static class HeroData
{
    // Not given by the code: the first hero is free, every other hero costs the same crystals.
    public static readonly Dictionary<EHERO_TYPE, int> HERO_COSTS = new Dictionary<EHERO_TYPE, int>()
    {
        { EHERO_TYPE.AGNES, 0 },
        { EHERO_TYPE.ANIKI_BOBO, 50 },
        { EHERO_TYPE.HOGAR, 50 },
        { EHERO_TYPE.HAKA, 50 },
        { EHERO_TYPE.ZOE, 50 },
        { EHERO_TYPE.SEBASTIAN, 50 },
        { EHERO_TYPE.TUCCA, 50 },
        { EHERO_TYPE.CATRINA, 50 }
    };

    // Not given by the code: every hero starts with 5 energy.
    public static readonly Dictionary<EHERO_TYPE, int> HERO_BASE_ENERGY = new Dictionary<EHERO_TYPE, int>()
    {
        { EHERO_TYPE.AGNES, 5 },
        { EHERO_TYPE.ANIKI_BOBO, 5 },
        { EHERO_TYPE.HOGAR, 5 },
        { EHERO_TYPE.HAKA, 5 },
        { EHERO_TYPE.ZOE, 5 },
        { EHERO_TYPE.SEBASTIAN, 5 },
        { EHERO_TYPE.TUCCA, 5 },
        { EHERO_TYPE.CATRINA, 5 }
    };

    // Text ids, one per skin: 60000 + 10 * hero + skin (a block no literal id of the code uses).
    public static readonly Dictionary<EHERO_TYPE, List<int>> HERO_NAMES = new Dictionary<EHERO_TYPE, List<int>>()
    {
        { EHERO_TYPE.AGNES, new List<int>() { 60000, 60001, 60002, 60003, 60004, 60005, 60006 } },
        { EHERO_TYPE.ANIKI_BOBO, new List<int>() { 60010, 60011, 60012, 60013, 60014 } },
        { EHERO_TYPE.HOGAR, new List<int>() { 60020, 60021, 60022, 60023, 60024 } },
        { EHERO_TYPE.HAKA, new List<int>() { 60030, 60031, 60032, 60033 } },
        { EHERO_TYPE.ZOE, new List<int>() { 60040, 60041, 60042, 60043 } },
        { EHERO_TYPE.SEBASTIAN, new List<int>() { 60050, 60051, 60052, 60053 } },
        { EHERO_TYPE.TUCCA, new List<int>() { 60060, 60061, 60062, 60063 } },
        { EHERO_TYPE.CATRINA, new List<int>() { 60070, 60071, 60072, 60073 } }
    };

    // Text ids: 60100 + hero.
    public static readonly Dictionary<EHERO_TYPE, int> HERO_DESCRIPTIONS = new Dictionary<EHERO_TYPE, int>()
    {
        { EHERO_TYPE.AGNES, 60100 },
        { EHERO_TYPE.ANIKI_BOBO, 60101 },
        { EHERO_TYPE.HOGAR, 60102 },
        { EHERO_TYPE.HAKA, 60103 },
        { EHERO_TYPE.ZOE, 60104 },
        { EHERO_TYPE.SEBASTIAN, 60105 },
        { EHERO_TYPE.TUCCA, 60106 },
        { EHERO_TYPE.CATRINA, 60107 }
    };

    public static readonly Dictionary<EHERO_TYPE, ESOUND> HERO_SELECTED_SOUNDS = new Dictionary<EHERO_TYPE, ESOUND>()
    {
        { EHERO_TYPE.AGNES, ESOUND.VO_AGNES_SELECTED },
        { EHERO_TYPE.ANIKI_BOBO, ESOUND.VO_ANIKIBOBO_SELECTED },
        { EHERO_TYPE.HOGAR, ESOUND.VO_HOGAR_SELECTED },
        { EHERO_TYPE.HAKA, ESOUND.VO_HAKA_SELECTED },
        { EHERO_TYPE.ZOE, ESOUND.VO_ZOE_SELECTED },
        { EHERO_TYPE.SEBASTIAN, ESOUND.VO_SEBASTIAN_SELECTED },
        { EHERO_TYPE.TUCCA, ESOUND.VO_TUCCA_SELECTED },
        { EHERO_TYPE.CATRINA, ESOUND.VO_CATRINA_SELECTED }
    };

    public static readonly Dictionary<EHERO_TYPE, List<string>> HERO_SKIN_PREFAB = new Dictionary<EHERO_TYPE, List<string>>()
    {
        { EHERO_TYPE.AGNES, new List<string>() { ResourceData.AGNES_PREFAB, ResourceData.AGNES_FLAMA_PREFAB, ResourceData.AGNES_TREVO_PREFAB, ResourceData.AGNES_ROSA_PREFAB, ResourceData.AGNES_PSICO_PREFAB, ResourceData.AGNES_QUERCU_PREFAB, ResourceData.AGNES_SANTA_PREFAB } },
        { EHERO_TYPE.ANIKI_BOBO, new List<string>() { ResourceData.ANIKI_BOBO_PREFAB, ResourceData.ANIKI_BOBO_LUIGI_MARIO_PREFAB, ResourceData.ANIKI_BOBO_GOKU_VEGETA_PREFAB, ResourceData.ANIKI_BOBO_RYU_KEN_PREFAB, ResourceData.ANIKI_BOBO_ELF_ELF_PREFAB } },
        { EHERO_TYPE.HOGAR, new List<string>() { ResourceData.HOGAR_PREFAB, ResourceData.HOGAR_HULK_PREFAB, ResourceData.HOGAR_NORDIC_PREFAB, ResourceData.HOGAR_READHEAD_GNOME_PREFAB, ResourceData.HOGAR_SANTA_PREFAB } },
        { EHERO_TYPE.HAKA, new List<string>() { ResourceData.HAKA_PREFAB, ResourceData.HAKA_BRAVEHEART_PREFAB, ResourceData.HAKA_HULK_PREFAB, ResourceData.HAKA_KRATOS_PREFAB } },
        { EHERO_TYPE.ZOE, new List<string>() { ResourceData.ZOE_PREFAB, ResourceData.ZOE_GARRET_PREFAB, ResourceData.ZOE_EDWARD_PREFAB, ResourceData.ZOE_WAR_PREFAB } },
        { EHERO_TYPE.SEBASTIAN, new List<string>() { ResourceData.SEBASTIAN_PREFAB, ResourceData.SEBASTIAN_LICH_KING_PREFAB, ResourceData.SEBASTIAN_LION_KING_PREFAB, ResourceData.SEBASTIAN_JOFFREY_PREFAB } },
        { EHERO_TYPE.TUCCA, new List<string>() { ResourceData.TUCCA_PREFAB, ResourceData.TUCCA_SONIC_PREFAB, ResourceData.TUCCA_PACMAN_PREFAB, ResourceData.TUCCA_WAKA_PREFAB } },
        { EHERO_TYPE.CATRINA, new List<string>() { ResourceData.CATRINA_PREFAB, ResourceData.CATRINA_BLUE_PREFAB, ResourceData.CATRINA_FAJITA_PREFAB, ResourceData.CATRINA_CORPSE_BRIDE_PREFAB } }
    };

    // Sprite names inside the skin collections, named as the skin prefabs. SmashTime_BundleLoader
    // strips the hero's name from them to name a skin's bundle asset ("Agnes Flama").
    public static readonly Dictionary<EHERO_TYPE, List<string>> HERO_SKIN_TEXTURE = new Dictionary<EHERO_TYPE, List<string>>()
    {
        { EHERO_TYPE.AGNES, new List<string>() { "Agnes", "AgnesFlama", "AgnesTrevo", "AgnesRosa", "AgnesPsico", "AgnesQuercu", "AgnesSanta" } },
        { EHERO_TYPE.ANIKI_BOBO, new List<string>() { "AnikiBobo", "AnikiBoboLuigiMario", "AnikiBoboGokuVegeta", "AnikiBoboRyuKen", "AnikiBoboElfElf" } },
        { EHERO_TYPE.HOGAR, new List<string>() { "Hogar", "HogarHulk", "HogarNordic", "HogarReadheadGnome", "HogarSanta" } },
        { EHERO_TYPE.HAKA, new List<string>() { "Haka", "HakaBraveheart", "HakaHulk", "HakaKratos" } },
        { EHERO_TYPE.ZOE, new List<string>() { "Zoe", "ZoeGarret", "ZoeEdward", "ZoeWar" } },
        { EHERO_TYPE.SEBASTIAN, new List<string>() { "Sebastian", "SebastianLichKing", "SebastianLionKing", "SebastianJoffrey" } },
        { EHERO_TYPE.TUCCA, new List<string>() { "Tucca", "TuccaSonic", "TuccaPacman", "TuccaWaka" } },
        { EHERO_TYPE.CATRINA, new List<string>() { "Catrina", "CatrinaBlue", "CatrinaFajita", "CatrinaCorpseBride" } }
    };

    // Resources paths of the skin collections, as SmashTime_BundleLoader names them:
    // "<asset> Data/<asset>" for the assets "<Hero>Skins" and "<Hero>SkinsSad".
    public static readonly Dictionary<EHERO_TYPE, string> HERO_SKIN_COLLECTION = new Dictionary<EHERO_TYPE, string>()
    {
        { EHERO_TYPE.AGNES, "AgnesSkins Data/AgnesSkins" },
        { EHERO_TYPE.ANIKI_BOBO, "AnikiBoboSkins Data/AnikiBoboSkins" },
        { EHERO_TYPE.HOGAR, "HogarSkins Data/HogarSkins" },
        { EHERO_TYPE.HAKA, "HakaSkins Data/HakaSkins" },
        { EHERO_TYPE.ZOE, "ZoeSkins Data/ZoeSkins" },
        { EHERO_TYPE.SEBASTIAN, "SebastianSkins Data/SebastianSkins" },
        { EHERO_TYPE.TUCCA, "TuccaSkins Data/TuccaSkins" },
        { EHERO_TYPE.CATRINA, "CatrinaSkins Data/CatrinaSkins" }
    };

    public static readonly Dictionary<EHERO_TYPE, string> HERO_SKIN_SAD_COLLECTION = new Dictionary<EHERO_TYPE, string>()
    {
        { EHERO_TYPE.AGNES, "AgnesSkinsSad Data/AgnesSkinsSad" },
        { EHERO_TYPE.ANIKI_BOBO, "AnikiBoboSkinsSad Data/AnikiBoboSkinsSad" },
        { EHERO_TYPE.HOGAR, "HogarSkinsSad Data/HogarSkinsSad" },
        { EHERO_TYPE.HAKA, "HakaSkinsSad Data/HakaSkinsSad" },
        { EHERO_TYPE.ZOE, "ZoeSkinsSad Data/ZoeSkinsSad" },
        { EHERO_TYPE.SEBASTIAN, "SebastianSkinsSad Data/SebastianSkinsSad" },
        { EHERO_TYPE.TUCCA, "TuccaSkinsSad Data/TuccaSkinsSad" },
        { EHERO_TYPE.CATRINA, "CatrinaSkinsSad Data/CatrinaSkinsSad" }
    };

    // Not given by the code: banner collections named after the hero, in the same "<asset> Data/<asset>" form.
    public static readonly Dictionary<EHERO_TYPE, string> HERO_BANNERS = new Dictionary<EHERO_TYPE, string>()
    {
        { EHERO_TYPE.AGNES, "AgnesBanner Data/AgnesBanner" },
        { EHERO_TYPE.ANIKI_BOBO, "AnikiBoboBanner Data/AnikiBoboBanner" },
        { EHERO_TYPE.HOGAR, "HogarBanner Data/HogarBanner" },
        { EHERO_TYPE.HAKA, "HakaBanner Data/HakaBanner" },
        { EHERO_TYPE.ZOE, "ZoeBanner Data/ZoeBanner" },
        { EHERO_TYPE.SEBASTIAN, "SebastianBanner Data/SebastianBanner" },
        { EHERO_TYPE.TUCCA, "TuccaBanner Data/TuccaBanner" },
        { EHERO_TYPE.CATRINA, "CatrinaBanner Data/CatrinaBanner" }
    };

    // Not given by the code: sprite names of the heroes' faces on the map.
    public static readonly Dictionary<EHERO_TYPE, string> HERO_MAP_SPRITES = new Dictionary<EHERO_TYPE, string>()
    {
        { EHERO_TYPE.AGNES, "AgnesMap" },
        { EHERO_TYPE.ANIKI_BOBO, "AnikiBoboMap" },
        { EHERO_TYPE.HOGAR, "HogarMap" },
        { EHERO_TYPE.HAKA, "HakaMap" },
        { EHERO_TYPE.ZOE, "ZoeMap" },
        { EHERO_TYPE.SEBASTIAN, "SebastianMap" },
        { EHERO_TYPE.TUCCA, "TuccaMap" },
        { EHERO_TYPE.CATRINA, "CatrinaMap" }
    };

    // Achievement id per skin; -1 for the base skin, which no achievement unlocks.
    public static readonly Dictionary<EHERO_TYPE, List<int>> HERO_ACHIEVMENT_UNLOCK = new Dictionary<EHERO_TYPE, List<int>>()
    {
        { EHERO_TYPE.AGNES, new List<int>() { -1, 1, 2, 3, 4, 5, 6 } },
        { EHERO_TYPE.ANIKI_BOBO, new List<int>() { -1, 10, 11, 12, 13 } },
        { EHERO_TYPE.HOGAR, new List<int>() { -1, 26, 27, 28, 29 } },
        { EHERO_TYPE.HAKA, new List<int>() { -1, 7, 8, 9 } },
        { EHERO_TYPE.ZOE, new List<int>() { -1, 14, 15, 16 } },
        { EHERO_TYPE.SEBASTIAN, new List<int>() { -1, 17, 18, 19 } },
        { EHERO_TYPE.TUCCA, new List<int>() { -1, 20, 21, 22 } },
        { EHERO_TYPE.CATRINA, new List<int>() { -1, 23, 24, 25 } }
    };

    // Not given by the code: the base skin has no ability; the other skins take the four abilities
    // in turn (skin 1 score, 2 time, 3 coins, 4 energy, 5 score, ...) with small values per skin level.
    public static readonly Dictionary<EHERO_TYPE, List<SkinAbility>> HERO_SKIN_ABILITIES = new Dictionary<EHERO_TYPE, List<SkinAbility>>()
    {
        { EHERO_TYPE.AGNES, SkinAbilities(7) },
        { EHERO_TYPE.ANIKI_BOBO, SkinAbilities(5) },
        { EHERO_TYPE.HOGAR, SkinAbilities(5) },
        { EHERO_TYPE.HAKA, SkinAbilities(4) },
        { EHERO_TYPE.ZOE, SkinAbilities(4) },
        { EHERO_TYPE.SEBASTIAN, SkinAbilities(4) },
        { EHERO_TYPE.TUCCA, SkinAbilities(4) },
        { EHERO_TYPE.CATRINA, SkinAbilities(4) }
    };

    private static List<SkinAbility> SkinAbilities(int skins)
    {
        var abilities = new List<SkinAbility>() { Ability(HeroSkin.EHERO_SKIN_ABILITY_TYPE.NONE, HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.ADD, 0, 0, 0) };

        for (int skin = 1; skin < skins; skin++)
        {
            switch ((skin - 1) % 4)
            {
                case 0: abilities.Add(Ability(HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_SCORE, HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.PERCENTAGE, 5, 10, 15)); break;
                case 1: abilities.Add(Ability(HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_TIME, HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.ADD, 5, 10, 15)); break;
                case 2: abilities.Add(Ability(HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_COINS, HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.PERCENTAGE, 5, 10, 15)); break;
                default: abilities.Add(Ability(HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_ENERGY, HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.ADD, 1, 1, 2)); break;
            }
        }

        return abilities;
    }

    private static SkinAbility Ability(HeroSkin.EHERO_SKIN_ABILITY_TYPE type, HeroSkin.EHERO_SKIN_ABILITY_MODIFIER modifier, int one, int two, int three)
    {
        return new SkinAbility(type, modifier, new Dictionary<HeroSkin.EHERO_SKIN_LEVEL, int>()
        {
            { HeroSkin.EHERO_SKIN_LEVEL.ONE, one },
            { HeroSkin.EHERO_SKIN_LEVEL.TWO, two },
            { HeroSkin.EHERO_SKIN_LEVEL.THREE, three }
        });
    }
}
