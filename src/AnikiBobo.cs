/*
 * AnikiBobo hero: wakes with its own type and floating ball positions, and plays its voice lines
 * over the base animations. Its attack differs from the base: in the SHOOT state it plays a second
 * attack clip itself instead of the base attack.
 */
using UnityEngine;

public class AnikiBobo : Hero
{
    /// <summary>
    /// Clip name used only for attacks made in the SHOOT state.
    /// </summary>
    protected const string _ATTACK_ANIMATION2 = "Attack2";

    private readonly Vector2 _BALL_FLOATING_POSITION        = new Vector2(2.0f, -6.4f);
    private readonly Vector2 _BALL_SHADOW_FLOATING_POSITION = new Vector2(2.0f, -8.0f);

    protected override void Awake()
    {
        base.Awake();

        HeroType                    = EHERO_TYPE.ANIKI_BOBO;
        FloatingBallPosition        = _BALL_FLOATING_POSITION;
        FloatingBallShadowPosition  = _BALL_SHADOW_FLOATING_POSITION;
    }

    // ANIMATION FUNCTIONS

    #region ANIMATION

    protected override void AttackAnimation()
    {
        // This branch plays Attack2 directly, so it must also set CurrentAnimation itself and hand
        // the current state's completion handler to the animator, which then runs that handler
        // when Attack2 ends.
        if(CurrentState.StateType == EHERO_STATE.SHOOT)
        {
            _animator.Play(_ATTACK_ANIMATION2);
            CurrentAnimation = EHERO_ANIMATION.ATTACK;

            _animator.AnimationCompleted = CurrentState.AnimationCompleted;
        }
        else
        {
            base.AttackAnimation();
        }          

        // Plays in both branches, after the clip has started.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_ANIKIBOBO_ATTACK, ESOUND_TYPE.FX);
    }

    protected override void ShakeItAnimation()
    {
        // Checked before the base call, so the caught line plays only when the shake begins, not
        // on every repeated call.
        if (CurrentAnimation != EHERO_ANIMATION.SHAKE_IT)
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_ANIKIBOBO_CAUGHT, ESOUND_TYPE.FX);
        }
        base.ShakeItAnimation();
    }

    protected override void PowerAnimation()
    {
        base.PowerAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_ANIKIBOBO_POWER, ESOUND_TYPE.FX);
    }

    protected override void SelectedAnimation()
    {
        base.SelectedAnimation();

        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_ANIKIBOBO_SELECTED, ESOUND_TYPE.FX);
    }

    protected override void VictoryAnimation()
    {
        base.VictoryAnimation();

        SmashTime_SoundManager.GetInstance().Play( ESOUND.VO_ANIKIBOBO_VICTORY_UNLOCKED, ESOUND_TYPE.FX );
    }

    protected override void UnlockedAnimation()
    {
        base.UnlockedAnimation();

        // Same clip as the victory line.
        SmashTime_SoundManager.GetInstance().Play( ESOUND.VO_ANIKIBOBO_VICTORY_UNLOCKED, ESOUND_TYPE.FX );
    }

    protected override void MissionFailedSound()
    {
        // Sound only, with no base call.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_ANIKIBOBO_MISSION_FAILED, ESOUND_TYPE.FX);
    }

    #endregion

}
