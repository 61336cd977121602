/*
 * Forces the LayoutGroup on this same object to lay out again one frame after each enable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UILayoutForceUpdate : MonoBehaviour
{
    LayoutGroup layoutGroup;

    void Awake()
    {
        layoutGroup = GetComponent<LayoutGroup>();
    }

    void OnEnable()
    {
        StartCoroutine(ForceUpdate());
    }

    IEnumerator ForceUpdate()
    {
        // Waiting one frame lets anything enabled in the same frame take part in the rebuild.
        yield return null;
        layoutGroup.enabled = false;
        // Turning the group off and on again marks its layout for rebuild.
        layoutGroup.enabled = true;
    }

    void OnDisable()
    {
        // Stops a pending toggle when only this component is disabled while its object stays
        // active.
        StopAllCoroutines();
    }
}
