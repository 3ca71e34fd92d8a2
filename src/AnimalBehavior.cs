/*
 * Base for behaviors an animal can run at a waypoint. CheckBehavior decides whether a waypoint
 * applies. Start and Stop toggle IsActive and fire the optional START and STOP callbacks. Update
 * and Reset are empty hooks for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalBehavior  {

    public const double POSITION_TOLERANCE = 0.05f;

    protected Animal _animal;
	protected Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, System.Action> _callbacks;

    public AnimalBehavior(Animal animal, EANIMAL_BEHAVIOR behavior, Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, System.Action> callbacks)
    {
        BehaviorType = behavior;
        _animal = animal;
        _callbacks = callbacks;
    }

    public EANIMAL_BEHAVIOR BehaviorType { get; private set; }
    public bool IsActive { get; private set; }

    public virtual void Start()
    {
        IsActive = true;
        // Callbacks are optional, so a null map or a missing trigger just skips the call.
        if (_callbacks != null && _callbacks.ContainsKey(EANIMAL_BEHAVIOR_TRIGGERS.START))
        {
            _callbacks[EANIMAL_BEHAVIOR_TRIGGERS.START]();
        }
    }

    public virtual void Stop()
    {
        // This guard makes Stop fire STOP at most once per Start.
        if (IsActive == false) return;
        IsActive = false;
        if (_callbacks != null && _callbacks.ContainsKey(EANIMAL_BEHAVIOR_TRIGGERS.STOP))
        {
            _callbacks[EANIMAL_BEHAVIOR_TRIGGERS.STOP]();
        }
    }

    public virtual void Update(float deltaTime)
    {

    }

    public virtual void Reset()
    {

    }

    public virtual bool CheckBehavior(Waypoint waypoint)
    {
        return false;
    }


}
