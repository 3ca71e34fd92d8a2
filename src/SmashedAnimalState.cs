/// <summary>
/// Entered when an animal is smashed. If its behaviors block smashes, Start returns the current
/// state, so the caller's transition does nothing. Otherwise it plays the death sound, smashes the
/// animal and finishes the base start.
/// </summary>
public class SmashedAnimalState : AnimalState
{
	public SmashedAnimalState(Animal animal) : base(animal, EANIMAL_STATE.SMASHED) { }

	public override AnimalState Start()
	{
		if (_animal.BehaviorsData.BlockSmashes)
		{
			return _animal.CurrentState;
		}
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ANIMALS_DEATH, ESOUND_TYPE.FX);
		_animal.Smash();
		
		return base.Start();
	}
}
