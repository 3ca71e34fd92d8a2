/// <summary>
/// Game services plugin whose base startup runs only when the player data connect flag is set.
/// </summary>
public class SmashTime_GameServicesPlugin : GameServicesPlugin
{
    public static SmashTime_GameServicesPlugin GetInstance()
    {
        return (SmashTime_GameServicesPlugin)Instance;
    }

    protected override void Start()
    {
        if (PlayerData.GameServicesConnect)
        {
            base.Start();
        }
    }
}
