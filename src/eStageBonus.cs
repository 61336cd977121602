/// <summary>
/// Kinds of stage bonus item: MonsterAllDead kills every monster; AttackUp and SpeedUp raise
/// CommonResources.StageItemBonusAttackRatio and StageItemBonusSpeedRatio.
/// </summary>
public enum eStageBonus
{
	MonsterAllDead,
	AttackUp,
	SpeedUp,
}
