/// <summary>
/// States of a pawn's state machine; Pawn.StateList maps each to its FSMState. None is 0, the
/// state of a pawn that has not been started.
/// </summary>
public enum ePawnState
{
	None,
	Spawn,
	Idle,
	Move,
	Getaway,
	Death,
	Launch,
	Roll,
	Wakeup,
	StageClose,

	Lobby_Create,
	Lobby_Stroll,
	Lobby_Picked,
	Lobby_Sacrif,

	/// <summary>
	/// Another name for Death (UIAttackCount watches for it), so both names mean the same state.
	/// </summary>
	Dead = Death,
}
