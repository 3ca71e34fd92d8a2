/*
 * Keeps the on-screen score label in sync with GameManager and punches its scale on every score
 * update.
 */
using UnityEngine;

public class ScoreHUD : MonoBehaviour {
    public tk2dTextMesh score;

    void Start() {
        // Anchors the HUD to the UI screen camera.
        GetComponent<tk2dCameraAnchor>().AnchorCamera = SystemManager.Instance.uiCamera.ScreenCamera;
    }

    private void OnEnable() {
        // Shows the current score at once, then listens for updates only while enabled. With a
        // comma group separator, 1234567 becomes "1 234 567".
        score.text = GameManager.Instance.CurrentScore.ToString("#,0").Replace(',', ' ');
        GameManager.EventUpdatedScore += UpdateScore;
    }

    void OnDisable()
    {
        GameManager.EventUpdatedScore -= UpdateScore;
    }

    public void UpdateScore(int newScore, int increment) {
        score.text = newScore.ToString("#,0").Replace(',', ' ');
        // Stops any running punch, then at the end of the frame resets the scale before starting a
        // new one, so quick updates do not stack scale.
        iTween.Stop(score.gameObject);
        SystemManager.Instance.EndFrameExecution(() =>
        {
            score.transform.localScale = Vector3.one;
            iTween.PunchScale(score.gameObject, iTween.Hash("amount", Vector3.one, "time", 0.6f));
        });
    }
}
