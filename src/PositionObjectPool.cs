/*
 * Pools inactive clones of a component's GameObject under this object. Initialize must run before
 * any Pop or Push: it builds an ObjectPool whose factory clones the given object, parents it here
 * and returns it deactivated. PopBattleObj moves a pooled object to a world position and activates
 * it, and PushBattleObj deactivates it and hands it back.
 */
using UnityEngine;

public class PositionObjectPool<T> : MonoBehaviour where T : MonoBehaviour
{
    private ObjectPool<T> positionObjectPool;

    public void Initialize(T battleObj, short firstCount, short allocCount)
    {
        positionObjectPool = new ObjectPool<T>(firstCount, allocCount,
            () =>
            {
                GameObject newObj = Instantiate(battleObj.gameObject);
                newObj.transform.SetParent(transform);
                // Copies this pool's local position to the new clone. PopBattleObj sets the world
                // position anyway.
                newObj.transform.localPosition = transform.localPosition;
                T newComp = newObj.GetComponent<T>();
                newObj.SetActive(false);
                return newComp;
            });
    }

    /// <summary>
    /// 활성 오브젝트를 위치시키고 활성화한다.
    /// </summary>
    public virtual T PopBattleObj(Vector2 spawnPos)
    {
        T obj = positionObjectPool.Pop();
        obj.transform.position = spawnPos;
        obj.gameObject.SetActive(true);
        return obj;        
    }

    /// <summary>
    /// 활성 오브젝트를 비활성화한다.
    /// </summary>
    public virtual void PushBattleObj(T target)
    {
        target.gameObject.SetActive(false);
        positionObjectPool.Push(target);
    }

    private void OnDestroy()
    {
    }
}
