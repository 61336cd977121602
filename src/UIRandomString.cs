/*
 * Gives the sibling UIStringController a random string ID on Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UIStringController))]
public class UIRandomString : MonoBehaviour
{
    private void Awake()
    {
        UIStringController uiString = GetComponent<UIStringController>();
        // The int overload of Range excludes its max, so the +1 makes MaxStrID reachable.
        int calculatedStrID = Random.Range(MinStrID, MaxStrID + 1);
        uiString.StringID = calculatedStrID;
    }

    public int MinStrID;
    public int MaxStrID;
}
