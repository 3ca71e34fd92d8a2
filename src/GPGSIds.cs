/// <summary>
/// Holds the achievement identifiers as compile-time string constants, one per achievement, so
/// callers use a field name instead of repeating the literal. Because they are const, each use is
/// inlined where it is compiled, so changing a value means rebuilding every assembly that reads it.
/// Every value follows one pattern, the field name in upper case after an ACHIEVEMENT_ID_ prefix,
/// and all values are distinct.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Declaration order carries no meaning: fields are neither sorted nor grouped, and related
    /// tiers are spread through the list.
    /// </summary>
    public const string achievement_piggy_bank = "ACHIEVEMENT_ID_PIGGY_BANK";
    public const string achievement_say_ah = "ACHIEVEMENT_ID_SAY_AH";
    public const string achievement_shi_guard = "ACHIEVEMENT_ID_SHI_GUARD";
    public const string achievement_animal_party = "ACHIEVEMENT_ID_ANIMAL_PARTY";
    /// <summary>
    /// The equip entries are monk_equip, oracle_equip, knight_equip and champ_equip, and each is
    /// its own constant.
    /// </summary>
    public const string achievement_monk_equip = "ACHIEVEMENT_ID_MONK_EQUIP";
    public const string achievement_climb_to_the_top = "ACHIEVEMENT_ID_CLIMB_TO_THE_TOP";
    public const string achievement_the_great_hunter = "ACHIEVEMENT_ID_THE_GREAT_HUNTER";
    /// <summary>
    /// One of three cyclops entries, with cyclops_splatter and cyclops_smasher declared further
    /// down; each has its own string.
    /// </summary>
    public const string achievement_cyclops_crusher = "ACHIEVEMENT_ID_CYCLOPS_CRUSHER";
    public const string achievement_starter = "ACHIEVEMENT_ID_STARTER";
    public const string achievement_auch = "ACHIEVEMENT_ID_AUCH";
    public const string achievement_shi_guardian = "ACHIEVEMENT_ID_SHI_GUARDIAN";
    public const string achievement_king_of_thiefs = "ACHIEVEMENT_ID_KING_OF_THIEFS";
    public const string achievement_best_smasher_ever = "ACHIEVEMENT_ID_BEST_SMASHER_EVER";
    /// <summary>
    /// The splatter series is double_splatter, tri_splatter and quadruple_splatter, matching the
    /// double, tri and quadruple naming of the smasher and crusher series.
    /// </summary>
    public const string achievement_tri_splatter = "ACHIEVEMENT_ID_TRI_SPLATTER";
    public const string achievement_double_crusher = "ACHIEVEMENT_ID_DOUBLE_CRUSHER";
    public const string achievement_smasher_master = "ACHIEVEMENT_ID_SMASHER_MASTER";
    public const string achievement_ponycorn = "ACHIEVEMENT_ID_PONYCORN";
    public const string achievement_respect = "ACHIEVEMENT_ID_RESPECT";
    public const string achievement_rampage = "ACHIEVEMENT_ID_RAMPAGE";
    public const string achievement_quadruple_smasher = "ACHIEVEMENT_ID_QUADRUPLE_SMASHER";
    public const string achievement_oracle_equip = "ACHIEVEMENT_ID_ORACLE_EQUIP";
    public const string achievement_excelent_smasher = "ACHIEVEMENT_ID_EXCELENT_SMASHER";
    public const string achievement_double_points_master = "ACHIEVEMENT_ID_DOUBLE_POINTS_MASTER";
    public const string achievement_slow_master = "ACHIEVEMENT_ID_SLOW_MASTER";
    public const string achievement_over_9000 = "ACHIEVEMENT_ID_OVER_9000";
    public const string achievement_warmingup = "ACHIEVEMENT_ID_WARMINGUP";
    public const string achievement_cyclops_splatter = "ACHIEVEMENT_ID_CYCLOPS_SPLATTER";
    public const string achievement_rabbit_party = "ACHIEVEMENT_ID_RABBIT_PARTY";
    public const string achievement_tropical_friend = "ACHIEVEMENT_ID_TROPICAL_FRIEND";
    public const string achievement_hail_the_king = "ACHIEVEMENT_ID_HAIL_THE_KING";
    public const string achievement_quadruple_crusher = "ACHIEVEMENT_ID_QUADRUPLE_CRUSHER";
    public const string achievement_competitive = "ACHIEVEMENT_ID_COMPETITIVE";
    public const string achievement_illusionist = "ACHIEVEMENT_ID_ILLUSIONIST";
    public const string achievement_cyclops_smasher = "ACHIEVEMENT_ID_CYCLOPS_SMASHER";
    /// <summary>
    /// The numbered constellation entries are 10, 30, 60 and 90, and the number is part of the
    /// identifier text, so another threshold would need its own constant.
    /// </summary>
    public const string achievement_constellation_60 = "ACHIEVEMENT_ID_CONSTELLATION_60";
    public const string achievement_unicorn = "ACHIEVEMENT_ID_UNICORN";
    public const string achievement_endurance_smasher = "ACHIEVEMENT_ID_ENDURANCE_SMASHER";
    public const string achievement_bird_party = "ACHIEVEMENT_ID_BIRD_PARTY";
    /// <summary>
    /// Shi entries are shi_cub, shi_guard, shi_guardian and shi_guardian_master. The shorter values
    /// are prefixes of the longer ones, so a StartsWith test would match more than one.
    /// </summary>
    public const string achievement_shi_cub = "ACHIEVEMENT_ID_SHI_CUB";
    public const string achievement_magician = "ACHIEVEMENT_ID_MAGICIAN";
    public const string achievement_wolfie = "ACHIEVEMENT_ID_WOLFIE";
    public const string achievement_ace = "ACHIEVEMENT_ID_ACE";
    public const string achievement_big_spender = "ACHIEVEMENT_ID_BIG_SPENDER";
    public const string achievement_circus_in_town = "ACHIEVEMENT_ID_CIRCUS_IN_TOWN";
    public const string achievement_cool_smasher = "ACHIEVEMENT_ID_COOL_SMASHER";
    /// <summary>
    /// The medal tiers are bronze_medal, silver_medal and gold_medal, each declared in a separate
    /// place.
    /// </summary>
    public const string achievement_silver_medal = "ACHIEVEMENT_ID_SILVER_MEDAL";
    public const string achievement_cat_style = "ACHIEVEMENT_ID_CAT_STYLE";
    public const string achievement_wolfie_almighty = "ACHIEVEMENT_ID_WOLFIE_ALMIGHTY";
    public const string achievement_knight_equip = "ACHIEVEMENT_ID_KNIGHT_EQUIP";
    /// <summary>
    /// This is a separate constant from achievement_coming_soon_2; the two values differ only in
    /// their suffix.
    /// </summary>
    public const string achievement_coming_soon = "ACHIEVEMENT_ID_COMING_SOON";
    public const string achievement_wolfang = "ACHIEVEMENT_ID_WOLFANG";
    public const string achievement_tri_crusher = "ACHIEVEMENT_ID_TRI_CRUSHER";
    public const string achievement_god_like = "ACHIEVEMENT_ID_GOD_LIKE";
    public const string achievement_legendary_blacksmith = "ACHIEVEMENT_ID_LEGENDARY_BLACKSMITH";
    /// <summary>
    /// The smasher tiers double, tri and quadruple run parallel to the crusher tiers of the same
    /// counts.
    /// </summary>
    public const string achievement_double_smasher = "ACHIEVEMENT_ID_DOUBLE_SMASHER";
    public const string achievement_shopper = "ACHIEVEMENT_ID_SHOPPER";
    public const string achievement_amazing_smasher = "ACHIEVEMENT_ID_AMAZING_SMASHER";
    public const string achievement_end_of_blargh = "ACHIEVEMENT_ID_END_OF_BLARGH";
    public const string achievement_shi_guardian_master = "ACHIEVEMENT_ID_SHI_GUARDIAN_MASTER";
    public const string achievement_impressive = "ACHIEVEMENT_ID_IMPRESSIVE";
    public const string achievement_smash = "ACHIEVEMENT_ID_SMASH";
    public const string achievement_champ_equip = "ACHIEVEMENT_ID_CHAMP_EQUIP";
    public const string achievement_constellation_90 = "ACHIEVEMENT_ID_CONSTELLATION_90";
    public const string achievement_constellation_10 = "ACHIEVEMENT_ID_CONSTELLATION_10";
    public const string achievement_double_splatter = "ACHIEVEMENT_ID_DOUBLE_SPLATTER";
    public const string achievement_professional = "ACHIEVEMENT_ID_PROFESSIONAL";
    public const string achievement_snake_party = "ACHIEVEMENT_ID_SNAKE_PARTY";
    public const string achievement_legendary = "ACHIEVEMENT_ID_LEGENDARY";
    public const string achievement_bronze_medal = "ACHIEVEMENT_ID_BRONZE_MEDAL";
    /// <summary>
    /// Wolfie entries include wolfie, wolfie_master and wolfie_almighty, while wolfer and wolfang
    /// are separate identifiers with their own values.
    /// </summary>
    public const string achievement_wolfie_master = "ACHIEVEMENT_ID_WOLFIE_MASTER";
    public const string achievement_unstoppable = "ACHIEVEMENT_ID_UNSTOPPABLE";
    public const string achievement_almighty_master = "ACHIEVEMENT_ID_ALMIGHTY_MASTER";
    public const string achievement_wizard = "ACHIEVEMENT_ID_WIZARD";
    public const string achievement_champion = "ACHIEVEMENT_ID_CHAMPION";
    public const string achievement_one_more_try = "ACHIEVEMENT_ID_ONE_MORE_TRY";
    public const string achievement_strongbox = "ACHIEVEMENT_ID_STRONGBOX";
    public const string achievement_tri_smasher = "ACHIEVEMENT_ID_TRI_SMASHER";
    public const string achievement_no_joke = "ACHIEVEMENT_ID_NO_JOKE";
    public const string achievement_challenger = "ACHIEVEMENT_ID_CHALLENGER";
    public const string achievement_fillycorn = "ACHIEVEMENT_ID_FILLYCORN";
    /// <summary>
    /// Pairs with achievement_unicorn; ponycorn and fillycorn are distinct constants, not aliases
    /// of it.
    /// </summary>
    public const string achievement_unicorn_master = "ACHIEVEMENT_ID_UNICORN_MASTER";
    public const string achievement_costumer = "ACHIEVEMENT_ID_COSTUMER";
    public const string achievement_quadruple_splatter = "ACHIEVEMENT_ID_QUADRUPLE_SPLATTER";
    public const string achievement_beetle_party = "ACHIEVEMENT_ID_BEETLE_PARTY";
    public const string achievement_constellation_30 = "ACHIEVEMENT_ID_CONSTELLATION_30";
    public const string achievement_wolfer = "ACHIEVEMENT_ID_WOLFER";
    public const string achievement_great_smasher = "ACHIEVEMENT_ID_GREAT_SMASHER";
    public const string achievement_gold_medal = "ACHIEVEMENT_ID_GOLD_MEDAL";
    /// <summary>
    /// A new entry needs a value that no other field uses, because two fields sharing one value
    /// could not both appear as case labels in the same switch.
    /// </summary>
    public const string achievement_coming_soon_2 = "ACHIEVEMENT_ID_COMING_SOON_2";
}
