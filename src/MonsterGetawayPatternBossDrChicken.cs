/// <summary>
/// Dr.Chicken: a hit does not stop it; it goes back to Move and runs on along the leg its
/// MovePhase names.
/// </summary>
public class MonsterGetawayPatternBossDrChicken : MonsterGetawayPattern
{
	public MonsterGetawayPatternBossDrChicken() { }

	public override void EnterAction()
	{
		owner.SetCurrentState(ePawnState.Move, false);
	}

	public override void DoingAction()
	{
	}

	public override void ExitAction()
	{
	}
}
