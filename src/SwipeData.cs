/*
 * Holds one swipe: screen and camera-relative world positions, the displacement, its duration, and
 * speeds derived from them.
 */
using UnityEngine;

public class SwipeData
{
    public SwipeData(EDIRECTION direction, Vector2 init, Vector2 end, Vector2 distance, float deltaTime, bool onRelease)
    {
        var cam = SystemManager.Instance.mainCamera;
        Vector2 resolution = new Vector2(Screen.width, Screen.height);

        this.Direction = direction;
        this.InitPos = init;
        this.InitPosWorld = cam.ScreenCamera.ScreenToWorldPoint(init) - cam.transform.position;
        this.EndPos = end;
        this.EndPosWorld = cam.ScreenCamera.ScreenToWorldPoint(end) - cam.transform.position;
        this.Distance = distance;
        // Offsets the displacement by half the resolution, so it is measured from the screen
        // centre before converting. On a 1920x1080 screen, a distance of (100,0) is converted from
        // the point (1060,540).
        this.DistanceWorld = cam.ScreenCamera.ScreenToWorldPoint(distance + resolution * 0.5f) - cam.transform.position;
        this.DeltaTime = deltaTime;
        this.OnRelease = onRelease;
        // Always the inverse of OnRelease.
        this.OnMoving = !onRelease;
    }

    public EDIRECTION Direction { get; private set; }
    public Vector2 InitPos { get; private set; }
    public Vector2 InitPosWorld { get; private set; }
    public Vector2 EndPos { get; private set; }
    public Vector2 EndPosWorld { get; private set; }
    public Vector2 Distance { get; private set; }
    public Vector2 DistanceWorld { get; private set; }
    public float DeltaTime { get; private set; }
    /// <summary>
    /// This is float division, so a DeltaTime of 0 gives infinity, or NaN when the distance is also
    /// zero.
    /// </summary>
    public float Speed { get { return Distance.magnitude / DeltaTime; } }
    public float SpeedWorld { get { return DistanceWorld.magnitude / DeltaTime; } }
    public bool OnRelease { get; private set; }
    public bool OnMoving { get; private set; }
}
