/*
 * Holds the shared battle state as static fields: monster and zombie lists, buff flags and ratios,
 * screen-derived play and lobby bounds, and popup reward totals. Initialize must run first, since
 * it finds the StageMover, zeroes the popup rewards, loads the bonus gold ratio and computes the
 * fences. SetNewMonsters and SetZombies then supply the lists that the death handlers and target
 * queries dereference. DeadMonster and DeadZombie update those lists and kill counts and raise
 * stage clear, boss kill or game over through private MIC objects. Listeners see only the matching
 * Broadcaster.
 */
using System;
using System.Collections.Generic;

using UniRx;
using UniRx.Triggers;

using UnityEngine;
using UnityEngine.UI;


public static class CommonResources
{
    /// <summary>
    /// Fraction of ScreenTopPos taken off the w bound in calcFences and CalcLobbyFence, so it must
    /// be set before either runs.
    /// </summary>
    public static float BannerSpace = 0f;

    /// <summary>
    /// Running popup totals; Initialize resets both to 0, and AddPopupGold adds each bonus-applied
    /// kill reward to the gold total.
    /// </summary>
    public static SimpleLongEncrypt PopupGoldReward = new SimpleLongEncrypt();
    public static SimpleLongEncrypt PopupGemReward = new SimpleLongEncrypt();

    public static bool IsShowdownStage = false;

    /// <summary>
    /// Set by outside code; each buff getter below rechecks the matching cooldown and clears its
    /// own flag once that time has passed.
    /// </summary>
    public static bool IsUnderBuffGold = false;
    public static bool IsUnderBuffAttack = false;
    public static bool IsUnderBuffSpeed = false;

    public static bool IsInOverloadProcess = false;

    /// <summary>
    /// Stage item multipliers combined with the timed buffs in GetTotalSpeedBuff and
    /// GetTotalAttackBuff; 1 means no bonus.
    /// </summary>
    public static float StageItemBonusSpeedRatio = 1f;
    public static float StageItemBonusAttackRatio = 1f;

    public static bool isBossStage = false;
    public static bool isBossActing = false;

    /// <summary>
    /// Returns 2 while the flag is set and the ADGoldBuff cooldown still lies after the current
    /// time, else 1. On expiry it clears the flag, so later reads skip the cooldown lookup.
    /// AddPopupGold multiplies by this value.
    /// </summary>
    public static int BuffGoldAffect
    {
        get
        {
            if( IsUnderBuffGold)
            {
                var t_LeaveTime = App.Instance.UserProperty.CoolTimeDic[eCoolTime.ADGoldBuff] - App.Instance.CurrentTime;

                if( t_LeaveTime > TimeSpan.Zero)
                    return 2;
                else
                    IsUnderBuffGold = false;
            }
            
            return 1;
        }
    }

    /// <summary>
    /// Same rule as BuffGoldAffect with the ADAttBuff cooldown: 1.5 while active, 1 otherwise.
    /// </summary>
    public static float BuffAttackAffect
    {
        get
        {
            if( IsUnderBuffAttack)
            {
                var t_LeaveTime = App.Instance.UserProperty.CoolTimeDic[eCoolTime.ADAttBuff] - App.Instance.CurrentTime;

                if( t_LeaveTime > TimeSpan.Zero)
                    return 1.5f;
                else
                    IsUnderBuffAttack = false;
            }

            return 1f;
        }
    }

    /// <summary>
    /// Same rule as BuffGoldAffect with the ADSpeedBuff cooldown: 2 while active, 1 otherwise.
    /// </summary>
    public static float BuffSpeedAffect
    {
        get
        {
            if( IsUnderBuffSpeed)
            {
                var t_LeaveTime = App.Instance.UserProperty.CoolTimeDic[eCoolTime.ADSpeedBuff] - App.Instance.CurrentTime;

                if( t_LeaveTime > TimeSpan.Zero)
                    return 2f;
                else
                    IsUnderBuffSpeed = false;
            }
                
            return 1f;
        }
    }
    /// <summary>
    /// Reads MoveSpeed from the StageMover that Initialize looks up, so it needs Initialize to have
    /// run with a StageMover in the scene.
    /// </summary>
    public static float StageSpeed { get { return StageMover.MoveSpeed; } }

