/// <summary>
/// Holds analytics event names as string constants, so every caller sends the same spelling of each
/// event key. Because they are const, their values are compiled into calling code, so callers in
/// other assemblies keep an old value until they are rebuilt.
/// </summary>
public class EREGISTER_EVENT
{
	//APP启动
    public const string SESSION_START = "session_start";
    //用户状态
    public const string SESSION_INFO = "session_info";
    //股票状态
    public const string STOCK_STATUS = "stock_status";
	//用户绑定了FB账户
    public const string FB_CONNECTED = "fb_connected";
	//用户分享到FB
    public const string FB_SHARE = "fb_share";
    //关卡开始
    public const string LEVEL_START = "level_start";
    //关卡结束
    public const string LEVEL_END = "level_end";
    //玩家退出关卡
    public const string LEVEL_LEFT = "level_left";
    //比武场开始
    public const string ARENA_START = "arena_start";
    //比武场结束
    public const string ARENA_END = "arena_end";
    //玩家中途退出比武场
    public const string ARENA_LEFT = "arena_left";
    //击杀敌人
    public const string ENEMIES_KILLED = "enemies_killed";
    
    /// <summary>
    /// Enemy-action event names are the constant names in lowercase.
    /// </summary>
    public const string ENEMIES_SPLASHED = "enemies_splashed";

    /// <summary>
    /// Each event value is the literal key that gets sent, so changing one renames the event.
    /// </summary>
    public const string ENEMIES_ATTACKED = "enemies_attacked";
    public const string ENEMIES_MISSED = "enemies_missed";

    //玩家点击了免费续命事件
    public const string SAVE_ME = "save_me";
    //英雄被购买
    public const string HERO_BOUGHT = "hero_bought";
    //皮肤被购买
    public const string SKIN_BOUGHT = "skin_bought";
    //领取每日奖励
    public const string DAILY_REWARD = "daily_reward";
    //领取比武场的每日排名奖励
    public const string ARENA_RANK_PRIZE = "arena_rank_prize";
    //玩家点击了看广告事件
    public const string AD_WATCHED = "ad_watched";
	//用户使用促销代码
    public const string PROMO_CODE_USED = "promo_code_used";
	//用户观看折扣
    public const string DISCOUNTS_WATCHED = "discounts_watched";
	//用户使用令牌转换宝石
    public const string GEMS_CONVERTED = "gems_converted";

    /// <summary>
    /// Event name for tracebacks.
    /// </summary>
    public const string TRACEBACKS = "tracebacks";

    /// <summary>
    /// Event name for loading info.
    /// </summary>
    public const string LOADING_INFO = "loading_info";

    /// <summary>
    /// The only value in uppercase with a space rather than snake_case, so it must be matched
    /// exactly as written.
    /// </summary>
    public const string IN_APP = "IN APP";

}
