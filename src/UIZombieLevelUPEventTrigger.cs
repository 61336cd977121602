/*
 * While the button is held, presses the level-up button every 0.025 seconds whenever it is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIZombieLevelUPEventTrigger : UILevelUPButtonEventTrigger
{
	public override IEnumerator OnHoldButton()
	{
		while(IsButtonHold == true)
		{
			if (LevelUPButton.enabled == true)
				LevelUPButton.onClick.Invoke();
			yield return new WaitForSeconds(0.025f);
		}
	}
}
