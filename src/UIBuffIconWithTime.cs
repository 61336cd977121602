/*
 * Holds the Text used as a buff icon's time label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuffIconWithTime : MonoBehaviour
{
    public Text Time;
}
