/// <summary>
/// Awake copies the two signature values into the base manager's fields before calling base.Awake,
/// so they are already set when it runs. GetInstance casts the shared Instance to this subclass.
/// </summary>
public class SmashTime_GameServicesManager : GameServicesManager {
    #region Protected Properties
    protected static int _amazon_signature = 1128789608;
    protected static int _google_signature = 679422324;
    #endregion

    #region Unity
    #region Flow
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake() {
        _AMAZON_SIGNATURE = _amazon_signature;
        _GOOGLE_SIGNATRE = _google_signature;

        base.Awake();
    }
    #endregion
    #endregion

    #region Public Methods
    public static SmashTime_GameServicesManager GetInstance() {
        return (SmashTime_GameServicesManager)Instance;
    }
    #endregion

    #region Private Methods
    #endregion
}
