/// <summary>
/// Scrolling credits panel that starts at its lower limit and derives its upper limit from the text
/// height. The Android back event plays an exit animation and then deactivates the panel.
/// </summary>
public class CreditsMenu : KineticSlider
{
    public tk2dTextMesh gameVersion;
    public tk2dTextMesh text;

    protected void Start()
    {
        base.Start();

        var newLocalPos = kineticObject.localPosition;
        newLocalPos.y = minLimit.y;
        kineticObject.localPosition = newLocalPos;

        // Half the estimated text height, so 800 units of text gives a limit of 400.
        maxLimit.y = text.GetEstimatedMeshBoundsForString(text.text).size.y / 2.0f;

        gameVersion.text = "v" + PlayerData.GameVersion;
        gameVersion.Commit();
    }

    private void OnEnable()
    {
        InputManager.EventAndroidBack += Close;
        base.OnEnable();
    }

    private void OnDisable()
    {
        InputManager.EventAndroidBack -= Close;
        base.OnDisable();
    }

    private void Close()
    {
        var animation = GetComponent<UnityEngine.Animation>();
        animation.Play("CreditsMenu Exit");
        InputManager.EventAndroidBack -= Close;

        SystemManager.Instance.TimeExecution(animation["CreditsMenu Exit"].length, () =>
        {
            // A destroyed object compares equal to null, so deactivation is skipped if it is gone
            // before the delay ends.
            if (gameObject != null)
                gameObject.SetActive(false);
        });
    }
}
