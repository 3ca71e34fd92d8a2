/*
 * Base of the hero's state machine: each state keeps its hero and its type. ChangeState and Start
 * return the state that should become current, and by default both return this, so a request a
 * state does not handle is ignored.
 */
using UnityEngine;

public class HeroState  
{
    #region Protected variables
    protected Hero _hero;
    #endregion

    #region Public properties
    public EHERO_STATE StateType { get; private set; }
    #endregion

    #region Constructors
    public HeroState(Hero hero, EHERO_STATE state)
    {
        _hero = hero;
        StateType = state;
    }
    #endregion

    #region Virtual methods
    public virtual HeroState ChangeState(EHERO_STATE newState)
    {
        HeroState nextState = this;

        return nextState;
    }

    public virtual HeroState Start()
    {
        HeroState nextState = this;

        return nextState;
    }

    /// <summary>
    /// Receives finished tk2d animation clips. It does nothing unless a state overrides it, as the
    /// power state does.
    /// </summary>
    public virtual void AnimationCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip)
    {

    }
    #endregion
}
