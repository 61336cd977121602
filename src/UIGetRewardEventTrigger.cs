/*
 * While the button is held, fires the level-up button's click every 0.2 seconds, about five times
 * a second.
 */
using UnityEngine;
using System.Collections;

public class UIGetRewardEventTrigger : UILevelUPButtonEventTrigger
{
	public override IEnumerator OnHoldButton()
	{
		while (IsButtonHold)
		{
            if (LevelUPButton.enabled)
            {
                // Checks the Button component's enabled flag, not its interactable state, before
                // invoking the click.
                LevelUPButton.onClick.Invoke();
            }
			


			yield return new WaitForSeconds(0.2f);
		}
	}
}
