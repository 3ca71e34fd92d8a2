/*
 * Idle state that can switch to moving or smashed.
 */
using UnityEngine;

public class IdleAnimalState : AnimalState
{

	public IdleAnimalState(Animal animal) : base(animal, EANIMAL_STATE.IDLE)
	{

	}

    /// <summary>
    /// MOVE and SMASHED build and start a new state for the caller to keep, and any other request
    /// returns this idle state unchanged.
    /// </summary>
    public override AnimalState ChangeState(EANIMAL_STATE newState)
    {
        var newAnimalState = base.ChangeState(newState);
        switch (newState)
        {
            case EANIMAL_STATE.MOVE:
                newAnimalState = new MoveAnimalState(_animal).Start();
                break;
            case EANIMAL_STATE.SMASHED:
                newAnimalState = new SmashedAnimalState(_animal).Start();
                break;
        }
        return newAnimalState;
    }
}
