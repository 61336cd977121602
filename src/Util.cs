/*
 * Defines the MonsterStatus data record and a helper that searches a transform tree for a named
 * child.
 */
using UnityEngine;

public class MonsterStatus
{
    public int ID;
    public GameObject Prefab;
    public float MaxHP;
    public float MaxShield;
    public long Reward;
}

public static class Util
{
    /// <summary>
    /// Tries Find on the target first, then searches each child subtree in order, depth first. It
    /// returns the first match, or null if none exists.
    /// </summary>
    public static Transform FindChild(Transform target, string _name)
    {
        Transform result = target.Find(_name);

        if (result == null)
        {
            int ChildCount = target.childCount;
            for (int i = 0; i < ChildCount; ++i)
            {
                Transform child = target.GetChild(i);
                Transform Trans = FindChild(child, _name);
                if (Trans != null)
                    return Trans;
            }
        }
        return result;
    }
}
