/*
 * Exit confirmation references: yes and no buttons plus a message text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIExitGame : MonoBehaviour
{
    public Button Yes;
    public Button No;
    public Text Content;
}
