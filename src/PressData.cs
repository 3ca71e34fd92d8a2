/*
 * Holds a press: the finger ID, its screen position, and the same point in world space measured
 * from the main camera's position.
 */
using UnityEngine;

public class PressData
{
    public PressData(int fingerID, Vector2 currentPos)
    {
        var cam = SystemManager.Instance.mainCamera;

        this.FingerID = fingerID;
        this.CurrentPos = currentPos;
        this.CurrentWorldPos = cam.ScreenCamera.ScreenToWorldPoint(currentPos) - cam.transform.position;
    }

    public int FingerID { get; private set; }
    public Vector2 CurrentPos { get; private set; }
    public Vector2 CurrentWorldPos { get; private set; }
}
