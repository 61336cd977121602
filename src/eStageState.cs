/// <summary>
/// Stage moments handed to Monster.OnStageChange; Ready shows the monster and starts its spawn.
/// </summary>
public enum eStageState
{
	Ready,
}
