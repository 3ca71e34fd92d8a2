/// <summary>
/// The first state of an animal. Start launches the behavior chosen as BehaviorsData.StartBehavior
/// and returns itself without calling base.Start. The IDLE and SMASHED transitions follow the same
/// rules as in the move state.
/// </summary>
public class StartAnimalState : AnimalState
{
	public StartAnimalState(Animal animal) : base(animal, EANIMAL_STATE.START) { }
	
	public EnemyBehavior StartBehavior { get; private set; }
	
	public override AnimalState Start()
	{
		_animal.BehaviorsData.Behaviors[_animal.BehaviorsData.StartBehavior].Start();
		
		return this;
	}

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
