/// <summary>
/// Ids of local notifications. PlayerData sends the energy one as id 2, and ENOTIFICATIONS_ID
/// numbers the daily reward 3, so DAILY_REWARDS_RESET is 3.
/// </summary>
public enum EPUSH_NOTIFICATION
{
    DAILY_REWARDS_RESET = 3
}
