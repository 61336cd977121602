/// <summary>
/// One state of a pawn's state machine. Pawn calls Enter when the state begins, Doing every fixed
/// step while it lasts, and Exit when it ends.
/// </summary>
public abstract class FSMState
{
	protected Pawn owner;

	public abstract void Enter();

	public abstract void Doing();

	public abstract void Exit();
}
