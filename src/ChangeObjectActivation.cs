/*
 * Mirrors this component's enabled state onto each object in TargetList: enabling it activates
 * them and disabling it deactivates them, in the editor too because of ExecuteInEditMode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ChangeObjectActivation : MonoBehaviour
{
    public List<GameObject> TargetList;


    //-------------------------------------------------------
    private void OnEnable()
    {
        this.changeActivation(true);
    }

    private void OnDisable()
    {
        this.changeActivation(false);
    }

    private void changeActivation(bool active)
    {
        // With a null or empty list there is nothing to toggle, so both OnEnable and OnDisable
        // return without doing anything.
        if (this.TargetList == null || this.TargetList.Count == 0)
        {
            return;
        }

        foreach (var item in this.TargetList)
        {
            item.SetActive(active);
        }
    }
}
