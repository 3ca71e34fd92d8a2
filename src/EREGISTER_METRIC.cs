/// <summary>
/// Holds the fixed string keys for player metrics as public constants, each a distinct value
/// beginning with "m_", so other code names a metric by constant instead of repeating its text.
/// </summary>
public class EREGISTER_METRIC
{
    /// <summary>
    /// These are const, so every assembly that uses them gets the value copied in at compile time,
    /// and a changed value takes effect there only after a rebuild.
    /// </summary>
    public const string SESSION_COUNT = "m_ses_count";
    public const string CRACKED = "m_cracked";
    public const string TIME = "m_time";
    public const string AB_TEST = "m_ab_test";
    //first session
    public const string FIRST_SESSION = "m_first_ses";
    public const string AGE = "m_age";
    public const string GENDER = "m_gender";
    public const string ENERGY_SPENT = "m_energy_spent";
    public const string ENERGY_STOCK = "m_energy_stock";
    public const string COINS_WON = "m_coins_won";
    public const string COINS_SPENT = "m_coins_spent";
    public const string COINS_STOCK = "m_coins_stock";
    public const string GEMS_WON = "m_gems_won";
    public const string GEMS_SPENT = "m_gems_spent";
    public const string GEMS_STOCK = "m_gems_stock";
    public const string SKIN_SELECTED = "m_skin_selected";
    public const string SKIN_BOUGHT = "m_skin_bought";
    public const string ENERGY_COST = "m_energy_cost";
    public const string SCORE = "m_score";
    public const string STARS = "m_stars";
    public const string LEVEL_DURATION = "m_lev_dur";
    /// <summary>
    /// The five colour keys, PURPLE through YELLOW, each put the colour name after the prefix.
    /// </summary>
    public const string PURPLE = "m_purple";
    public const string BLUE = "m_blue";
    public const string GREEN = "m_green";
    public const string RED = "m_red";
    public const string YELLOW = "m_yellow";
    public const string STARTS_COUNT = "m_starts_count";
    public const string SAVE_ME = "m_save_me";
    public const string BOSS_HITS = "m_boss_hits";
    public const string DAILY_REWARD_DAY = "m_daily_reward_day";
    public const string LOAD_DURATION = "m_load_duration";
    public const string LEVEL = "m_level";
    public const string EVENT_COUNTER = "m_event_counter";
    /// <summary>
    /// MAX_LEVEL and LEVEL have different values, so they are recorded as separate keys.
    /// </summary>
    public const string MAX_LEVEL = "m_max_level";
    public const string MULT = "m_mult";
    public const string PROMO_CODE_SUCCESS = "m_promo_code_success";
}
