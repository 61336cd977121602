/// <summary>
/// For monsters that stay where they are: a move hands straight back to Idle.
/// </summary>
public class MonsterMovePatternNoMove : MonsterMovePattern
{
	public MonsterMovePatternNoMove()
	{
	}

	public override void EnterAction()
	{
		owner.SetCurrentState(ePawnState.Idle, false);
	}

	public override void DoingAction()
	{
	}

	public override void ExitAction()
	{
	}
}
