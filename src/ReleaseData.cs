/*
 * Immutable record of a finger release that keeps the screen positions and their world-space
 * offsets from the main camera. The world values are computed once, in the constructor.
 */
using UnityEngine;

public class ReleaseData
{
	public ReleaseData(int fingerID, Vector2 previousPos, Vector2 currentPos, bool swipped)
	{
		tk2dCamera mainCamera = SystemManager.Instance.mainCamera;
		this.FingerID = fingerID;
		this.PreviousPos = previousPos;
		this.CurrentPos = currentPos;
		// The camera position is subtracted so the point is relative to the camera, and z is
		// dropped when the result is assigned to a Vector2.
		this.PreviousWorldPos = mainCamera.ScreenCamera.ScreenToWorldPoint(previousPos) - mainCamera.transform.position;
		this.CurrentWorldPos = mainCamera.ScreenCamera.ScreenToWorldPoint(currentPos) - mainCamera.transform.position;
		this.Swipped = swipped;
	}

	public int FingerID { get; private set; }

	public Vector2 PreviousPos { get; private set; }

	public Vector2 CurrentPos { get; private set; }

	public Vector2 PreviousWorldPos { get; private set; }

	public Vector2 CurrentWorldPos { get; private set; }

	public bool Swipped { get; private set; }
}
