/*
 * On start, fetches one FMOD event description built from "event:/" plus a sound-table path, then
 * loads the Startup scene.
 */
using SmashTime_Library;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FMODLoader : MonoBehaviour
{
    private const string _FMOD_PATH_PREFIX = "event:/";

    #region Callbacks

    void Start()
    {
        FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + ResourceData.SOUND_PATH[ESOUND.VO_DORRAVIA_HEY].Path);
        SceneManager.LoadScene("Startup");
    }

    #endregion
}
