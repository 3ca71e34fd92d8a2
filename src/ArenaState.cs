/*
 * The state of an arena game, owned by its ArenaManager (as LevelState is a level's): one object for
 * the whole game. A change of state takes effect at once; ArenaManager.StateChanged announces it
 * while this object still holds the previous state, and the object comes back so that the manager
 * keeps it.
 */
public class ArenaState
{
	public EARENA_STATE StateType { get; private set; }

	public ArenaState(EARENA_STATE stateType)
	{
		StateType = stateType;
	}

	public virtual ArenaState Start()
	{
		return this;
	}

	public ArenaState ChangeState(EARENA_STATE newState)
	{
		ArenaManager.GetInstance().StateChanged(newState);
		StateType = newState;

		return this;
	}
}
