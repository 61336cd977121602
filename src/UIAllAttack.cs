/*
 * Holds the execute button reference for other code to wire up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAllAttack : MonoBehaviour
{
    public Button ExcuteButton;
}
