/*
 * Writes the last 12 characters of PhoneInfo.UID, upper-cased, into this GameObject's Text on
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionUserID : MonoBehaviour
{
	void Awake()
	{
		Text me = gameObject.GetComponent<Text>();

		string fullUID = PhoneInfo.UID;
		string convUID = fullUID.Substring(fullUID.Length - 12, 12);
		convUID = convUID.ToUpper();

		me.text = convUID;
	}
}
