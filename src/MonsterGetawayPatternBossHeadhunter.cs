/// <summary>
/// Headhunter: at each HP phase it shoves every zombie on the field to the wall and stands;
/// otherwise it flees like a plain monster.
/// </summary>
public class MonsterGetawayPatternBossHeadhunter : MonsterGetawayPatternNormal
{
	private bool fleeing;

	public MonsterGetawayPatternBossHeadhunter() { }

	public override void EnterAction()
	{
		BossHeadhunter boss = owner as BossHeadhunter;

		fleeing = !boss.PhaseMgr.IsActivePhase(boss);
		if (fleeing)
		{
			base.EnterAction();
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

	public override void DoingAction()
	{
		if (fleeing)
			base.DoingAction();
	}

	public override void ExitAction()
	{
		if (fleeing)
			base.ExitAction();
	}
}