    public static StageMover StageMover;

    /// <summary>
    /// Each MIC stays private so that only this class calls Say; outside code gets only the
    /// Broadcaster side through the public properties below.
    /// </summary>
    static Broadcaster.MIC stageClearMIC = new Broadcaster.MIC();
    static Broadcaster.MIC onBossKillMIC = new Broadcaster.MIC();
    static Broadcaster.MIC gameOverMIC = new Broadcaster.MIC();
    static Broadcaster <long>.MIC onAddGoldMIC = new Broadcaster<long>.MIC();
    static Broadcaster <int>.MIC onAddGemMIC = new Broadcaster<int>.MIC();
    static Broadcaster<object>.MIC onWaitEnqueueMIC = new Broadcaster<object>.MIC();
    static Broadcaster<object>.MIC onWaitDequeueMIC = new Broadcaster<object>.MIC();

    public static Broadcaster OnStageClear { get { return stageClearMIC.Broadcaster; } }
    public static Broadcaster OnBossKill { get { return onBossKillMIC.Broadcaster; } }
    public static Broadcaster OnGameOver { get { return gameOverMIC.Broadcaster; } }
    public static Broadcaster<long> OnAddGold { get { return onAddGoldMIC.Broadcaster; } }
    public static Broadcaster<int> OnAddGem { get { return onAddGemMIC.Broadcaster; } }
    public static Broadcaster<object> OnWaitEnqueue { get { return onWaitEnqueueMIC.Broadcaster; } }
    public static Broadcaster<object> OnWaitDequeue { get { return onWaitDequeueMIC.Broadcaster; } }

    // 스테이지 영역 : Play영역보다 넓다. Player부대와 Monster부대의 거리가 매우 벌어진 경우 스테이지 영역을 넘어서 배틀을 종료한다.
    public static Vector4 PlayFence = Vector4.zero;
    /// <summary>
    /// x is 0 and y is the midpoint of PlayFence.z and PlayFence.w, set by calcFences.
    /// </summary>
    public static Vector2 PlayCenter = Vector2.zero;
    /// <summary>
    /// Same x, y, z, w layout as PlayFence, inset by 0.9 on the sides and placed between
    /// ScreenBottomPos and PlayFence.z.
    /// </summary>
    public static Vector4 ZombieSpawnArea = Vector4.zero;

    public static float ZombieSpawnHeightCenter;

    /// <summary>
    /// Recomputed by both calcFences and CalcLobbyFence from the camera's orthographic size plus
    /// its y position, so whichever ran last sets the value.
    /// </summary>
    public static float ScreenTopPos = 0f;
    public static float ScreenBottomPos = 0f;

    public static Vector4 LobbyFence = Vector4.zero;
    public static Vector2 LobbyCenter = Vector2.zero;

    /// <summary>
    /// Null until SetNewMonsters, which stores the caller's list itself, so removals in DeadMonster
    /// also change that list.
    /// </summary>
    public static List<Monster> CurrentMonsters = null;

    /// <summary>
    /// Monsters taking damage over time, filled by AddActiveDotDamage; DeadZombie reads it to
    /// decide whether the remaining monsters can still die without zombies.
    /// </summary>
    static List<Monster> InfectedMonsterList = new List<Monster>();

    public static Vector3 GoldIconPos = Vector3.zero;
    public static Vector3 CandyIconPos = Vector3.zero;

    /// <summary>
    /// Null until SetZombies, which stores a copy, so later changes to the caller's list do not
    /// show up here.
    /// </summary>
    private static List<Zombie> currentZombie = null;
    public static List<Zombie> CurrentZombie
    {
        get { return currentZombie; }
    }

    /// <summary>
    /// Order matters: StageSpeed needs StageMover, AddPopupGold needs BonusGoldAffectSum, and
    /// calcFences reads the camera and BannerSpace.
    /// </summary>
    public static void Initialize()
    {
        StageMover = (StageMover)GameObject.FindObjectOfType(typeof(StageMover));
        PopupGoldReward.Value = 0;
        PopupGemReward.Value = 0;

        BonusGoldAffectSum = App.Instance.GameData.BattleStatusDic[eBattleStatus.GoldReward];

        calcFences();
    }

