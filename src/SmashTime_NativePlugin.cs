/// <summary>
/// Native plugin that, on awake, stores the plugin instance's crack check result in player data.
/// </summary>
public class SmashTime_NativePlugin : NativePlugin
{
    public static SmashTime_NativePlugin GetInstance()
    {
        return (SmashTime_NativePlugin)Instance;
    }

    protected override void Awake()
    {
        PlayerData.Cracked = NativePlugin.Instance.CrackCheck();
    }
}
