/*
 * Launches zombies from a per-stage pool. OnStageReady copies the stage's zombies and enables
 * launching, LaunchZombie picks and fires them, and OnStageFinish empties the pool and disables
 * launching. Each launch removes the zombie from the pool, aims it at a random point in the play
 * fence, reports its ID and plays a launch sound, so a zombie goes at most once per stage.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ZombieLauncher : MonoBehaviour
{
    List<Zombie> candidZombies;
    bool clickEnable;
    List<int> feZomID;

    /// <summary>
    /// IDs in this list get the female launch sound clips.
    /// </summary>
    public ZombieLauncher()
    {
        feZomID = new List<int>();
        feZomID.Add(117);
        feZomID.Add(121);
        feZomID.Add(122);
        feZomID.Add(123);
    }
    // Use this for initialization
    void Start ()
    {
        
    }

    /// <summary>
    /// Returns -1 before OnStageReady, after OnStageFinish or when the pool is empty. Otherwise it
    /// launches a random candidate and returns that zombie's ID.
    /// </summary>
    public int LaunchZombie(Action<int> refreshZomCount)
    {
        // Checked first, so the pool, which is still null before OnStageReady, is never read.
        if (!clickEnable)
        {
            return -1;
        }
        int candcount = candidZombies.Count;
        if( candcount == 0 )
        {
            return -1;
        }
        int launchIndex = UnityEngine.Random.Range(0, candcount);
        Zombie zom = candidZombies[launchIndex];
        LaunchZombie(zom, refreshZomCount, false);
        return zom.ZombieID;
    }

    /// <summary>
    /// With the Twin Launcher's chance a launch brings one more zombie from the pool, flying with
    /// the derived trail (isDerived).
    /// </summary>
    public void LaunchZombie(Zombie launchThisTime, Action<int> refreshZomCount, bool isTouched = false, bool isDerived = false)
    {
        candidZombies.Remove(launchThisTime);

        // Reseeds from the clock, which also affects the later sound and derive rolls.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
        float x = UnityEngine.Random.Range(CommonResources.PlayFence.x, CommonResources.PlayFence.y);
        float y = UnityEngine.Random.Range(CommonResources.PlayFence.z + 5f, CommonResources.PlayFence.w);
        // PlayFence x..y bounds the horizontal pick, which is then widened by 1.25, and z+5..w
        // bounds the vertical one.
        Vector3 random = new Vector3(x * 1.25f, y, 0.0f);

        Vector3 direction = (random - launchThisTime.transform.position).normalized;

        launchThisTime.Launch(direction, isDerived);

        int zomID = launchThisTime.ZombieID;
        refreshZomCount.Invoke(zomID);

        if (!isTouched)
        {
            if (!feZomID.Contains(zomID))
            {
                App.Instance.Sound.Fx.Play(eSFXType.Battle, string.Format("Battle_ZombieLaunch{0}", UnityEngine.Random.Range(0, 2)));
            }
            else
            {
                App.Instance.Sound.Fx.Play(eSFXType.Battle, string.Format("Battle_ZombieLaunch_female{0}", UnityEngine.Random.Range(0, 2)));
            }
        }
        else
        {
            if (!feZomID.Contains(zomID))
            {
                // Touched launches choose from three clip variants instead of two.
                App.Instance.Sound.Fx.Play(eSFXType.Battle, string.Format("Battle_ZombieLaunch{0}", UnityEngine.Random.Range(0, 3)), 0f, false);
            }
            else
            {
                App.Instance.Sound.Fx.Play(eSFXType.Battle, string.Format("Battle_ZombieLaunch_female{0}", UnityEngine.Random.Range(0, 3)), 0f, false);
            }
        }
        // The isDerived check blocks chaining, so one call adds at most one extra launch.
        if (!isDerived && candidZombies.Count > 0 && UnityEngine.Random.value < App.Instance.GameData.BattleStatusDic[eBattleStatus.DeriveChance])
        {
            LaunchZombie(candidZombies[UnityEngine.Random.Range(0, candidZombies.Count)], refreshZomCount, isTouched, true);
        }
    }
    public void OnStageReady()
    {
        // A copy, so removing launched zombies leaves CurrentZombie untouched.
        candidZombies = new List<Zombie>(CommonResources.CurrentZombie);
        clickEnable = true;
    }
    public void OnStageFinish()
    {
        candidZombies.Clear();
        clickEnable = false;
    }
}