    /// <summary>
    /// Example: an active speed buff (2) with a stage ratio of 1.5 gives 3; with neither, the
    /// result is 1.
    /// </summary>
    public static float GetTotalSpeedBuff()
    {
        return CommonResources.BuffSpeedAffect * CommonResources.StageItemBonusSpeedRatio;
    }

    public static float GetTotalAttackBuff()
    {
        return CommonResources.BuffAttackAffect * CommonResources.StageItemBonusAttackRatio;
    }

    //-----------------------------------------------------------------------------
    //	<summary>현재 스테이지의 Monster 리스트 갱신</summary>
    //	<param name="stageMonsters">현재 스테이지의 몬스터</param>
    //-----------------------------------------------------------------------------
    public static void SetNewMonsters(List<Monster> stageMonsters)
    {
        // Keeps the reference instead of copying it, and empties the infected list because those
        // entries belong to the previous stage.
        CurrentMonsters = stageMonsters;
        InfectedMonsterList.Clear();
    }

    public static void MonsterAllKill()
    {
        // Loops over a copy so that changes to CurrentMonsters during the InstantDeath calls
        // cannot break the enumeration.
        var t_MonsterList = new List<Monster>(CurrentMonsters);
        
        foreach(var _monster in t_MonsterList){
            _monster.InstantDeath(false);
        }
    }

    public static void MonsterBossDamage()
    {
        // Only the first active monster whose ID passes IsBossID is hit, with a fixed 1e14 damage;
        // the loop then stops.
        var t_MonsterList = new List<Monster>(CurrentMonsters);
        
        foreach(var _monster in t_MonsterList)
        {
            if(IsBossID(_monster.MonsterID) && _monster.gameObject.activeSelf)
            {
                _monster.SetDamage(1e14f, false, _monster.transform.position);
                break;
            }
        }
    }
    
    public static void MonsterAllDamage()
    {
        // Every active monster in a copy of the list takes a fixed 1e9 damage; inactive ones are
        // skipped.
        var t_MonsterList = new List<Monster>(CurrentMonsters);

        foreach(var _monster in t_MonsterList)
        {
            if(_monster.gameObject.activeSelf)
                _monster.SetDamage(1e9f, false, _monster.transform.position);
        }
    }

    /// <summary>
    /// These two methods only broadcast the object; any queue of waiting objects is kept by the
    /// listeners, not here.
    /// </summary>
    public static void AddWaitQueue(object o)
    {
        onWaitEnqueueMIC.Say(o);
    }

    public static void DelWaitQueue(object o)
    {
        onWaitDequeueMIC.Say(o);
    }

    /// <summary>
    /// The list allows duplicates, and Remove drops only the first matching entry per call.
    /// </summary>
    public static void AddActiveDotDamage(Monster m)
    {
        InfectedMonsterList.Add(m);
    }

    public static void DelActiveDotDamage(Monster m)
    {
        InfectedMonsterList.Remove(m);
    }

    //-----------------------------------------------------------------------------
    //	<summary>몬스터가 죽었을 시 호출되어 골드 보상과 몬스터 리스트 갱신</summary>
    //-----------------------------------------------------------------------------
    public static void DeadMonster(Monster deadMonster, long reward, out long applyBonusReward)
    {
        // Removal comes first so that the Count checks below see only the monsters still alive.
        // Gold is paid for every death, including the uncounted ones.
        CurrentMonsters.Remove(deadMonster);

        AddPopupGold(reward, out applyBonusReward);

        int deadMonsterBaseID = deadMonster.MonsterID;

        // Summoned variants are counted under their base ID; the two plain boss IDs returned below
        // still pay gold and can clear the stage, but never add kill counts.
        if(deadMonsterBaseID == 3031)
            deadMonsterBaseID = 1011;
        
        // Trace: 2006 with no monsters left raises stage clear and returns uncounted. 3061 passes
        // that check, becomes 2006 and is counted. 2007 behaves like 2006. 3071 becomes 2007 and
        // is counted.
        if((deadMonsterBaseID == 2006 || deadMonsterBaseID == 2007) && CurrentMonsters.Count == 0)
            stageClearMIC.Say();
        if(deadMonsterBaseID == 2006)
            return; // 언데드 킹은 미션 카운팅 처리 안함

        if(deadMonsterBaseID == 3061)
            deadMonsterBaseID = 2006;
        if(deadMonsterBaseID == 2007)
            return; // 몰랑 처리 안함
        
        if(deadMonsterBaseID == 3071)
            deadMonsterBaseID = 2007;

        // 해당 스테이지 몬스터 킬카운팅 갱신
        App.Instance.AddAchieveValueKillCount(1);
        App.Instance.UserProperty.MonsterKillCountDic[deadMonsterBaseID]++;

        // Mapped IDs from 2001 to 2999, including 3061 and 3071 after mapping, raise boss kill.
        // Stage clear follows if the list is now empty, so a final counted boss raises both.
        if(2000 < deadMonsterBaseID && deadMonsterBaseID < 3000)
            onBossKillMIC.Say();
        
        if (CurrentMonsters.Count == 0)
            stageClearMIC.Say();
    }

