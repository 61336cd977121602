/*
 * References for the auto-attack toggle UI; other code drives them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAutoAttack : MonoBehaviour
{
    public Button OnOffButton;
    public GameObject OnImage;
    public GameObject OffImage;
    public Slider Gauge;
    
}
