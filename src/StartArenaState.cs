/*
 * The state a new arena game begins in: NONE (so the UI tells a fresh start from a restart), then
 * START, then INITIALIZING while the manager resets the arena. The countdown (COUNTDOWN) or, when a
 * storyboard skips it, PLAYING follows from there.
 */
public class StartArenaState : ArenaState
{
	public StartArenaState() : base(EARENA_STATE.NONE) { }

	public override ArenaState Start()
	{
		ChangeState(EARENA_STATE.START);

		return ChangeState(EARENA_STATE.INITIALIZING);
	}
}
