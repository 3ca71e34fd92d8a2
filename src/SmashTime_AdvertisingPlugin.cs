/// <summary>
/// Plugin that records the player's game version after the base setup and offers a typed instance
/// accessor.
/// </summary>
public class SmashTime_AdvertisingPlugin : AdvertisingPlugin
{
    protected override void Awake()
    {
        base.Awake();

        _gameVersion = PlayerData.GameVersion;
    }

    public static SmashTime_AdvertisingPlugin GetInstance()
    {
        return (SmashTime_AdvertisingPlugin)Instance;
    }
}
