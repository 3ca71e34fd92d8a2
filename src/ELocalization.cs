/// <summary>
/// Named text ids used by WinMenu as (int)ELocalization.X, so each value is a text id.
/// MENU_PLAYER_LABEL is the player's own name on a leaderboard, which other menus take from id 10030,
/// and WINMENU_LEVEL_LABEL is "Level {0}", which other menus take from id 10004; the other values
/// are not given by the code and sit in a block no literal id uses.
/// </summary>
public enum ELocalization
{
    WINMENU_LEVEL_LABEL = 10004,
    MENU_PLAYER_LABEL = 10030,
    WINMENU_SCORE_LABEL = 90100,
    WINMENU_BALLOON_1 = 90101,
    WINMENU_BALLOON_2 = 90102,
    WINMENU_BALLOON_3 = 90103
}
