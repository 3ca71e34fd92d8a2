/*
 * The state of a story level, owned by its LevelManager. One object for the whole level: a change
 * of state (from the manager, the UI or a storyboard step) takes effect at once and the manager
 * announces it with LevelManager.EventNewLevelState. A level starts in INITIALIZING.
 */
public class LevelState
{
	public ELEVEL_STATE StateType { get; private set; }

	private readonly LevelManager _levelManager;

	public LevelState(LevelManager levelManager)
	{
		_levelManager = levelManager;
		StateType = ELEVEL_STATE.INITIALIZING;
	}

	public void ChangeState(ELEVEL_STATE newState)
	{
		ELEVEL_STATE previousState = StateType;
		StateType = newState;

		_levelManager.StateChanged(previousState, newState);
	}
}
