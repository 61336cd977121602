/*
 * Places up to four electric towers, one per second, at the corners of the play fence and parents
 * them to the boss. StartMakeTower subscribes a per-frame timer tied to the boss's lifetime. Each
 * time the timer reaches CREATE_TIME, CreateElectricTower places the next corner tower and resets
 * the timer. ForceDestroyTowers disposes the timer and destroys the towers, which allows a fresh
 * start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class ElectricTowerMaker {
    private const int MAX_CREATE_NUM = 4;
    private const float CREATE_TIME = 1f;

    private Monster boss;
    /// <summary>
    /// Non-null while the per-frame timer runs; StartMakeTower uses it to refuse a second start.
    /// </summary>
    private IDisposable updateCanceler;
    private IDisposable attackWholeZombieCanceler;
    private List<GameObject> towerList;

    private float elapsedTime;
    /// <summary>
    /// Chooses the corner for the next tower and stops the timer's work once it reaches
    /// MAX_CREATE_NUM.
    /// </summary>
    private int currentCreateNum;
    private bool isTimerOn;

    private SoundSystem soundSystem;

    public ElectricTowerMaker( Monster boss ) {
        this.boss = boss;

        towerList = new List<GameObject>();
        soundSystem = App.Instance.Sound;
    }

    /// <summary>
    /// After four towers the Where filter skips every frame, but the subscription stays until it is
    /// disposed or the boss is destroyed through AddTo.
    /// </summary>
    public void StartMakeTower( ) {
        if( updateCanceler != null) {
            return;
        }

        updateCanceler = Observable.EveryUpdate().Where( _ => currentCreateNum < MAX_CREATE_NUM ).Subscribe( _ => {
            elapsedTime += Time.deltaTime;

            // Elapsed time reaches CREATE_TIME once per second, so towers appear about 1, 2, 3 and
            // 4 seconds after the start.
            if(elapsedTime >= CREATE_TIME) {
                CreateElectricTower();
            }
        }).AddTo( boss );
    }

    public void ForceDestroyTowers() {
        if(updateCanceler != null) {
            updateCanceler.Dispose();
            // Setting this to null lets StartMakeTower run again.
            updateCanceler = null;
        }

        if(attackWholeZombieCanceler != null) {
            attackWholeZombieCanceler.Dispose();
        }

        destroyTowers();
    }

    /// <summary>
    /// Corners follow PlayFence as (x,w), (y,w), (y,z), (x,z), each pulled 1 unit inward when x is
    /// less than y and z is less than w. Only counts 0 to 3 pick a corner; any other count would
    /// leave the tower at the origin.
    /// </summary>
    private void CreateElectricTower() {
        Vector2 firstPos = new Vector2( CommonResources.PlayFence.x, CommonResources.PlayFence.z);
        Vector2 secondPos = new Vector2( CommonResources.PlayFence.y, CommonResources.PlayFence.w );

        GameObject Tower = App.Instance.FXElements.BossRadiowaveStaffElectricTower;
        GameObject electricTower = GameObject.Instantiate( Tower.gameObject );
        // Parented to the boss, so destroying the boss also destroys the towers.
        electricTower.transform.parent = boss.transform;

        float inset = 1;
        Vector2 targetPos = Vector2.zero;
        if(currentCreateNum == 0) {
            targetPos = new Vector2( firstPos.x + inset, secondPos.y - inset);
        } else if (currentCreateNum == 1) {
            targetPos = new Vector2( secondPos.x - inset, secondPos.y - inset );
        } else if(currentCreateNum == 2) {
            targetPos = new Vector2( secondPos.x - inset, firstPos.y + inset );
        } else if(currentCreateNum == 3) {
            targetPos = new Vector2( firstPos.x + inset, firstPos.y + inset );
        }

        electricTower.transform.position = targetPos;
        towerList.Add( electricTower );

        PlayDispositionElectricTowerFX( targetPos );
        PlayDispositionElectricTowerSoundFX();

        currentCreateNum++;
        elapsedTime = 0;
    }

    /// <summary>
    /// Towers already destroyed compare equal to null in Unity and are skipped. Each one is
    /// deactivated first because Destroy only takes effect at the end of the frame.
    /// </summary>
    private void destroyTowers() {
        for(int i = towerList.Count - 1; i >= 0; i--) {
            if(towerList[i] == null) {
                continue;
            }

            GameObject obj = towerList[i].gameObject;
            obj.SetActive( false );
            GameObject.Destroy( obj );
        }

        towerList.Clear();
        // Resetting the count lets a later start place all four corners again.
        currentCreateNum = 0;
    }

    private void PlayDispositionElectricTowerFX( Vector3 targetFxPos ) {
    }

    private void PlayDispositionElectricTowerSoundFX() {
        soundSystem.Fx.Play( eSFXType.Battle, "Battle_Boss_DispositionElectricTower", 0f, false );
    }

    private IEnumerator spendCreateTime() {
        while(elapsedTime <= CREATE_TIME) {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }
}
