/*
 * Switches every ViewGroup object on when this component is enabled and off when it is disabled.
 */
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public GameObject[] ViewGroup;

    void OnEnable()
    {
        foreach (var element in ViewGroup)
            element.SetActive(true);
    }
    void OnDisable()
    {
        foreach (var element in ViewGroup)
            element.SetActive(false);
    }
}
