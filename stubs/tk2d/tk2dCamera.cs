// Stand-in for 2D Toolkit's cameras (tk2dCamera, tk2dCameraSettings, tk2dCameraAnchor). Nothing is
// drawn: the tk2d camera keeps its settings and zoom and hands out the engine Camera on its object
// (ScreenCamera, which does the screen/world mapping); an anchor keeps its camera and pixel offset.
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
	// The game's cameras use an orthographic size of 7 (see GameAssets.cs).
	public float orthographicSize = 7f;
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	[SerializeField] private tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
	[SerializeField] private float zoomFactor = 1f;

	public tk2dCameraSettings CameraSettings => cameraSettings;

	public float ZoomFactor
	{
		get => zoomFactor;
		set => zoomFactor = value;
	}

	public Camera ScreenCamera
	{
		get
		{
			Camera screenCamera = GetComponent<Camera>();
			return screenCamera != null ? screenCamera : gameObject.AddComponent<Camera>();
		}
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] private Camera anchorCamera;
	[SerializeField] private Vector2 anchorOffsetPixels;

	public Camera AnchorCamera
	{
		get => anchorCamera;
		set => anchorCamera = value;
	}

	public Vector2 AnchorOffsetPixels
	{
		get => anchorOffsetPixels;
		set => anchorOffsetPixels = value;
	}
}
