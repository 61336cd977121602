/*
 * Scrolls a looping background made of two stacked copies of a stage prefab. Every frame, both
 * copies move down by MoveSpeed. A copy whose center drops below minus half its height is moved
 * directly above the other copy. CreateStageObj must run before ReplaceStageObj, which disposes
 * the running scroll subscription and rebuilds both copies.
 */
using UnityEngine;
using System;

using UniRx;
using UniRx.Triggers;


public class StageMover : MonoBehaviour
{
    public float MoveSpeed { get; set; }

    public int CurrentMapID { get; set; }

    GameObject[] stageObj = new GameObject[2];
    /// <summary>
    /// Half the height of one copy, taken from the first copy's renderer; both copies come from the
    /// same prefab.
    /// </summary>
    float stageHeightHalf;

    IDisposable stageMoveCancel;

    // need only one stage maps. No more
    public void ReplaceStageObj(GameObject _stage)
    {
        stageMoveCancel.Dispose();

        // destroy old
        foreach (GameObject obj in stageObj)
        {
            Destroy(obj);
        }

        // create new
        CreateStageObj(_stage);
    }

    public void CreateStageObj(GameObject _stage)
    {
        for (int i = 0; i < stageObj.Length; ++i)
        {
            stageObj[i] = Instantiate(_stage);
            stageObj[i].transform.parent = this.transform;
            // Each new copy is told its position changed; copies without a receiver ignore it.
            stageObj[i].BroadcastMessage("OnPosChanged",SendMessageOptions.DontRequireReceiver);
        }

        stageHeightHalf = stageObj[0].GetComponent<Renderer>().bounds.size.y * 0.5f;

        // 1. setting stage position
        stageObj[0].transform.position = new Vector3(0, stageHeightHalf, 0);
        // With a height of 10, the copies sit at y = 5 and y = 15, so the first copy's bottom is
        // at 0.
        stageObj[1].transform.position = getNextBackPos(1);

        // On 3:4 screens both copies are widened by 10%.
        if (PhoneInfo.ScreenType == eScreenType.Wide3_4)
        {
            Vector3 newMapScale = stageObj[0].transform.localScale;
            newMapScale.x *= 1.1f;
            stageObj[0].transform.localScale = newMapScale;
            stageObj[1].transform.localScale = newMapScale;
        }

        stageMoveCancel = this.UpdateAsObservable()
            .Subscribe((_) =>
            {
                for (int i = 0; i < 2; ++i)
                    moveBackground(i);
            });
    }

    public void DoSomethingSpecialToMap(int index)
    {
        for (int i = 0; i < stageObj.Length; ++i)
        {
            // Index 0, 1 and 2 each send one effect message to both copies; any other index does
            // nothing.
            if (index == 0)
            {
                this.stageObj[i].BroadcastMessage("FirstMapFX", SendMessageOptions.DontRequireReceiver);
            }
            else if (index == 1)
            {
                this.stageObj[i].BroadcastMessage("ZoomMapFX", SendMessageOptions.DontRequireReceiver);
            }

            if (index == 2)
            {
                this.stageObj[i].BroadcastMessage("FinishMapFX", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void moveBackground(int id) // id == 0 ~ 1
    {
        Vector3 pos = stageObj[id].transform.position;
        pos.y -= Time.deltaTime * MoveSpeed;
        // With a height of 10, a copy at y = -5.1 while the other is at 5 is moved to 15.
        if (pos.y < -stageHeightHalf)
        {
            stageObj[id].transform.position = getNextBackPos(id);

            // This recursive call applies the current frame's movement again to the copy that was
            // just moved, where the copy it was placed on has not moved yet this frame.
            if (id == 0)
                moveBackground(id);

            // Sent from the mover itself, so it reaches both copies.
            BroadcastMessage("OnPosChanged",SendMessageOptions.DontRequireReceiver);
        }
        else
            stageObj[id].transform.position = pos;        
    }

    Vector3 getNextBackPos(int nextID)
    {
        // The new position is always based on the other copy.
        int mover = (nextID == 0) ? 1 : 0;
        Vector3 mp = stageObj[mover].transform.position;

        mp.y = (mp.y + stageHeightHalf * 2);
        return mp;
    }
}
