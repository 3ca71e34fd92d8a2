/// <summary>
/// The state of a moving animal. Only IDLE and SMASHED replace the base result. A blocked smash
/// gives back the current state, so the animal stays in this state.
/// </summary>
public class MoveAnimalState : AnimalState
{
	public MoveAnimalState(Animal animal) : base(animal, EANIMAL_STATE.MOVE) { }

	public override AnimalState ChangeState(EANIMAL_STATE newState)
	{
		AnimalState state = base.ChangeState(newState);
		
		switch (newState)
		{
			case EANIMAL_STATE.IDLE:
				state = new IdleAnimalState(_animal).Start();
				break;
			case EANIMAL_STATE.SMASHED:
				state = new SmashedAnimalState(_animal).Start();
				break;
		}
		return state;
	}
}
