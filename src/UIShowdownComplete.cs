/*
 * Holds Inspector references to an exit button, countdown text and effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UIShowdownComplete : MonoBehaviour
{
    public Button ExitButton;
    public Text CountdownTxt;
    public ParticleSystem UIFX;
}
