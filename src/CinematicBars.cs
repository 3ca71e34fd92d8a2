/// <summary>
/// Slides the object left at two units per second and widens both tiled bars by 110 units per
/// second, keeping the two bars the same size.
/// </summary>
public class CinematicBars: UnityEngine.MonoBehaviour
{
    public tk2dTiledSprite topBar;
    public tk2dTiledSprite bottomBar;

    private UnityEngine.Transform _transform;
    private UnityEngine.Vector2   _dimensions;

    private void Awake()
    {
        // Both bars grow from the top bar's starting size.
        _dimensions = topBar.dimensions;
        _transform  = transform;
    }

    private void Update()
    {
        _transform.Translate(-UnityEngine.Time.deltaTime * 2.0f, 0, 0);

        _dimensions.x += UnityEngine.Time.deltaTime * 110.0f;

        topBar.dimensions =
        bottomBar.dimensions = _dimensions;
    }
}
