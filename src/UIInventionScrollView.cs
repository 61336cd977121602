/*
 * Makes every object in ViewGroup follow this component: all are activated on enable and
 * deactivated on disable.
 */
using UnityEngine;

public class UIInventionScrollView : MonoBehaviour
{
	public GameObject[] ViewGroup;
	void OnEnable()
	{
		foreach (GameObject go in ViewGroup)
		{
			go.SetActive(true);
		}
	}
	void OnDisable()
	{
		foreach (GameObject go in ViewGroup)
		{
			go.SetActive(false);
		}
	}
}
