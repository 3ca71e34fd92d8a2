/*
 * Haka hero: on wake it runs the base setup, then sets its hero type and floating ball positions.
 * Each animation override runs the base animation and then adds a Haka voice line.
 */
using UnityEngine;

public class Haka : Hero
{
    /// <summary>
    /// Ball and shadow share x 2.2; the shadow sits 1.6 below the ball.
    /// </summary>
    private readonly Vector2 _BALL_FLOATING_POSITION        = new Vector2(2.2f, -6.4f);
    private readonly Vector2 _BALL_SHADOW_FLOATING_POSITION = new Vector2(2.2f, -8.0f);

    protected override void Awake()
    {
        base.Awake();

        HeroType                    = EHERO_TYPE.HAKA;
        FloatingBallPosition        = _BALL_FLOATING_POSITION;
        FloatingBallShadowPosition  = _BALL_SHADOW_FLOATING_POSITION;
    }

    #region ANIMATION

    protected override void AttackAnimation()
    {
        base.AttackAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_HAKA_ATTACK, ESOUND_TYPE.FX);
    }

    protected override void ShakeItAnimation()
    {
        // Checked before the base call, so the caught line plays on entering the shake and not on
        // every repeated call.
        if (CurrentAnimation != EHERO_ANIMATION.SHAKE_IT)
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_HAKA_CAUGHT, ESOUND_TYPE.FX);
        }
        base.ShakeItAnimation();
    }

    protected override void PowerAnimation()
    {
        base.PowerAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_HAKA_POWER, ESOUND_TYPE.FX);
    }

    protected override void SelectedAnimation()
    {
        base.SelectedAnimation();

        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_HAKA_SELECTED, ESOUND_TYPE.FX);
    }

    protected override void VictoryAnimation()
    {
        base.VictoryAnimation();

        // Victory and unlock share this clip.
        SmashTime_SoundManager.GetInstance().Play( ESOUND.VO_HAKA_VICTORY_UNLOCKED, ESOUND_TYPE.FX );
    }

    protected override void UnlockedAnimation()
    {
        base.UnlockedAnimation();

        SmashTime_SoundManager.GetInstance().Play( ESOUND.VO_HAKA_VICTORY_UNLOCKED, ESOUND_TYPE.FX );
    }

    protected override void MissionFailedSound()
    {
        // Sound only; no base call.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_HAKA_MISSION_FAILED, ESOUND_TYPE.FX);
    }

    #endregion
}
