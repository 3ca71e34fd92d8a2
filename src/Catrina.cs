/*
 * Catrina hero: on wake it runs the base setup, then sets its hero type and floating ball
 * positions. Each animation override runs the base animation and then plays a Catrina voice line.
 */
using UnityEngine;

public class Catrina : Hero
{
    /// <summary>
    /// The ball floats at y -6.8, 0.4 lower than for Agnes, while the shadow stays at -8.0, 1.2
    /// below the ball.
    /// </summary>
    private readonly Vector2 _BALL_FLOATING_POSITION        = new Vector2(2.0f, -6.8f);
    private readonly Vector2 _BALL_SHADOW_FLOATING_POSITION = new Vector2(2.0f, -8.0f);

    protected override void Awake()
    {
        base.Awake();

        HeroType                    = EHERO_TYPE.CATRINA;
        FloatingBallPosition        = _BALL_FLOATING_POSITION;
        FloatingBallShadowPosition  = _BALL_SHADOW_FLOATING_POSITION;
    }

    // ANIMATION FUNCTIONS

    #region ANIMATION

    protected override void AttackAnimation()
    {
        base.AttackAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_ATTACK, ESOUND_TYPE.FX);
    }

    protected override void ShakeItAnimation()
    {
        // Read before the base call, so the caught line plays once when the shake starts, not on
        // repeats while already shaking.
        if (CurrentAnimation != EHERO_ANIMATION.SHAKE_IT)
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_CAUGHT, ESOUND_TYPE.FX);
        }
        base.ShakeItAnimation();
    }

    protected override void PowerAnimation()
    {
        base.PowerAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_POWER, ESOUND_TYPE.FX);
    }

    protected override void SelectedAnimation()
    {
        base.SelectedAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_SELECTED, ESOUND_TYPE.FX);
    }

    protected override void VictoryAnimation()
    {
        base.VictoryAnimation();
        // Victory and unlock use the same clip.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_VICTORY_UNLOCKED, ESOUND_TYPE.FX);
    }

    protected override void UnlockedAnimation()
    {
        base.UnlockedAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_VICTORY_UNLOCKED, ESOUND_TYPE.FX);
    }

    protected override void MissionFailedSound()
    {
        // Plays only the sound; the base method is not called.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_MISSION_FAILED, ESOUND_TYPE.FX);
    }

    #endregion

}
