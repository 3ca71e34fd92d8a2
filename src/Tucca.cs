/*
 * Gives the Hero base class the TUCCA hero's setup and voice. After the base setup, Awake sets the
 * hero type and the offsets of the floating ball and its shadow. Each animation override then adds
 * a voice line, played as an FX sound through the SmashTime_SoundManager singleton.
 */
using UnityEngine;

public class Tucca : Hero
{
    // Not given by the code: the ball floats where it does for Aniki Bobo.
    private readonly Vector2 _BALL_FLOATING_POSITION        = new Vector2(2.0f, -6.4f);
    private readonly Vector2 _BALL_SHADOW_FLOATING_POSITION = new Vector2(2.0f, -8.0f);

    protected override void Awake()
    {
        // The assignments below come after base.Awake, so they replace anything the base setup put
        // in these properties.
        base.Awake();

        HeroType                    = EHERO_TYPE.TUCCA;
        FloatingBallPosition        = _BALL_FLOATING_POSITION;
        FloatingBallShadowPosition  = _BALL_SHADOW_FLOATING_POSITION;
    }

    #region ANIMATION

    protected override void AttackAnimation()
    {
        base.AttackAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_TUCCA_ATTACK, ESOUND_TYPE.FX);
    }

    protected override void ShakeItAnimation()
    {
        // This test runs before the base call, so the caught line plays only if CurrentAnimation
        // is not already SHAKE_IT when the call is made.
        if (CurrentAnimation != EHERO_ANIMATION.SHAKE_IT)
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_TUCCA_CAUGHT, ESOUND_TYPE.FX);
        }
        base.ShakeItAnimation();
    }

    protected override void PowerAnimation()
    {
        base.PowerAnimation();
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_TUCCA_POWER, ESOUND_TYPE.FX);
    }

    protected override void SelectedAnimation()
    {
        base.SelectedAnimation();

        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_TUCCA_SELECTED, ESOUND_TYPE.FX);
    }

    protected override void VictoryAnimation()
    {
        base.VictoryAnimation();

        SmashTime_SoundManager.GetInstance().Play( ESOUND.VO_TUCCA_VICTORY_UNLOCKED, ESOUND_TYPE.FX );
    }

    protected override void UnlockedAnimation()
    {
        base.UnlockedAnimation();

        // This uses the same clip as VictoryAnimation, so both events play one shared voice line.
        SmashTime_SoundManager.GetInstance().Play( ESOUND.VO_TUCCA_VICTORY_UNLOCKED, ESOUND_TYPE.FX );
    }

    protected override void MissionFailedSound()
    {
        // Unlike the animation overrides, this one calls no base method and only plays the
        // mission-failed clip.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_TUCCA_MISSION_FAILED, ESOUND_TYPE.FX);
    }

    #endregion
}
