/*
 * A bonus pickup that flies in from off-screen, passes two random points near the map center and
 * leaves past the opposite edge. Initialize resets it for one pass and subscribes a per-frame
 * mover kept in moveCancel. IsInBoundSize is the tap hit test. OnPickedBox plays the stored
 * effect, runs the stored action and signals when the effect finishes.
 */
using UnityEngine;

using UniRx;
using UniRx.Triggers;
using System;

public class StageBonusItem : MonoBehaviour
{
    public Transform Body;

    public bool IsEnable { get; set; }
    public float MoveSpeedRatio { get; set; }
    eStageBonus bonusType;

    System.Action ItemAction;
    FXDestroySelf preservedItemFX;

    /// <summary>
    /// Pick radius in world units, measured from Body.
    /// </summary>
    const float boundRange = 0.8f;
    IDisposable moveCancel;

    /// <summary>
    /// Sets the item up for one pass. Each call ends the last pass's mover and subscribes a new one.
    /// </summary>
    public void Initialize(FXDestroySelf itemFX, System.Action itemAction, eStageBonus _type)
    {
        if (moveCancel != null)
            moveCancel.Dispose();
        preservedItemFX = itemFX;
        // The effect stays hidden until the item is picked.
        preservedItemFX.gameObject.SetActive(false);
        ItemAction = itemAction;
        bonusType = _type;

        Vector4 boundary = CommonResources.PlayFence;
        Vector2 mapCenter = CommonResources.PlayCenter;
        float screenTop = CommonResources.ScreenTopPos;
        float screenBottom = CommonResources.ScreenBottomPos;

        // spawn & reset position
        float randX = (UnityEngine.Random.value <= 0.5f) ? boundary.x : boundary.y;
        // Spawns 2 units outside the chosen fence side and ends at the opposite fence X; e.g.
        // fence x = -3 gives a start at -5 and an end at boundary.y.
        randX = (randX < 0) ? randX - 2f : randX + 2f;
        float endX = (randX < 0) ? boundary.y : boundary.x;

        float randY = UnityEngine.Random.value * 3f;
        // Starts 2 to 5 units beyond the top or bottom of the screen and ends 2 units past the
        // opposite edge.
        float randomPosY =  (UnityEngine.Random.value <= 0.5f) ? (screenBottom - 2f - randY) : (screenTop + 2f + randY);
        float endY = ( randomPosY < mapCenter.y) ? screenTop + 2f : screenBottom - 2f;
        
        Vector2 fromPos = new Vector2(randX, randomPosY);

        Vector2[] movePath = new Vector2[3];
        // Both waypoints fall within ±2.5 units of the map center.
        movePath[0] = new Vector2(mapCenter.x + (UnityEngine.Random.value - 0.5f) * 5f, mapCenter.y + (UnityEngine.Random.value - 0.5f) * 5f);
        movePath[1] = new Vector2(mapCenter.x + (UnityEngine.Random.value - 0.5f) * 5f, mapCenter.y + (UnityEngine.Random.value - 0.5f) * 5f);
        movePath[2] = new Vector2(endX, endY);

        transform.position = fromPos;
        int movePhase = 0;
        float speed = 0.5f;

        moveCancel = this.UpdateAsObservable()
            .Delay(TimeSpan.FromSeconds(UnityEngine.Random.Range(0f , 1f)))
            .Subscribe((_) =>
        {
            // A MoveSpeedRatio of 0 leaves the item in place.
            transform.position = Vector3.Slerp(transform.position, movePath[movePhase], Time.deltaTime * speed * MoveSpeedRatio);

            Vector2 currentPos = transform.position;
            float distance = (movePath[movePhase] - currentPos).magnitude;
            // A waypoint counts as reached within 1 unit, which advances movePhase.
            if (distance < 1f)
            {
                ++movePhase;
                // After the last waypoint the item hides and stops its own mover.
                if (movePhase == movePath.Length)
                {
                    IsEnable = false;
                    this.gameObject.SetActive(false);
                    moveCancel.Dispose();
                }
            }
        });
    }

    public IObservable<Unit> OnPickedBox()
    {
        // The work runs on each subscription, so every subscriber replays the effect and calls
        // ItemAction again.
        return Observable.Create<Unit>(observer =>
        {
            // battle field item
            Vector3 prPos = transform.position;
            if ( bonusType == eStageBonus.MonsterAllDead)
            {
                // The all-monsters-dead effect is centered horizontally at the camera's height.
                prPos.x = 0f;
                prPos.y= App.Instance.MainCamera.transform.position.y;
            }

            preservedItemFX.transform.position = prPos;
            preservedItemFX.gameObject.SetActive(true);
            preservedItemFX.Play();

            this.gameObject.SetActive(false);
            ItemAction();

            // The action returned by Subscribe is kept so disposing the observable unhooks the
            // finish callback.
            System.Action fxCancel = preservedItemFX.OnFinishFX.Subscribe(() =>
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            });

            return Disposable.Create(() =>
            {
                fxCancel();
            });
        });
    }

    public bool IsInBoundSize(Vector3 pos)
    {
        // Copies z so only the x,y distance decides a hit.
        pos.z = transform.position.z;
        if ((Body.position - pos).magnitude <= boundRange)
            return true;
        return false;
    }

    void OnDestroy()
    {
        // Stops the mover if the object is destroyed mid-flight.
        if (moveCancel != null)
            moveCancel.Dispose();
    }
}
