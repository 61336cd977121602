/*
 * Defines three ScriptableObject assets that hold references assigned in the inspector: FXElements
 * for effect and UI prefabs, MonsterElements for monster prefabs keyed by an integer ID, and
 * StageElements for stage maps, an item box and stage bonus effects. Each asset keeps its
 * references in private serialized fields and exposes them through properties with getters only.
 * The lookup methods scan their arrays in order, return the first entry that matches, and return
 * null when nothing matches. GetStageObjDic differs: it copies the whole stage table into a new
 * dictionary on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds one reference per effect or UI prefab. Most are typed components such as FXDeactiveSelf or
/// FXDestroySelf, while a few (zombieLockObject, bossShieldFX, bossRadiowaveStaffElectricTower) are
/// plain GameObjects.
/// </summary>
[Serializable]
public class FXElements : ScriptableObject
{
    [SerializeField]
    private FXDeactiveSelf zomRocketFX;
    [SerializeField]
    private FXDeactiveSelf zomDeriveRocketFX;
    [SerializeField]
    private FXDeactiveSelf monDamagedFX;    
    [SerializeField]
    private FXDeactiveSelf monDeathFX;
    [SerializeField]
    private FXDestroySelf compositeFX;
    [SerializeField]
    private FXDestroySelf upgradeCompositeFX;
    [SerializeField]
    private FXLobbyAutoComposite autoCompositeFX;
    [SerializeField]
    private GameObject zombieLockObject;
    [SerializeField]
    private FXDeactiveSelf zombieLockFX;
    [SerializeField]
    private FXDeactiveSelf zombieUnLockFX;
    [SerializeField]
    private UIGoldCoin goldCoin;
    [SerializeField]
    private UICandy candy;
    [SerializeField]
    private ZombieTraitAffect zombieSplashFX;
    [SerializeField]
    private ZombieTraitAffect zombieCrossSplashFX;
    [SerializeField]
    private ZombieTraitAffect zombieDeathTraitFX;
    [SerializeField]
    private ZombieTraitAffect zombieDotDamageFX;
    [SerializeField]
    private ZombieTraitAffect zombieExploDeathFX;
    [SerializeField]
    private UITextMeshShadow zombieInfoText;
    [SerializeField]
    private UIHPBar gauge;
    [SerializeField]
    private UIAttackCount attackCount;
    [SerializeField]
    private FXDestroySelf bossPushFx;
    [SerializeField]
    private FXDestroySelf bossSummonsMonsterFX;
    [SerializeField]
    private FXDestroySelf bossInstantDeathFX;
    [SerializeField]
    private FXDestroySelf bossElectricWholeZombieFX;
    [SerializeField]
    private FXDestroySelf bossBurnToZombieFX;
    [SerializeField]
    private FXDestroySelf bossWarpFX;
    [SerializeField]
    private GameObject bossShieldFX;
    [SerializeField]
    private FXDestroySelf bossSmokeFX;
    [SerializeField]
    private FXDestroySelf bossClearFX;
    [SerializeField]
    private GameObject bossRadiowaveStaffElectricTower;
    [SerializeField]
    private FXDestroySelf overloadCompositeFX;
    [SerializeField]
    private FXDestroySelf bossRedHoodPushToZombieFX;
    [SerializeField]
    private FXDestroySelf bossRedHoodMoveFX;
    [SerializeField]
    private FXDestroySelf bossPhantomShipPushToZombieFX;
    [SerializeField]
    private BossJosajang bossJo;

    /// <summary>
    /// Each property returns its serialized field unchanged, so a slot left empty in the asset
    /// comes back to the caller as an unassigned reference.
    /// </summary>
    public FXDeactiveSelf ZomRocketFX
    {
        get { return zomRocketFX; }
    }
    public FXDeactiveSelf ZomDeriveRocketFX
    {
        get { return zomDeriveRocketFX; }
    }
    public FXDeactiveSelf MonDamagedFX
    {
        get { return monDamagedFX; }
    }
    public FXDeactiveSelf MonDeathFX
    {
        get { return monDeathFX; }
    }
    public FXDestroySelf CompositeFX
    {
        get { return compositeFX; }
    }
    public FXDestroySelf UpgradeCompositeFX
    {
        get { return upgradeCompositeFX; }
    }
    public FXLobbyAutoComposite AutoCompositeFX
    {
        get { return autoCompositeFX; }
    }
    public GameObject ZombieLockObject
    {
        get { return zombieLockObject; }
    }
    public FXDeactiveSelf ZombieLockFX
    {
        get { return zombieLockFX; }
    }
    public FXDeactiveSelf ZombieUnLockFX
    {
        get { return zombieUnLockFX; }
    }
    public UIGoldCoin GoldCoin
    {
        get { return goldCoin; }
    }
    public UICandy Candy
    {
        get { return candy; }
    }
    public ZombieTraitAffect ZombieSplashFX
    {
        get { return zombieSplashFX; }
    }
    public ZombieTraitAffect ZombieCrossSplashFX
    {
        get { return zombieCrossSplashFX; }
    }
    public ZombieTraitAffect ZombieDeathTraitFX
    {
        get { return zombieDeathTraitFX; }
    }
    public ZombieTraitAffect ZombieDotDamageFX
    {
        get { return zombieDotDamageFX; }
    }
    public ZombieTraitAffect ZombieExploDeathFX
    {
        get { return zombieExploDeathFX; }
    }
    public UITextMeshShadow ZombieInfoText
    {
        get { return zombieInfoText; }
    }
    public UIHPBar Gauge
    {
        get { return gauge; }
    }
    public UIAttackCount AttackCount
    {
        get { return attackCount; }
    }
    /// <summary>
    /// The property name differs in case from its field bossPushFx; renaming either one needs the
    /// other kept in mind.
    /// </summary>
    public FXDestroySelf BossPushFX
    {
        get { return bossPushFx; }
    }
    public FXDestroySelf BossSummonsMonsterFX
    {
        get { return bossSummonsMonsterFX; }
    }
    public FXDestroySelf BossInstantDeathFX
    {
        get { return bossInstantDeathFX; }
    }
    public FXDestroySelf BossElectricWholeZombieFX
    {
        get { return bossElectricWholeZombieFX; }
    }
    public FXDestroySelf BossBurnToZombieFX
    {
        get { return bossBurnToZombieFX; }
    }
    public FXDestroySelf BossWarpFX
    {
        get { return bossWarpFX; }
    }
    public GameObject BossShieldFX
    {
        get { return bossShieldFX; }
    }
    public FXDestroySelf BossSmokeFX
    {
        get { return bossSmokeFX; }
    }
    public FXDestroySelf BossClearFX
    {
        get { return bossClearFX; }
    }
    public GameObject BossRadiowaveStaffElectricTower
    {
        get { return bossRadiowaveStaffElectricTower; }
    }
    public FXDestroySelf OverloadCompositeFX
    {
        get { return overloadCompositeFX; }
    }
    public FXDestroySelf BossRedHoodMoveFX
    {
        get { return bossRedHoodMoveFX; }
    }
    public FXDestroySelf BossRedHoodPushToZombieFX
    {
        get { return bossRedHoodPushToZombieFX; }
    }
    public FXDestroySelf BossPhantomShipPushToZombieFX
    {
        get { return bossPhantomShipPushToZombieFX; }
    }
    public BossJosajang BossJo 
    {
        get { return bossJo; }
    } 
}

/// <summary>
/// Keeps normal monsters and bosses in separate tables, so the same ID may appear in both without
/// conflict; GetPrefab reads only partsSet and GetBossPrefab reads only bossPartsSet.
/// </summary>
[Serializable]
public class MonsterElements : ScriptableObject
{
    [SerializeField]
    private MonsterPartsSet[] partsSet;
    [SerializeField]
    private MonsterPartsSet[] bossPartsSet;

    /// <summary>
    /// Both properties return the asset's own arrays rather than copies, so a caller that changes
    /// an element changes the data that later lookups see.
    /// </summary>
    public MonsterPartsSet[] PartList
    {
        get { return this.partsSet; }
    }

    public MonsterPartsSet[] BossPartList
    {
        get { return this.bossPartsSet; }
    }

    public void CheckIDValid()
    {
        for (int i = 0; i < partsSet.Length; i++)
        {
            int coutCheck = 0;
            MonsterPartsSet entry = partsSet[i];

            foreach (MonsterPartsSet data in partsSet)
            {
                if (entry.ID == data.ID)
                {
                    coutCheck++;
                    if (coutCheck > 1)
                    {
                    }
                }
            }
        }

        for (int i = 0; i < bossPartsSet.Length; i++)
        {
            int coutCheck = 0;
            MonsterPartsSet entry = bossPartsSet[i];

            foreach (MonsterPartsSet data in bossPartsSet)
            {
                if (entry.ID == data.ID)
                {
                    coutCheck++;
                    if (coutCheck > 1)
                    {
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Walks PartList in order and stops at the first matching ID. For entries with IDs {3, 7, 3},
    /// GetPrefab(3) returns the first entry's prefab, and GetPrefab(5) returns null.
    /// </summary>
    public GameObject GetPrefab(int id)
    {
        GameObject result = null;
        foreach (MonsterPartsSet entry in this.PartList)
        {
            if (entry.ID == id)
            {
                result = entry.Prefab;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same first-match scan over BossPartList. An ID that exists only in the normal table
    /// yields null here.
    /// </summary>
    public GameObject GetBossPrefab(int id)
    {
        GameObject result = null;
        foreach (MonsterPartsSet entry in this.BossPartList)
        {
            if (entry.ID == id)
            {
                result = entry.Prefab;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Marked Serializable so Unity can store and edit these ID/prefab pairs as array elements
    /// inside the asset.
    /// </summary>
    [Serializable]
    public class MonsterPartsSet
    {
        /// <summary>
        /// Lookups compare only this value, so only the first entry with a given ID can ever be
        /// returned.
        /// </summary>
        public int ID;
        public GameObject Prefab;
    }
}

/// <summary>
/// Holds the stage map table, the shared item box object, the bonus effect table and the showdown
/// map object.
/// </summary>
public class StageElements : ScriptableObject
{
    [SerializeField]
    private StageSet[] stageMap;
    [SerializeField]
    private GameObject stageItemBox;
    [SerializeField]
    private StageItemSet[] stageItem;
    [SerializeField]
    private GameObject showdownMapObj;

    public StageSet[] StageMap
    {
        get { return stageMap; }
    }
    public GameObject ShowdownMapObj
    {
        get { return showdownMapObj; }
    }
    public GameObject StageItemBox
    {
        get { return stageItemBox; }
    }
    public StageItemSet[] StageItem
    {
        get { return stageItem; }
    }


    /// <summary>
    /// Builds a fresh dictionary from stageMap on each call, so callers own the result and edits to
    /// it don't touch the asset. Dictionary.Add throws ArgumentException on a repeated key, so
    /// every StageID in stageMap must be unique. For example, two entries with StageID 4 make the
    /// whole call fail.
    /// </summary>
    public Dictionary<int, GameObject> GetStageObjDic()
    {
        Dictionary<int, GameObject> result = new Dictionary<int, GameObject>();

        foreach (var item in this.stageMap)
        {
            result.Add(item.StageID, item.StageMapObj);
        }

        return result;
    }

    /// <summary>
    /// Returns the GameObject of the first StageItemSet whose Type equals _type, or null if no
    /// entry has that type.
    /// </summary>
    public GameObject GetStageBonusItem(eStageBonus _type)
    {
        foreach (StageItemSet set in this.stageItem)
        {
            if(set.Type == _type)
            {
                return set.GameObject;
            }
        }
        return null;
    }


    [Serializable]
    public class StageSet
    {
        public int StageID;
        public GameObject StageMapObj;
    }
    /// <summary>
    /// Pairs a bonus type with the effect that represents it; GetStageBonusItem matches on Type.
    /// </summary>
    [Serializable]
    public class StageItemSet
    {
        public eStageBonus Type;
        public FXDestroySelf StageBonusFX;

        /// <summary>
        /// Reads through StageBonusFX, so an entry whose effect was left unassigned throws here
        /// instead of returning null.
        /// </summary>
        public GameObject GameObject
        {
            get { return this.StageBonusFX.gameObject; }
        }
    }
}
