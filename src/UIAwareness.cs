/*
 * Holds a reference to the text that shows the account level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIAwareness : MonoBehaviour
{
	public Text AccountLevel;
}
