/*
 * Shrinks the tentacle and slides it upward when removed, then deactivates it; Reset restores the
 * position saved at removal and full scale.
 */
using UnityEngine;

public class BlarghTentacle : MonoBehaviour
{
    private Vector3 _originalPosition;
    private bool _wasDestroyed;

    private void OnAwake()
    {
        _wasDestroyed = false;
    }

    public void RemoveTentacle(int index)
    {
        _wasDestroyed = true;
        // Reset depends on this value, and nothing else sets it.
        _originalPosition = transform.localPosition;

        Vector3 parentPos = transform.parent.transform.localPosition;
        // Cancels the parent's local offset, then rises 3 units: a parent at (2,1,0) gives
        // (-2,4,0).
        Vector3 finalPos = -parentPos;
        finalPos.y += 3;

        SystemManager.Instance.iTweenStop(gameObject, () =>
        {
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", new Vector3(0.3f, 0.22f),
                "time", 1f,
                "easetype", iTween.EaseType.linear));

            // A 0.5 delay plus 0.5 time ends together with the 1-second scale; the callback
            // strings must match the method names below.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", transform.localPosition,
                "to", finalPos,
                "delay", 0.5f,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "UpdateTentacle",
                "oncomplete", "Hide"));
        });

    }

    private void UpdateTentacle(Vector3 pos)
    {
        // Depth is pinned to 0.5 on every step.
        pos.z = 0.5f;
        gameObject.transform.localPosition = pos;
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Reset()
    {
        // Without a removal, _originalPosition was never captured.
        if(!_wasDestroyed)
        {
            return;
        }

        gameObject.SetActive(true);
        gameObject.transform.localPosition = _originalPosition;
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        _wasDestroyed = false;
    }
}