    public static void DeadZombie(Zombie zombie)
    {
        // Game over is judged only when the last zombie dies while monsters remain. If no monster
        // is infected, or any remaining monster is missing from InfectedMonsterList, the game is
        // over at once.
        currentZombie.Remove(zombie);

        if (currentZombie.Count == 0
            && CurrentMonsters.Count > 0)
        {
            if (InfectedMonsterList.Count <= 0)
            {
                gameOverMIC.Say();
            }
            else
            {
                bool isPotionDotKill = true;

                for (int i = 0; i < CurrentMonsters.Count; i++)
                {
                    if (!InfectedMonsterList.Contains(CurrentMonsters[i]))
                    {
                        gameOverMIC.Say();
                        isPotionDotKill = false;
                        break;
                    }
                }

                if (isPotionDotKill)
                {
                    // When every remaining monster is infected, this helper object watches each
                    // frame. Frames in which the infected list is empty are buffered in pairs, so
                    // the check runs on the second such frame. It raises game over only if
                    // monsters still remain, then destroys the helper.
                    var waitObj = new GameObject("Check Dot Damage Kill Wait");

                    // 몬스터들이 모두 도트데미지로 죽는 경우를 대비하여 2초를 딜레이후 몬스터 수 체크
                    waitObj.UpdateAsObservable()
                        .Where(x => InfectedMonsterList.Count == 0)
                        .Buffer(2)
                        .Subscribe(_ =>
                        {
                            if (CurrentMonsters.Count > 0)
                                gameOverMIC.Say();

                            GameObject.Destroy(waitObj);
                        });
                }
            }
        }
    }

    /// <summary>
    /// Extra gold fraction taken from the GoldReward battle status in Initialize; 0 until then.
    /// </summary>
    static float BonusGoldAffectSum = 0f;

    public static void AddPopupGold(long gold, out long applyBonusGold)
    {
        // Example: gold 100 with ratio 0.25 gives a bonus of 25. Under the gold buff (2) that
        // becomes (100 + 25) × 2 = 250, which is added to PopupGoldReward and returned through
        // applyBonusGold. Convert.ToInt64 rounds the float product to a whole number.
        var t_GetBonusGold = Convert.ToInt64(gold * BonusGoldAffectSum);

        applyBonusGold = (gold + t_GetBonusGold) * BuffGoldAffect;

        PopupGoldReward.Value += applyBonusGold;
    }

    /// <summary>
    /// Only broadcasts the amount; crediting it is up to the OnAddGold listeners.
    /// </summary>
    public static void LootGold(long _gold)
    {
        onAddGoldMIC.Say(_gold);
    }

    public static void LootGem(int _gem)
    {
        onAddGemMIC.Say(_gem);
    }

    public static void SetZombies(List<Zombie> zombies)
    {
        currentZombie = new List<Zombie>(zombies);
    }

    /// <summary>
    /// Returns the nearest active monster by full 3D distance, keeping the earlier one on ties, or
    /// null if none is active.
    /// </summary>
    public static Monster GetClosestMonster(Vector3 pos)
    {
        float minDistance = float.MaxValue;
        Monster closestMonster = null;

        foreach(var _mosnter in CurrentMonsters)
        {
            if(!_mosnter.gameObject.activeSelf)
                continue;

            var distance = (_mosnter.transform.position - pos).magnitude;

            if (distance < minDistance)
            {
                minDistance = distance;
                closestMonster = _mosnter;
            }
        }
        
        return closestMonster;
    }

