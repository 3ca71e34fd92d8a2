/*
 * Agnes hero: on wake it runs the base setup, then sets its hero type and floating ball positions
 * and registers one video. Each animation override runs the base animation first and then plays an
 * Agnes voice line.
 */
using UnityEngine;

public class Agnes : Hero
{
    /// <summary>
    /// While floating, the ball sits at x 3.0, y -6.4; its shadow stays at the same x, 1.6 lower at
    /// y -8.0.
    /// </summary>
    private readonly Vector2 _BALL_FLOATING_POSITION        = new Vector2(3.0f, -6.4f);
    private readonly Vector2 _BALL_SHADOW_FLOATING_POSITION = new Vector2(3.0f, -8.0f);

    protected override void Awake()
    {
        base.Awake();

        HeroType                    = EHERO_TYPE.AGNES;
        FloatingBallPosition        = _BALL_FLOATING_POSITION;
        FloatingBallShadowPosition  = _BALL_SHADOW_FLOATING_POSITION;

        Videos.Add("Agnes Video 1");
    }

    // ANIMATION FUNCTIONS

    #region ANIMATION

    protected override void AttackAnimation()
    {
        base.AttackAnimation();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_AGNES_ATTACK, ESOUND_TYPE.FX);
    }

    protected override void ShakeItAnimation()
    {
        // Read before the base call, so it sees the animation from before this call: the caught
        // line plays when the shake starts and not on repeated calls while already shaking.
        if(CurrentAnimation != EHERO_ANIMATION.SHAKE_IT)
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_AGNES_CAUGHT, ESOUND_TYPE.FX);
        }
        base.ShakeItAnimation();
    }

    protected override void PowerAnimation()
    {
        base.PowerAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_AGNES_POWER, ESOUND_TYPE.FX);
    }

    protected override void SelectedAnimation()
    {
        base.SelectedAnimation();

        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_AGNES_SELECTED, ESOUND_TYPE.FX);
    }

    protected override void VictoryAnimation()
    {
        base.VictoryAnimation();

        // Victory and unlock share one voice clip.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_AGNES_VICTORY_UNLOCKED, ESOUND_TYPE.FX);
    }

    protected override void UnlockedAnimation()
    {
        base.UnlockedAnimation();

        SmashTime_SoundManager.GetInstance().Play( ESOUND.VO_AGNES_VICTORY_UNLOCKED, ESOUND_TYPE.FX );
    }

    protected override void MissionFailedSound()
    {
        // No base call here, so only the voice line plays.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_AGNES_MISSION_FAILED, ESOUND_TYPE.FX);
    }

    #endregion

}
