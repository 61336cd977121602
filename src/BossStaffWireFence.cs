/*
 * Builds the fence's state machine from five pawn states, each set up so the fence stays in place.
 * The death state is handed the MIC, so listeners on OnEnterDeathState hear when the fence dies.
 */
using System.Collections.Generic;

/// <summary>
/// A wire fence Dr.Chicken puts around himself: it stands still, shrugs hits off in place and tells
/// OnEnterDeathState when it breaks.
/// </summary>
public class BossStaffWireFence : Monster
{
	/// <summary>
	/// Only the death state gets this MIC; outside code sees just its Broadcaster through
	/// OnEnterDeathState.
	/// </summary>
	private Broadcaster.MIC onEnterDeathStateMIC = new Broadcaster.MIC();

	public Broadcaster OnEnterDeathState { get { return onEnterDeathStateMIC.Broadcaster; } }

	protected override void createMonsterStates()
	{
		List<ePawnState> stateList = new List<ePawnState>()
		{
			ePawnState.Spawn,
			ePawnState.Move,
			ePawnState.Idle,
			ePawnState.Getaway,
			ePawnState.Death
		};

		foreach (ePawnState state in stateList)
		{
			StateList.Add(state, createFenceState(state));
		}
	}

	/// <summary>
	/// A state missing from the switch comes back null, and that null is still added to StateList.
	/// </summary>
	private FSMState createFenceState(ePawnState state)
	{
		FSMState ret = null;

		switch (state)
		{
			case ePawnState.Spawn:		ret = new MonsterStateSpawn(this, eMonsterSpawnType.CenterSpawn_NoMove); break;
			case ePawnState.Move:		ret = new MonsterStateMove(this, eMonsterMoveType.NoMove); break;
			case ePawnState.Idle:		ret = new MonsterStateIdle(this); break;
			case ePawnState.Getaway:	ret = new MonsterStateGetaway(this, eMonsterGetawayType.Stand); break;
			case ePawnState.Death:		ret = new MonsterStateDeath(this, eMonsterDeathType.BossStaffFence, onEnterDeathStateMIC); break;
		}

		return ret;
	}
}
