/// <summary>
/// Adds cached tk2d camera lookups, zoom effects on the main camera and a helper that recolours an
/// object hierarchy. Shake and zoom each keep their running coroutine in a field, so a new request
/// stops the old one first. Shake jumps to a given zoom and bounces back to 1.0, while zoom eases
/// toward a level set by the number of attacking enemies.
/// </summary>
public class SmashTime_SystemManager : SystemManager
{
    private tk2dCamera _mainCamera;
    private tk2dCamera _uiCamera;

    /// <summary>
    /// Fetched from the base main camera on first use and cached.
    /// </summary>
    public tk2dCamera MainCamera
    {
        get
        {
            if (_mainCamera == null)
            {
                _mainCamera = mainCamera.GetComponent<tk2dCamera>();
            }

            return _mainCamera;
        }
    }
    public tk2dCamera UICamera
    {
        get
        {
            // Stays null while the base UI camera is unset.
            if (_uiCamera == null && uiCamera != null)
            {
                _uiCamera = uiCamera.GetComponent<tk2dCamera>();
            }

            return _uiCamera;
        }

        set
        {
            _uiCamera = value;
            uiCamera  = _uiCamera;
        }
    }

    public static SmashTime_SystemManager GetInstance()
    {
        return (SmashTime_SystemManager)Instance;
    }

    private System.Collections.IEnumerator _shakeCoroutine;
    /// <summary>
    /// Jumps to startZoom, then bounces back over totalTime seconds; the last frame's ratio can
    /// exceed 1, so the zoom is pinned at 1.0 at the end.
    /// </summary>
    private System.Collections.IEnumerator ShakeCoroutine(tk2dCamera camera, float startZoom, float totalTime)
    {
        float goalZoom = 1.0f;
        float time     = 0;

        camera.ZoomFactor = startZoom;

        while (time < totalTime)
        {
            yield return null;
            time += UnityEngine.Time.deltaTime;

            camera.ZoomFactor = EaseOutBounce(startZoom, goalZoom, time / totalTime);
        }

        camera.ZoomFactor = goalZoom;
    }

    private System.Collections.IEnumerator _zoomCoroutine;
    /// <summary>
    /// Eases from the current zoom, even one left mid-shake, toward goalZoom.
    /// </summary>
    private System.Collections.IEnumerator ZoomCoroutine(tk2dCamera camera, float goalZoom, float totalTime)
    {
        float startZoom = camera.ZoomFactor;
        float time      = 0;

        while (time < totalTime)
        {
            yield return null;
            time += UnityEngine.Time.deltaTime;

            camera.ZoomFactor = EaseOutCubic(startZoom, goalZoom, time / totalTime);
        }
    }

    public override void ShakeMainCamera(float startZoom, float time)
    {
        if (_shakeCoroutine != null)
        {
            StopCoroutine(_shakeCoroutine);
            _shakeCoroutine = null;
        }

        _shakeCoroutine = ShakeCoroutine(MainCamera, startZoom, time);
        StartCoroutine(_shakeCoroutine);
    }

    public void ZoomMainCamera(int _enemiesAttacking)
    {
        if (_zoomCoroutine != null)
        {
            StopCoroutine(_zoomCoroutine);
            _zoomCoroutine = null;
        }

        float zoom = 1.0f;

        // Each enemy from 1 to 4 adds 0.025, so 3 gives 1.075; any other count, including 0,
        // returns to 1.0.
        switch (_enemiesAttacking)
        {
            case 1:
                zoom = 1.025f;
                break;
            case 2:
                zoom = 1.05f;
                break;
            case 3:
                zoom = 1.075f;
                break;
            case 4:
                zoom = 1.1f;
                break;
        }

        _zoomCoroutine = ZoomCoroutine(MainCamera, zoom, 0.3f);
        StartCoroutine(_zoomCoroutine);
    }

    public static void SetColors(UnityEngine.GameObject obj, UnityEngine.Color color, bool multiply = false)
    {
        // Passing true includes inactive children.
        var meshFilters = obj.gameObject.GetComponentsInChildren<UnityEngine.MeshFilter>(true);

        for (int i = 0; i < meshFilters.Length; i++)
        {
            // tk2d sprites and text meshes take the colour through their own property; only plain
            // meshes get per-vertex colours.
            var tk2dSprite = meshFilters[i].GetComponent<tk2dBaseSprite>();
            if (tk2dSprite != null)
            {
                tk2dSprite.color = multiply ? tk2dSprite.color * color : color;
                continue;
            }

            var tk2dTextMesh = meshFilters[i].GetComponent<tk2dTextMesh>();
            if (tk2dTextMesh != null)
            {
                tk2dTextMesh.color = multiply ? tk2dTextMesh.color * color : color;
                continue;
            }

            var colors  = new UnityEngine.Color[meshFilters[i].mesh.vertexCount];
            var oldColors = meshFilters[i].mesh.colors;
            for (int j = 0; j < colors.Length; j++)
            {
                // A vertex without a stored colour counts as white, so multiplying yields the
                // given colour itself.
                var baseColor = j < oldColors.Length ? oldColors[j] : UnityEngine.Color.white;
                colors[j] = multiply ? baseColor * color : color;
            }

            meshFilters[i].mesh.colors = colors;
        }
    }
}
