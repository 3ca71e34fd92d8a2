/*
 * When loading completes, plays the castle intro animation and, 0.1 seconds later, the
 * gate-opening sound effect.
 */
using UnityEngine;

public class CastleBackground : LevelBackground
{
    private const float _SOUND_DELAY = 0.1f;


    protected override void LoadingComplete()
    {
        GetComponent<Animation>().Play("Castle StartEffect");
        
        SystemManager.Instance.TimeExecution(_SOUND_DELAY, () =>
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_LEVEL_OPEN_GATE, ESOUND_TYPE.FX);
        });
    }
}
