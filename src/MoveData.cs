/*
 * Holds one finger's step for a move command: the screen positions plus their world-space
 * equivalents relative to the main camera's position.
 */
using UnityEngine;

public class MoveData
{
    public MoveData(int fingerID, Vector2 previousPos, Vector2 currentPos)
    {
        var cam = SystemManager.Instance.mainCamera;

        this.FingerID = fingerID;
        this.PreviousPos = previousPos;
        this.CurrentPos = currentPos;
        // The z component is dropped when the difference is stored as a Vector2.
        this.PreviousWorldPos = cam.ScreenCamera.ScreenToWorldPoint(previousPos) - cam.transform.position;
        this.CurrentWorldPos = cam.ScreenCamera.ScreenToWorldPoint(currentPos) - cam.transform.position;
    }

    public int FingerID { get; private set; }
    public Vector2 PreviousPos { get; private set; }
    public Vector2 CurrentPos { get; private set; }
    public Vector2 PreviousWorldPos { get; private set; }
    public Vector2 CurrentWorldPos { get; private set; }
}
