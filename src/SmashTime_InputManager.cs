/// <summary>
/// Extends the base input toggle to UI input: InputEnabler applies the flag through the base class,
/// then sets tk2dUIManager's InputEnabled to match. GetInstance casts the shared Instance to this
/// subclass.
/// </summary>
public class SmashTime_InputManager : InputManager {
    #region Unity
    #region Flow
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake() {
        base.Awake();
    }
    #endregion
    #endregion

    #region Public Methods
    public static SmashTime_InputManager GetInstance() {
        return (SmashTime_InputManager)Instance;
    }
    #endregion

    #region Protected Methods
    protected override void InputEnabler(bool enabled) {
        base.InputEnabler(enabled);

        tk2dUIManager.Instance.InputEnabled = enabled;
    }
    #endregion

    #region Private Methods
    #endregion
}
