/// <summary>
/// Headhunter: at each HP phase it shoves every zombie on the field to the wall and stands;
/// otherwise it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossHeadhunter : MonsterGetawayPatternBossPhase
{
	public MonsterGetawayPatternBossHeadhunter() { }

	protected override void EnterBossAction()
	{
		BossHeadhunter boss = owner as BossHeadhunter;

		if (!boss.PhaseMgr.IsActivePhase(boss))
		{
			Flee();
			return;
		}

		boss.PhaseMgr.UpdateUsedPhase();
		if (boss.PushWholeZombiesToWall())
		{
			boss.PlayPushZombieFX();
			App.Instance.Sound.Fx.Play(eSFXType.Battle, "Battle_Boss_PushZombie", 0f, false);
		}
		owner.SetCurrentState(ePawnState.Idle, false);
	}
}
