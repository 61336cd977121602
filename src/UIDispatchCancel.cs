/*
 * Holds the cancel-dispatch dialog's background, Yes and No buttons for other code to wire.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDispatchCancel : MonoBehaviour
{
    public Button BackgroundBttn;
    public Button Yes;
    public Button No;
}