    /// <summary>
    /// Unlike GetZombieOnBattleField, this filters only by state (Idle or Move), not by activeSelf;
    /// it returns null when no zombie qualifies.
    /// </summary>
    public static Zombie GetClosestZombie(Vector3 pos)
    {
        float minDistance = float.MaxValue;
        Zombie closestZombie = null;
        var zombieList = CommonResources.CurrentZombie;

        foreach(var _zombie in zombieList)
        {
            if(_zombie.CurrentState != ePawnState.Idle && _zombie.CurrentState != ePawnState.Move)
                continue;

            var distance = (_zombie.transform.position - pos).magnitude;

            if (distance < minDistance)
            {
                minDistance = distance;
                closestZombie = _zombie;
            }
        }

        return closestZombie;
    }

    public static List<Zombie> GetZombieOnBattleField()
    {
        // Keeps zombies that are active and in Idle or Move, leaving out those in any other state.
        return CurrentZombie.FindAll((zombie)=>
        {
            if(zombie.gameObject.activeSelf == false)
                return false;

            if(zombie.CurrentState == ePawnState.Idle || zombie.CurrentState == ePawnState.Move)
                return true;
            else
                return false;
        });
    }

    public static Zombie GetRandomZombie()
    {
        var useableZombie = GetZombieOnBattleField();

        if(null == useableZombie || 0 == useableZombie.Count)
            return null;

        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1.
        int randZombieNum = UnityEngine.Random.Range(0, useableZombie.Count);

        return useableZombie[randZombieNum];
    }

    /// <summary>
    /// Uses 3D distance with a strict bound, so a monster exactly range away is left out.
    /// </summary>
    public static List<Monster> GetInRangeMonster(Vector3 pos, float range)
    {
        List<Monster> inRangeMonster = new List<Monster>();

        for(int i = 0; i < CurrentMonsters.Count; i++)
        {
            var monster = CurrentMonsters[i];

            if(!monster.gameObject.activeSelf)
                continue;

            var distance = (monster.transform.position - pos).magnitude;

            if(distance < range)
                inRangeMonster.Add(monster);
        }

        return inRangeMonster;
    }

    /// <summary>
    /// Bounds are inclusive and only x and y are compared, so z plays no part.
    /// </summary>
    public static List<Monster> GetInBoxMonster(Vector3 min, Vector3 max)
    {
        List<Monster> inBoxMonster = new List<Monster>();

        for(int i = 0; i < CurrentMonsters.Count; i++)
        {
            var monster = CurrentMonsters[i];

            if(!monster.gameObject.activeSelf)
                continue;
            
            var pos = monster.transform.position;

            if(min.x <= pos.x && pos.x <= max.x
                && min.y <= pos.y && pos.y <= max.y)
                inBoxMonster.Add(monster);
        }

        return inBoxMonster;
    }

    /// <summary>
    /// Returns null both for an empty list and when every monster is inactive.
    /// </summary>
    public static Monster GetRandomMonster()
    {
        if(CurrentMonsters.Count == 0)
            return null;

        var activeMonster = new List<Monster>();
        
        for(int i = 0; i < CurrentMonsters.Count; i++)
        {
            var monster = CurrentMonsters[i];

            if(!monster.gameObject.activeSelf)
                continue;
        
            activeMonster.Add(monster);
        }

        if(activeMonster.Count == 0)
            return null;

        int randMonsterNum = UnityEngine.Random.Range(0, activeMonster.Count);

        return activeMonster[randMonsterNum];
    }

    /// <summary>
    /// True for 2000 through 2999, plus 3061 and 3071, the IDs that DeadMonster maps onto 2006 and
    /// 2007.
    /// </summary>
    public static bool IsBossID(int id)
    {
        if((2000 <= id && id <= 2999) || (id == 3061) || (id == 3071) )
            return true;
        else
            return false;
    }

