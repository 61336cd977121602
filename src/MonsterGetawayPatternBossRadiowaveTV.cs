using UniRx;

/// <summary>
/// Radiowave TV: it never moves, so a hit only makes it stand. Its HP phases in order: the first
/// hit raises the four electric towers; the next two phases shock the whole field (every idle or
/// walking zombie spends one attack, and then all are blown to the bottom wall) while hits cannot
/// interrupt it; the last phase pulls the towers down and turns the TV into the Super Star, which
/// takes its place on the monster list.
/// </summary>
public class MonsterGetawayPatternBossRadiowaveTV : MonsterGetawayPattern
{
	public MonsterGetawayPatternBossRadiowaveTV() { }

	public override void EnterAction()
	{
		BossRadiowaveTV boss = owner as BossRadiowaveTV;
		BossBasicPhaseManager phaseMgr = boss.PhaseMgr;

		if (!phaseMgr.IsActivePhase(boss))
		{
			owner.SetCurrentState(ePawnState.Idle, false);
			return;
		}

		int phaseIndex = phaseMgr.phaseList.IndexOf(phaseMgr.ActivatePhase);
		phaseMgr.UpdateUsedPhase();

		if (phaseIndex == 0)
		{
			boss.CreateElectricTower();
			owner.SetCurrentState(ePawnState.Idle, false);
		}
		else if (phaseIndex < phaseMgr.phaseList.Count - 1)
		{
			boss.IsActiveWholeElectric = true;
			boss.PlayWholeElectricFX(CommonResources.PlayCenter);
			boss.PlayWholeElctricSoundFX();
			boss.SetZombieElectricState();

			Observable.FromCoroutine(boss.AttackWholeZomibe).Subscribe(_ =>
			{
				if (boss == null)
					return;

				boss.PushWholeZombiesToBottomWall();
				boss.IsActiveWholeElectric = false;
				if (boss.CurrentState == ePawnState.Getaway)
					boss.SetCurrentState(ePawnState.Idle, false);
			});
		}
		else
		{
			boss.ForceDestroyTowers();
			boss.TransformToRadiowaveSuperStar();
			// The hidden TV never dies; off the list, the Super Star's death can clear the stage.
			CommonResources.CurrentMonsters.Remove(boss);
		}
	}

	public override void DoingAction()
	{
	}

	public override void ExitAction()
	{
	}
}
