/// <summary>
/// The game's scenes; each value is the scene's build index, since Loader casts
/// SceneManager.GetActiveScene().buildIndex to ESCENE and loads (int)CurrentScene.
/// Index 0 is the FMOD loader scene (FMODLoader loads "Startup" by name) and has no member;
/// LOADING is 2 because Loader.ChangeScene loads build index 2 additively as the loading scene.
/// STARTUP = 1 follows from index 0 loading it first; MENU, LEVEL and ARENA are inferred to follow
/// in that order (nothing in the code fixes their numbers).
/// </summary>
public enum ESCENE
{
    STARTUP = 1,
    LOADING = 2,
    MENU = 3,
    LEVEL = 4,
    ARENA = 5
}
