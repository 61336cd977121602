/*
 * Drives a monster's move state by handing Enter, Doing and Exit to a movement strategy chosen in
 * the constructor from eMonsterMoveType. Each nested strategy picks a target on entry. It then
 * moves the owner either by stepping the transform along FaceDir every frame or by a LeanTween
 * tween, and ends the move by switching the owner to Idle on arrival or when the tween completes.
 * Several strategies count the zombies inside a cached list of battlefield regions and head for an
 * empty or least crowded one. Values stored on the boss, such as a move phase, visibility or move
 * type, decide what each entry does.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;
using UniRx;

public class MonsterStateMove : FSMState
{
	/// <summary>
	/// Created once per state object and reused on every entry, so anything a strategy caches, such
	/// as a region list or Headhunter's range, carries over between moves.
	/// </summary>
	private MonsterMovePattern movePattern;
	
	
	/// <summary>
	/// Uses the Normal strategy. CacheValues must run before any hook so that owner, fence and
	/// center are set.
	/// </summary>
	public MonsterStateMove(Monster _owner)
	{
		owner = _owner;
		
		movePattern = new MonsterMovePatternNormal();
		movePattern.CacheValues(_owner);
	}

	
	/// <summary>
	/// _type must match one of the cases, or movePattern stays null when CacheValues is called.
	/// DrChicken alone takes the owner in its constructor because it casts it there.
	/// </summary>
	public MonsterStateMove(Monster _owner, eMonsterMoveType _type)
	{
		owner = _owner;
		
		switch(_type)
		{
			case eMonsterMoveType.GhostInBossStage:		movePattern = new MonsterMovePatternGhostInBossStage(); break;
			case eMonsterMoveType.NoMove:				movePattern = new MonsterMovePatternNoMove(); break;
			
			case eMonsterMoveType.BossSlow:				movePattern = new MonsterMovePatternBossSlow(); break;
			case eMonsterMoveType.BossHeadhunter:		movePattern = new MonsterMovePatternHeadhunter(); break;
			case eMonsterMoveType.BossDrChicken:		movePattern = new MonsterMovePatternBossDrChicken(_owner); break;
			case eMonsterMoveType.BossRedHood:			movePattern = new MonsterMovePatternBossRedHood(); break;
			case eMonsterMoveType.BossNightmareBurn:	movePattern = new MonsterMovePatternBossNightmareBurn(); break;
			case eMonsterMoveType.BossNightmareBurnOut:	movePattern = new MonsterMovePatternBossNightmareBurnOut(); break;
			case eMonsterMoveType.BossSeimei:			movePattern = new MonsterMovePatternBossSeimei(); break;
			case eMonsterMoveType.BossPrince:			movePattern = new MonsterMovePatternBossPrince(); break;
			
			case eMonsterMoveType.Normal:				movePattern = new MonsterMovePatternNormal(); break;
		}
		
		movePattern.CacheValues(_owner);
	}
	
	
	public override void Enter()
	{
		// The animator flag is raised before the strategy's entry hook, which may switch the owner
		// straight back to Idle, as DrChicken's Idle phase does.
		owner.Animator.SetBool("IsMove", true);
		
		movePattern.EnterAction();
	}

	
	public override void Doing()
	{
		movePattern.DoingAction();
	}

	
	public override void Exit()
	{
		movePattern.ExitAction();
	}
	
	
	/// <summary>
	/// 멈춘상태에서 하나 골라서 조금만 움직이고 멈춘다.
	/// </summary>
	public class MonsterMovePatternBossSlow : MonsterMovePattern
	{
		/// <summary>
		/// Multiplier on the owner's MoveSpeed: at 0.1 this boss steps at a tenth of its normal
		/// speed.
		/// </summary>
		protected float speedDecrese = 0.1f;
		
	
		public MonsterMovePatternBossSlow()
		{
		}

		
		public override void EnterAction()
		{
			currPos = owner.transform.position;
			targetPos = owner.transform.position;
			
			// Random.value lies in [0, 1]. With aah 1.5 the x offset spans -1.5 to 1.5 and the y
			// offset spans -0.375 to 1.125, so the pick leans upward.
			targetPos.x += (Random.value - 0.5f) * 2 * aah;
			targetPos.y += (Random.value - 0.25f) * 1 * aah;
			
			float nearFence = 0.5f;
			// If the target fails the fence test with a 0.5 margin, a random point near the play
			// center (x within ±2, y within ±3) only supplies a direction. The target is then
			// placed aah units from the current position along that direction.
			if(CommonResources.IsPositionInFence(targetPos, nearFence) == false)
			{
				targetPos = centerPos;
				
				targetPos.x += (Random.value - 0.5f) * 2 * 2;
				targetPos.y += (Random.value - 0.5f) * 2 * 3;
				
				Vector2 dir = (targetPos - currPos).normalized;
				
				targetPos = currPos + dir * aah;
			}
			
			elapsedTime = 0;
			
			// FaceDir is set once here. DoingAction steers from FaceDir each frame, not from
			// targetPos.
			Vector3 moveDir = (targetPos - currPos).normalized;
			owner.SetFaceDir(moveDir);
		}
		
		
		public override void DoingAction()
		{
			elapsedTime += Time.deltaTime;
			
			Vector3 dirVec = owner.FaceDir;
			// Downward bias scaled by stage speed. With StageSpeed 2 the weight is 0.5, so FaceDir
			// (1, 0) becomes (1, -0.5), which normalizes to about (0.894, -0.447).
			float yWeight = CommonResources.StageSpeed * 0.25f;
			
			dirVec.y -= yWeight;
			dirVec.Normalize();

			Vector3 offset = dirVec * Time.deltaTime * owner.MoveSpeed * speedDecrese;
			// The sum is held in a Vector2 and assigned back, which resets the transform's z to 0
			// every frame.
			Vector2 nextPos = owner.transform.position + offset;
			
			
			owner.transform.position = nextPos;
			
			
			
			currPos = owner.transform.position;
			
			
			float dist = (targetPos - currPos).magnitude;
			// Arrival means being within 0.5 of the target. The switch to Idle ends the move.
			if(dist < 0.5f)
			{
				owner.SetCurrentState(ePawnState.Idle, false);
			}
		}

		
		public override void ExitAction()
		{
		}
	}
	
	
	
	
	public class MonsterMovePatternHeadhunter : MonsterMovePattern
	{
		/// <summary>
		/// Steps at 0.7 of MoveSpeed. The stepping is otherwise the same as BossSlow's.
		/// </summary>
		private float speedDecrese = 0.7f;
		
	
		public MonsterMovePatternHeadhunter()
		{
		}

		
		public override void EnterAction()
		{
			// Overwrites the inherited 1.5 on every entry. The x offset then spans ±2.5, the y
			// offset -0.625 to 1.875, and a fallback target lies 2.5 units away.
			aah = 2.5f;
			
			currPos = owner.transform.position;
			targetPos = owner.transform.position;
			
			targetPos.x += (Random.value - 0.5f) * 2 * aah;
			targetPos.y += (Random.value - 0.25f) * 1 * aah;
			
			float nearFence = 0.5f;
			if(CommonResources.IsPositionInFence(targetPos, nearFence) == false)
			{
				targetPos = centerPos;
				
				targetPos.x += (Random.value - 0.5f) * 2 * 2;
				targetPos.y += (Random.value - 0.5f) * 2 * 3;
				
				Vector2 dir = (targetPos - currPos).normalized;
				
				targetPos = currPos + dir * aah;
			}
			
			elapsedTime = 0;
			
			Vector3 moveDir = (targetPos - currPos).normalized;
			owner.SetFaceDir(moveDir);
		}
		
		
		public override void DoingAction()
		{
			elapsedTime += Time.deltaTime;
			
			Vector3 dirVec = owner.FaceDir;
			float yWeight = CommonResources.StageSpeed * 0.25f;
			
			dirVec.y -= yWeight;
			dirVec.Normalize();

			Vector3 offset = dirVec * Time.deltaTime * owner.MoveSpeed * speedDecrese;
			Vector2 nextPos = owner.transform.position + offset;
			
			
			owner.transform.position = nextPos;
			
			
			
			currPos = owner.transform.position;
			
			
			float dist = (targetPos - currPos).magnitude;
			if(dist < 0.5f)
			{
				owner.SetCurrentState(ePawnState.Idle, false);
			}
		}

		
		public override void ExitAction()
		{
		}
	}
	
	
	/// <summary>
	/// Follows a phase stored on the boss. Entry reads drChicken.MovePhase to choose a target, and
	/// arrival advances the phase for the next entry.
	/// </summary>
	public class MonsterMovePatternBossDrChicken : MonsterMovePattern
	{
		BossDrChicken drChicken;
		
		
		public MonsterMovePatternBossDrChicken(Monster mon)
		{
			// The owner must be a BossDrChicken, because every hook reads MovePhase from this cast
			// result.
			drChicken = mon as BossDrChicken;
		}
		
		
		public override void EnterAction()
		{
			elapsedTime = 0;
			
			// The Idle phase faces a random side and hands control back to Idle without moving.
			if(BossDrChicken.MoveType.Idle == drChicken.MovePhase)
			{
				Vector2 lookDirect = (Random.value < 0.5f) ? Vector2.left : Vector2.right;
				owner.SetFaceDir(lookDirect);
				owner.SetCurrentState(ePawnState.Idle, false);
			}
			else if(BossDrChicken.MoveType.RunTop == drChicken.MovePhase)
			{
				// Subtracting the collider radius puts the circle's center one radius below
				// fence.w.
				float radius = owner.GetComponent<CircleCollider2D>().radius;
				setMovementInfo(new Vector3(CommonResources.PlayCenter.x, CommonResources.PlayFence.w - radius));
				owner.SetFaceDir((targetPos - currPos).normalized);
			}
			else if(BossDrChicken.MoveType.RunLeft == drChicken.MovePhase)
			{
				float radius = owner.GetComponent<CircleCollider2D>().radius;
				// RunLeft and RunRight use fence.x and fence.y as the target x, at the same height
				// as the top run.
				setMovementInfo(new Vector3(CommonResources.PlayFence.x, CommonResources.PlayFence.w - radius));
				owner.SetFaceDir((targetPos - currPos).normalized);
			}
			else if(BossDrChicken.MoveType.RunRight == drChicken.MovePhase)
			{
				float radius = owner.GetComponent<CircleCollider2D>().radius;
				setMovementInfo(new Vector3(CommonResources.PlayFence.y, CommonResources.PlayFence.w - radius));
				owner.SetFaceDir((targetPos - currPos).normalized);
			}
		}
		
		
		public override void DoingAction()
		{
			if(BossDrChicken.MoveType.Idle == drChicken.MovePhase)
			{
			}
			else if(BossDrChicken.MoveType.RunTop == drChicken.MovePhase)
			{
				// Runs advance at a fixed 2 units per second. They ignore MoveSpeed and the
				// stage-speed bias the other patterns add.
				doMove(2f, BossDrChicken.MoveType.RunLeft);
			}
			else if(BossDrChicken.MoveType.RunLeft == drChicken.MovePhase)
			{
				doMove(2f, BossDrChicken.MoveType.RunRight);
			}
			else if(BossDrChicken.MoveType.RunRight == drChicken.MovePhase)
			{
				// RunRight leads back to RunLeft, so after the first top run the boss shuttles
				// between the two sides.
				doMove(2f, BossDrChicken.MoveType.RunLeft);
			}
		}

		
		public override void ExitAction()
		{
		}
		
		
		/// <summary>
		/// The parameter shadows the field, so this.targetPos is required. The Vector3's z is
		/// dropped on assignment.
		/// </summary>
		private void setMovementInfo(Vector3 targetPos)
		{
			currPos = owner.transform.position;
			this.targetPos = targetPos;
		}
		
		
		/// <summary>
		/// Steps along the FaceDir set at entry. On arrival the owner goes Idle and the boss's
		/// phase becomes nextMoveType, which the next entry uses to pick its target.
		/// </summary>
		private void doMove(float moveSpeed, BossDrChicken.MoveType nextMoveType)
		{
			elapsedTime += Time.deltaTime;
			
			Vector3 dirVec = owner.FaceDir;
			Vector3 offset = dirVec * Time.deltaTime * moveSpeed;
			Vector2 nextPos = owner.transform.position + offset;
			
			
			owner.transform.position = nextPos;
			
			
			
			currPos = owner.transform.position;
			
			
			float dist = (targetPos - currPos).magnitude;
			if(dist < 0.5f)
			{
				owner.SetCurrentState(ePawnState.Idle, false);
				drChicken.MovePhase = nextMoveType;
			}
		}
	}
	
	
	/// <summary>
	/// Dashes by tween to an empty or least crowded region when zombies are present, and otherwise
	/// to a random nearby point.
	/// </summary>
	public class MonsterMovePatternBossRedHood : MonsterMovePattern
	{
		/// <summary>
		/// moveRange bounds free moves. moveDuration is the tween length in seconds.
		/// </summary>
		private float moveRange = 3f;
		private float moveDuration = 1f;
		/// <summary>
		/// Fetched on first entry and then kept. Later entries clear each region's zombie list so
		/// counts from the previous move don't add up.
		/// </summary>
		private List<BattleFieldRegion> battleFiledRegions;
		
		public MonsterMovePatternBossRedHood()
		{
		}
		
		
		public override void EnterAction()
		{
			BossRedHood redhood = owner as BossRedHood;

			currPos = owner.transform.position;
			targetPos = owner.transform.position;

			if(battleFiledRegions == null)
			{
				battleFiledRegions = CommonResources.GetMoveRegionList();
			}
			else
			{
				battleFiledRegions.ForEach(region => region.regionInZombie.Clear());
			}

			List<Zombie> availableZombies = CommonResources.GetZombieOnBattleField();
			// A null or empty zombie list falls back to a free move.
			if(availableZombies != null && availableZombies.Count != 0)
			{
				regionMove(battleFiledRegions, availableZombies);
			}
			else freeMoveInFence();
			
			elapsedTime = 0;
			// The collider is turned back on only in the completion callback, after its null and
			// Death checks.
			owner.GetComponent<CircleCollider2D>().enabled	= false;
			redhood.PlayMoveFx(redhood.transform.position);
			LeanTween.move(owner.gameObject, targetPos, moveDuration).setEase(LeanTweenType.easeInOutExpo).
				setOnComplete (()=>{
					if(owner == null) { return; }
					if(owner.CurrentState == ePawnState.Death) { return; }
					owner.GetComponent<CircleCollider2D>().enabled	= true;
					owner.SetCurrentState(ePawnState.Idle, false);
					owner.StateDuration = 2f;
				});
		}
		
		
		public override void DoingAction()
		{
			elapsedTime += Time.deltaTime;
			
			// Face Dir
			owner.FaceDir.Normalize();
			// The tween moves the transform while currPos stays at the start, so this keeps
			// FaceDir on the start-to-target line.
			owner.SetFaceDir((targetPos - currPos).normalized);
		}

		
		public override void ExitAction()
		{
		}
		
		
		/// <summary>
		/// Same scheme as BossSlow with moveRange 3. The x offset spans ±3 and the y offset -0.75
		/// to 2.25 from the current position, and a fallback target lies 3 units toward a random
		/// point near the center.
		/// </summary>
		private void freeMoveInFence()
		{
			targetPos.x += (Random.value - 0.5f) * 2 * moveRange;
			targetPos.y += (Random.value - 0.25f) * 1 * moveRange;
			
			float nearFence = 0.5f;
			if(CommonResources.IsPositionInFence(targetPos, nearFence) == false)
			{
				targetPos = centerPos;
				
				targetPos.x += (Random.value - 0.5f) * 2 * 2;
				targetPos.y += (Random.value - 0.5f) * 2 * 3;
				
				Vector2 dir = (targetPos - currPos).normalized;
				
				targetPos = currPos + dir * moveRange;
			}
			
			owner.SetFaceDir((targetPos - currPos).normalized);
		}
		
		
		/// <summary>
		/// Counts the zombies strictly inside each region; one on a boundary counts for none.
		/// Regions are sorted ascending by count, then a random empty region is picked, or the
		/// first after sorting if none is empty. Example: counts 2, 0, 1, 0 give a random pick
		/// between the two empty regions. Counts 3, 1, 2 sort to 1, 2, 3, and the region with one
		/// zombie is chosen.
		/// </summary>
		private void regionMove(List<BattleFieldRegion> regionList, List<Zombie> availableZombies)
		{
			for(int i = 0; i < regionList.Count; i++)
			{
				for(int j = 0; j < availableZombies.Count; j++)
				{
					if(availableZombies[j].transform.position.x <= regionList[i].MinX ||
						availableZombies[j].transform.position.x >= regionList[i].MaxX ||
						availableZombies[j].transform.position.y <= regionList[i].MinY ||
						availableZombies[j].transform.position.y >= regionList[i].MaxY )
						continue;
					
					regionList[i].regionInZombie.Add(availableZombies[j]);
				}
			}

			// Sorts the cached list in place, so its order persists into later calls. List.Sort is
			// not stable, so ties may change order.
			regionList.Sort((x, y) => {
				if(x.regionInZombie.Count < y.regionInZombie.Count) return -1;
				if(x.regionInZombie.Count > y.regionInZombie.Count) return 1;
				return 0;
			});
			
			List<BattleFieldRegion> regionByFilter = regionList.FindAll(region => {
				if(region.regionInZombie.Count == 0) return true;
				return false;
			});
			
			// FindAll returns an empty list, not null, when nothing matches.
			if(regionByFilter == null || regionByFilter.Count == 0)
			{
				var region = regionList[0];
				targetPos = region.getCenterPos();
			}
			else
			{
				int randIndex = Random.Range(0, regionByFilter.Count);
				var region = regionByFilter[randIndex];

				targetPos = region.getCenterPos();
			}
		}
	}
	
	
	/// <summary>
	/// Zombie들과 가장 가까운 좀비 방향으로 랜덤 이동
	/// Zombie가 아예 없으면 BossSlow패턴으로 이동
	/// </summary>
	public class MonsterMovePatternBossNightmareBurn : MonsterMovePattern
	{
		public MonsterMovePatternBossNightmareBurn()
		{
		}
		
		
		public override void EnterAction()
		{
			BossNightmareBurn burn = owner as BossNightmareBurn;
			currPos = owner.transform.position;
			elapsedTime = 0;
			
			
			// Chases the nearest zombie only if its position passes the fence test with a 0.5
			// margin. Otherwise, or with no zombie, it falls back to a free move.
			Zombie closestZombie = CommonResources.GetClosestZombie(currPos);
			if(closestZombie != null)
			{
				// This is the zombie's position at entry and is not updated while it moves.
				targetPos = closestZombie.transform.position;
				
				float nearFence = 0.5f;
				if(true == CommonResources.IsPositionInFence(targetPos, nearFence))
				{
					Vector2 dir = (targetPos - currPos).normalized;
					owner.SetFaceDir(dir);
				}
				else
				{
					enterFreeMove();
				}
			}
			else
			{
				enterFreeMove();
			}
		}
		
		
		public override void DoingAction()
		{
			elapsedTime += Time.deltaTime;
			
			BossNightmareBurn burn = owner as BossNightmareBurn;
			

			Vector3 dirVec = owner.FaceDir;
			float yWeight = CommonResources.StageSpeed * 0.25f;
			
			dirVec.y -= yWeight;
			dirVec.Normalize();
			
			// Moves at twice MoveSpeed, with the same stage-speed downward bias as BossSlow.
			Vector3 offset = dirVec * Time.deltaTime * owner.MoveSpeed * 2;
			
			Vector2 nextPos = owner.transform.position + offset;
			owner.transform.position = nextPos;
			
			currPos = owner.transform.position;
			
			
			float dist = (targetPos - currPos).magnitude;
			if(dist < 0.5f)
			{
				owner.SetCurrentState(ePawnState.Idle, false);
			}

		}

		
		public override void ExitAction()
		{
		}
		
		
		/// <summary>
		/// Same random target rule as BossSlow with aah 1.5. It relies on currPos, which
		/// EnterAction sets before calling it.
		/// </summary>
		private void enterFreeMove()
		{
			targetPos = owner.transform.position;

			targetPos.x += (Random.value - 0.5f) * 2 * aah;
			targetPos.y += (Random.value - 0.25f) * 1 * aah;

			float nearFence = 0.5f;
			if(CommonResources.IsPositionInFence(targetPos, nearFence) == false)
			{
				targetPos = centerPos;

				targetPos.x += (Random.value - 0.5f) * 2 * 2;
				targetPos.y += (Random.value - 0.5f) * 2 * 3;

				Vector2 dir = (targetPos - currPos).normalized;

				targetPos = currPos + dir * aah;
			}

			Vector2 moveDir = (targetPos - currPos).normalized;
			owner.SetFaceDir(moveDir);
		}
	}
	
	
	/// <summary>
	/// 정해진 경로("Zombie들이 적게 분포된 3*3 구역")에 한해서 자유 이동.
	/// 실제 움직이는건 해당 경로에 찾아간 다음, 랜덤으로 설정하는 NightmareBurn 패턴과는 다른패턴.
	/// </summary>
	public class MonsterMovePatternBossNightmareBurnOut : MonsterMovePattern
	{
		private List<BattleFieldRegion> battleFiledRegions;
		
		public MonsterMovePatternBossNightmareBurnOut()
		{
		}
		
		public override void EnterAction()
		{
			// currPos must be set first because regionMove computes the facing from it.
			currPos = owner.transform.position;
			
			runAwayFromZomibe();
		}
		
		public override void DoingAction()
		{
			elapsedTime += Time.deltaTime;


			Vector3 dirVec = owner.FaceDir;
			float yWeight = CommonResources.StageSpeed * 0.25f;
			
			dirVec.y -= yWeight;
			dirVec.Normalize();
			
			Vector3 offset = dirVec * Time.deltaTime * owner.MoveSpeed * 2;
			
			Vector2 nextPos = owner.transform.position + offset;
			owner.transform.position = nextPos;
			


			currPos = owner.transform.position;


			float dist = (targetPos - currPos).magnitude;
			if(dist < 0.5f)
			{
				owner.SetCurrentState(ePawnState.Idle, false);
			}
		}

		
		public override void ExitAction()
		{
		}
		
		
		/// <summary>
		/// Reuses the cached regions the same way RedHood does. A null zombie list leaves targetPos
		/// and the facing unchanged.
		/// </summary>
		private void runAwayFromZomibe()
		{
			if(battleFiledRegions == null)
			{
				battleFiledRegions = CommonResources.GetMoveRegionList();
			}
			else
			{
				battleFiledRegions.ForEach(region => region.regionInZombie.Clear());
			}

			List<Zombie> availableZombies = CommonResources.GetZombieOnBattleField();
			// With no zombies on the field every region is empty, and one is chosen at random.
			if(availableZombies != null)
			{
				regionMove(battleFiledRegions, availableZombies);
				
				owner.DEBUG_regionListByDrawLine = battleFiledRegions;
				owner.DEBUG_targetPosByDrawLine = targetPos;
			}
		}
		
		
		/// <summary>
		/// Same region counting as RedHood's. It also turns the owner toward the chosen center,
		/// because DoingAction steps along FaceDir instead of tweening.
		/// </summary>
		private void regionMove(List<BattleFieldRegion> regionList, List<Zombie> availableZombies)
		{
			for(int i = 0; i < regionList.Count; i++)
			{
				for(int j = 0; j < availableZombies.Count; j++)
				{
					if(availableZombies[j].transform.position.x <= regionList[i].MinX ||
						availableZombies[j].transform.position.x >= regionList[i].MaxX ||
						availableZombies[j].transform.position.y <= regionList[i].MinY ||
						availableZombies[j].transform.position.y >= regionList[i].MaxY )
					continue;

					regionList[i].regionInZombie.Add(availableZombies[j]);
				}
			}

			regionList.Sort((x, y) => {
				if(x.regionInZombie.Count < y.regionInZombie.Count) return -1;
				if(x.regionInZombie.Count > y.regionInZombie.Count) return 1;
				return 0;
			});

			List<BattleFieldRegion> regionByFilter = regionList.FindAll(region => {
				if(region.regionInZombie.Count == 0) return true;
				return false;
			});

			if(regionByFilter == null || regionByFilter.Count == 0)
			{
				var region = regionList[0];
				targetPos = region.getCenterPos();
			}
			else
			{
				int randIndex = Random.Range(0, regionByFilter.Count);
				var region = regionByFilter[randIndex];

				targetPos = region.getCenterPos();
			}

			Vector2 dir = (targetPos - currPos).normalized;
			owner.SetFaceDir(dir);
		}
	}
	
	
	/// <summary>
	/// Zombie들이 가장 적게 분포된 곳에서 워프(Warp) 후, 보호막 처리 및 쫄(몹) 소환.
	/// 위치는 Battlefield를 3*3으로 나누어서, 각 영역의 중앙 좌표로 이동. 그중 Zombie들의 분포가 가장 적은 곳에 등장.
	/// </summary>
	public class MonsterMovePatternBossSeimei : MonsterMovePattern
	{
		/// <summary>
		/// moveTweenId holds the LeanTween id of a Normal move so ExitAction can cancel it.
		/// isTweenStart marks that tween as running.
		/// </summary>
		private List<BattleFieldRegion> battleFiledRegions;
		private int moveTweenId = -1;
		private bool isTweenStart;
		
		public MonsterMovePatternBossSeimei()
		{
		}
		
		public override void EnterAction()
		{
			BossSeimei seimei = owner as BossSeimei;

			if(battleFiledRegions == null)
			{
				battleFiledRegions = CommonResources.GetMoveRegionList();
			}
			else
			{
				battleFiledRegions.ForEach(region => region.regionInZombie.Clear());
			}
			
			// The boss's CurrentMoveType picks the action. Idle only refreshes the regions, and
			// Warp does nothing when the zombie list is null.
			switch(seimei.CurrentMoveType)
			{
				case SeimeiMoveType.Idle:
					break;
				case SeimeiMoveType.Normal:
					seimeiNormalMove();
					break;
				case SeimeiMoveType.Warp:
					List<Zombie> availableZombies = CommonResources.GetZombieOnBattleField();
					if(availableZombies != null)
					{
						regionMove(battleFiledRegions, availableZombies);
						warp();
					}
					break;
			}
		}
		
		public override void DoingAction()
		{
			BossSeimei seimei = owner as BossSeimei;
			
			// Only the Normal move has per-frame work. The tween moves the transform, so this just
			// keeps the facing.
			if(seimei.CurrentMoveType == SeimeiMoveType.Normal)
			{
				elapsedTime += Time.deltaTime;

				// Face Dir
				owner.FaceDir.Normalize();
				owner.SetFaceDir((targetPos - currPos).normalized);
			}
		}

		
		public override void ExitAction()
		{
			if(isTweenStart == true)
			{
				// Passing false cancels without running the completion callback, so leaving the
				// state early skips that callback's switch to Idle.
				LeanTween.cancel(owner.gameObject, moveTweenId, false);
				isTweenStart = false;
			}
		}
		
		
		private void seimeiNormalMove()
		{
			// Picks any region regardless of zombie counts; only Warp uses the counting.
			int index = Random.Range(0, battleFiledRegions.Count);
			var region = battleFiledRegions[index];
			
			currPos = owner.transform.position;
			targetPos = region.getCenterPos();
			
			Vector2 dir = (targetPos - currPos).normalized;
			owner.SetFaceDir(dir);
			moveTweenId = LeanTween.move(owner.gameObject, targetPos, 1.5f).setEase(LeanTweenType.easeInOutQuad).
				setOnComplete(() => {
				if(owner == null) return;
				if(owner.CurrentState == ePawnState.Death) return;
				
					isTweenStart = false;
					owner.SetCurrentState(ePawnState.Idle, false);
				}).id; // LeanTween의 return값은 LTDescr임. LTDescr의 id를 통해 등록한 action 취소 가능.
			// Set once the tween has started. The completion callback clears it, and ExitAction
			// reads it to decide whether to cancel.
			isTweenStart = true;
		}
		
		
		private void regionMove(List<BattleFieldRegion> regionList, List<Zombie> availableZombies)
		{
			for(int i = 0; i < regionList.Count; i++)
			{
				for(int j = 0; j < availableZombies.Count; j++)
				{
					if(availableZombies[j].transform.position.x <= regionList[i].MinX ||
						availableZombies[j].transform.position.x >= regionList[i].MaxX ||
						availableZombies[j].transform.position.y <= regionList[i].MinY ||
						availableZombies[j].transform.position.y >= regionList[i].MaxY )
					continue;
					
					regionList[i].regionInZombie.Add(availableZombies[j]);
				}
			}

			regionList.Sort((x, y) => {
				if(x.regionInZombie.Count < y.regionInZombie.Count) return -1;
				if(x.regionInZombie.Count > y.regionInZombie.Count) return 1;
				return 0;
			});

			List<BattleFieldRegion> regionByFilter = regionList.FindAll(region => {
				if(region.regionInZombie.Count == 0) return true;
				return false;
			});

			if(regionByFilter == null || regionByFilter.Count == 0)
			{
				var region = regionList[0];
				targetPos = region.getCenterPos();
			}
			else
			{
				int randIndex = Random.Range(0, regionByFilter.Count);
				var region = regionByFilter[randIndex];

				targetPos = region.getCenterPos();
			}

			Vector2 dir = (targetPos - currPos).normalized;
			owner.SetFaceDir(dir);
		}
		
		
		/// <summary>
		/// Hides the boss at its old position. After the 0.6-second spendTime it places the boss at
		/// the target regionMove chose, shields it, and shows it and its HP bar. It then summons
		/// minions using the region list, sorted fewest zombies first, and returns to Idle.
		/// </summary>
		private void warp()
		{
			BossSeimei seimei = owner as BossSeimei;
			seimei.PlayWarpFX(seimei.transform.position);
			seimei.PlayWarpSoundFX();
			owner.gameObject.SetActive(false);
			
			// The wait runs through UniRx's Observable.FromCoroutine, not a coroutine started on
			// the owner, whose GameObject is inactive during it.
			Observable.FromCoroutine(spendTime).Subscribe(_ =>
			{
				owner.transform.position = targetPos;
				// currPos is synced because the transform jumped straight to the target without
				// stepping.
				currPos = targetPos;
				
				seimei.CreateShield();
				seimei.PlayShieldSoundFX();
				
				owner.gameObject.SetActive(true);
				owner.ShHPBar.gameObject.SetActive(true);
				seimei.SetShieldOnState();
				
				seimei.CreateSummonsMonster(battleFiledRegions);
				seimei.PlaySummonMonsterSoundFX();
				
				owner.SetCurrentState(ePawnState.Idle, false);
			});
		}
		
		
		private IEnumerator spendTime()
		{
			yield return new WaitForSeconds(0.6f);
		}
	}
	
	
	/// <summary>
	/// Switches on the boss's CurVisibility. InVisible tweens the boss to y 18, waits 2.5 seconds
	/// and sets Visible. Visible tweens it back to the play center's y, and any other value goes
	/// straight to Idle.
	/// </summary>
	public class MonsterMovePatternBossPrince : MonsterMovePattern
	{
		public MonsterMovePatternBossPrince()
		{
		}
		
		public override void EnterAction()
		{
			BossPrince prince = owner as BossPrince;
			
			switch(prince.CurVisibility)
			{
				case PrinceVisibility.InVisible : MoveOutside(); break;
				case PrinceVisibility.Visible : MoveInside(); break;
				default :
					prince.SetCurrentState(ePawnState.Idle, false);
					break;
			}
		}
		
		public override void DoingAction()
		{
		}

		public override void ExitAction()
		{
		}
		
		
		
		private void MoveOutside()
		{
			BossPrince prince = owner as BossPrince;
			prince.SetMoveOutsideInfo();

			// Only y is tweened, so x stays where the prince was. Ease-in-expo speeds up through
			// the 1.5 seconds.
			LeanTween.moveY(prince.gameObject, 18f, 1.5f).setEaseInExpo().setOnComplete(()=>
			{
				if(prince == null) { return; }
				if(prince.CurrentState == ePawnState.Death) { return; }


				// The 2.5-second wait also runs through UniRx. Both callbacks check for null and
				// Death, since the boss may die during the tween or the wait.
				Observable.FromCoroutine(spendTime).Subscribe(_ =>
				{
					if(prince == null) { return; }
					if(prince.CurrentState == ePawnState.Death) { return; }


					// Setting Visible makes the next entry into this state run MoveInside.
					prince.CurVisibility = PrinceVisibility.Visible;
					prince.SetCurrentState(ePawnState.Idle, false);
				});
			});
		}


		private void MoveInside()
		{
			// SetMoveInsideInfo runs only after the tween lands, and CurVisibility is left
			// unchanged here.
			LeanTween.moveY(owner.gameObject, CommonResources.PlayCenter.y, 1.5f).setEaseOutExpo().setOnComplete(()=>
            {
                if(owner == null) { return; }
                if(owner.CurrentState == ePawnState.Death) { return; }
				
				
				BossPrince prince = owner as BossPrince;
				prince.SetMoveInsideInfo();

                owner.SetCurrentState(ePawnState.Idle, false);
            });
		}
		
		
		private IEnumerator spendTime()
		{
			yield return new WaitForSeconds(2.5f);
		}
	}
}
