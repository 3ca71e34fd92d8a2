/*
 * Eases an object's local position a short way from its starting point towards a goal point. A
 * followed target, the four direction methods or Reset set that goal, and Update lerps towards it
 * each frame.
 */
using UnityEngine;

public class DorraviaEye : MonoBehaviour
{
    private const float _MAX_OFFSET = 0.15f;
    private const float _MOVE_SPEED = 5f;
    //------
    public Transform target;
    //------
    private Vector3 _initialPos;
    private Vector3 _targetPos;

    private void Awake()
    {
        this._initialPos = transform.localPosition;
        this._targetPos = this._initialPos;
    }

    private void Update()
    {
        if (this.target != null)
        {
            this.LookToPosition(this.target.position);
        }
        // Each frame covers a fraction of the remaining gap, for example 5 × 1/60 ≈ 0.083 at 60
        // fps, so the motion slows as it arrives.
        this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, this._targetPos, _MOVE_SPEED * Time.deltaTime);
    }

    public void LookToPosition(Vector3 pos)
    {
        var offset = (this.transform.parent != null ? this.transform.parent.InverseTransformPoint(pos) : pos) - this._initialPos;
        // The offset is capped at length 0.15, so (3,4,0) becomes (0.09,0.12,0).
        offset = Vector3.ClampMagnitude(offset, _MAX_OFFSET);
        var targetPos = this._initialPos + offset;
        // Depth stays at its starting value, so the eye only moves sideways and up or down.
        targetPos.z = this._initialPos.z;
        if (this._targetPos != targetPos)
        {
            this._targetPos = targetPos;
        }
    }

    public void MoveRight()
    {
        // A point 100 units away is far past the 0.15 cap, so the clamp sets the step.
        this.LookToPosition(this.transform.TransformPoint(this._initialPos) + Vector3.right * 100);
    }

    public void MoveLeft()
    {
        this.LookToPosition(this.transform.TransformPoint(this._initialPos) + Vector3.left * 100);
    }

    public void MoveUp()
    {
        this.LookToPosition(this.transform.TransformPoint(this._initialPos) + Vector3.up * 100);
    }

    public void MoveDown()
    {
        this.LookToPosition(this.transform.TransformPoint(this._initialPos) + Vector3.down * 100);
    }

    /// <summary>
    /// Clearing the target stops Update from aiming again, and the eye eases back to its start.
    /// </summary>
    public void Reset()
    {
        this.target = null;
        this._targetPos = this._initialPos;
    }
}
