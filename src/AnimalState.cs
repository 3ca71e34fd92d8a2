/*
 * Base animal state: Start and ChangeState return the current instance, so any transition a
 * subclass doesn't handle keeps the caller's state.
 */
using UnityEngine;


public class AnimalState  {

protected Animal _animal;

	public AnimalState(Animal animal, EANIMAL_STATE state)
	{
        StateType = state;
        _animal = animal;
	}

    public EANIMAL_STATE StateType { get; private set; }

    public virtual AnimalState ChangeState(EANIMAL_STATE newState)
    {
        return this;
    }

    public virtual AnimalState Start()
    {
        return this;
    }

    public virtual void Update (float deltaTime)
	{
	}
	
}