    // 보스 스테이지 BGM 재생을 위한 Sound Key 얻기
    public static string GetBossBgmName(int bossId)
    {
        // IDs not listed in the switch yield the empty string.
        string bgmName = string.Empty;

        // SoundManakger-Bgm에 있는 Sound Key를 리턴해야 한다.
        switch(bossId)
        {
            case 2001: //학살자
                bgmName = "BossBattle_02";
                break;

            case 2002: //늑대인간
            case 2003: //흡혈귀
            case 2004: //구울
            case 2005: //타락천사 루시퍼
                bgmName = "BossBattle_03";
                break;

            case 2006: //언데드킹
            case 2007: //몰랑
            case 2008: //네미시스
            case 2009: //카론
            case 2010: //키메라
                bgmName = "BossBattle_01";
                break;
        }

        return bgmName;
    }

    /// <summary>
    /// A point on or beyond any edge counts as outside, and margin moves each edge inward. With
    /// PlayFence.x -3, PlayFence.y 3 and margin 0.5, x must lie strictly between -2.5 and 2.5.
    /// </summary>
    public static bool IsPositionInFence(Vector3 targetPos, float margin = 0f)
    {
        if (targetPos.x <= PlayFence.x + margin ||
            targetPos.x >= PlayFence.y - margin ||
            targetPos.y <= PlayFence.z + margin ||
            targetPos.y >= PlayFence.w - margin )
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Same test as IsPositionInFence, except that maxY replaces PlayFence.w as the far y bound.
    /// </summary>
    public static bool IsPositionInBossFence(float maxY, Vector3 targetPos, float margin = 0f)
    {
        if (targetPos.x <= PlayFence.x + margin ||
            targetPos.x >= PlayFence.y - margin ||
            targetPos.y <= PlayFence.z + margin ||
            targetPos.y >= maxY - margin )
        {
            return false;
        }
        else
        {
            return true;
        }
    }   

    /// <summary>
    /// Splits PlayFence into a 4 by 4 grid of 16 regions. The outer loop steps y and the inner loop
    /// steps x, so regions are listed row by row from (PlayFence.x, PlayFence.z). Example: width 6
    /// and height 8 give cells of 1.5 by 2.
    /// </summary>
    public static List<BattleFieldRegion> GetMoveRegionList()
    {
        var width = PlayFence.y - PlayFence.x;
        // Abs keeps the height positive; rows still advance from PlayFence.z by adding
        // tRectHeight.
        var height = Mathf.Abs(PlayFence.z - PlayFence.w);

        var xLineCount = 4;
        var yLineCount = 4;

        List<BattleFieldRegion> ReginoList = new List<BattleFieldRegion>(xLineCount * yLineCount);

        //처음 시작 위치 좌표 
        var tStartMinX = PlayFence.x;
        var tStartMinY = PlayFence.z;
       

        var tRectWidth = width / xLineCount;     // 현재 가로행에 배치해야 할 놈들의 가로 (영역).
        var tRectHeight = height / yLineCount;    // 현재 세로열에 배치해야 할 놈들의 세로 (영역).
      

        for(var x = 0; x < xLineCount; x++)
        {
            for(var y = 0; y < yLineCount; y++)
            {
                var tReginon = new BattleFieldRegion();

                tReginon.MinX = tStartMinX;
                tReginon.MaxX = tStartMinX + tRectWidth;
                tReginon.MinY = tStartMinY;
                tReginon.MaxY = tStartMinY + tRectHeight;

                ReginoList.Add(tReginon);

                tStartMinX = tReginon.MaxX ;

            }

            // After each row, x returns to the left edge and y moves on by one cell height.
            tStartMinX = PlayFence.x;
            tStartMinY += tRectHeight;
        }

        

        return ReginoList;
    }

    // for lobby
    public static void CalcLobbyFence(bool isExtend=false)
    {
        // Recomputes ScreenTopPos from the camera. Lobby sides are fixed at ±2.75, and z and w are
        // fractions of ScreenTopPos. Example: ScreenTopPos 5 with BannerSpace 0 gives z 1.2 and w
        // 4.075.
        Camera tMainCamera = App.Instance.MainCamera;
        // 광고제거 결제하고 나서 카메라를 연출하는 경우, 카메라가 연출된 상태에서 ScreenTopPos를 계산해야 한다.
        var cameraSize = tMainCamera.orthographicSize;

        ScreenTopPos = cameraSize + tMainCamera.transform.position.y;


        var lobbyLeftPos = -2.75f;
        var lobbyRightPos = - lobbyLeftPos;
        var lobbyTopPos = ScreenTopPos * (0.24f); // 상단은 치타 위치 까지 만 쓰도록 변경
        var lobbyBottomPos = ScreenTopPos * (1f - BannerSpace) * 0.815f;  

        LobbyCenter = new Vector2(0f, (lobbyTopPos + lobbyBottomPos) / 2f);



        // LobbyCenter was already set, so extending only moves LobbyFence.z to -1.75 and leaves
        // the center unchanged.
        if(isExtend)
        {
            lobbyTopPos = -1.75f;
        }

        LobbyFence = new Vector4(lobbyLeftPos, lobbyRightPos, lobbyTopPos, lobbyBottomPos);  
    }


    private static void calcFences()
    {
        // Example: a 1080 by 1920 screen with rect.yMax 1 and orthographic size 5 gives an aspect
        // of 0.5625, so the fence sides sit at ±2.8125.
        var camera = App.Instance.MainCamera;
 
	    // 카메라 기준으로 판단한다.
        float _CameraAspect = (Screen.width / (Screen.height * camera.rect.yMax)); 

        // 광고제거 결제하고 나서 카메라를 연출하는 경우, 카메라가 연출된 상태에서 ScreenTopPos를 계산해야 한다.
        float _CameraOrthoSize = camera.orthographicSize;

        ScreenTopPos = _CameraOrthoSize + camera.transform.position.y;

        // Uses orthographic size minus camera y; with the camera at y 0, both screen positions
        // equal the orthographic size.
        ScreenBottomPos = _CameraOrthoSize - camera.transform.position.y;

        // Vector4 배틀 영역 x: left, y: right, z: top, w: bottom
        float _BattleAreaRight = _CameraOrthoSize * _CameraAspect;
        float _BattleAreaLeft = -_BattleAreaRight;

        // Wide18_9 screens start the fence at 0.18 of ScreenTopPos instead of 0.24.
        float _BattleAreaTop = (PhoneInfo.ScreenType != eScreenType.Wide18_9) ? ScreenTopPos * (0.24f) : ScreenTopPos * (0.18f);
      

        // ScreenTopPos shrunk by BannerSpace plus a fixed 0.143: with ScreenTopPos 5 and
        // BannerSpace 0.1, w is 5 × 0.757 = 3.785.
        float _BattleAreaBottom = ScreenTopPos *(1f - (BannerSpace + 0.053f + 0.09f));

        PlayFence = new Vector4(_BattleAreaLeft, _BattleAreaRight, _BattleAreaTop, _BattleAreaBottom);
        PlayCenter = new Vector2(0f, (_BattleAreaTop + _BattleAreaBottom) / 2f);

        // 좀비 등장 영역
        var aniSize = 0.9f;

        // Inset by 0.9 from the fence sides; y spans from ScreenBottomPos + 0.9 to PlayFence.z -
        // 0.9, and ZombieSpawnHeightCenter is the middle of that span.
        ZombieSpawnArea = new Vector4(PlayFence.x + aniSize, PlayFence.y - aniSize, ScreenBottomPos + aniSize, PlayFence.z - aniSize);

        ZombieSpawnHeightCenter = (ZombieSpawnArea.z + ZombieSpawnArea.w) / 2f;
    }

    /// <summary>
    /// Instantiates the status prefab under monsterParent, then applies the base status followed by
    /// the battle status bonuses. This method does not add the monster to CurrentMonsters.
    /// </summary>
    public static Monster CreateSummonsMonster(int MonsterId, Transform monsterParent)
    {
        var gameData = App.Instance.GameData;
        var monsterStatus = App.Instance.GameData.GetMonsterStatus(MonsterId);
        var monsterObj = GameObject.Instantiate(monsterStatus.Prefab);
        monsterObj.transform.parent = monsterParent;

        Monster monster = monsterObj.GetComponent<Monster>();
        monster.SetMonsterStatus(monsterStatus);
        monster.SetMonsterFirmUpStatue(gameData.BattleStatusDic);
        return monster;
    }
}
