using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Hold to repeat: a press held longer than holdDelay starts OnHoldButton, which presses
/// LevelUPButton again and again until the pointer is lifted or leaves the button. A short tap is
/// left to the button's own click.
/// </summary>
public abstract class UILevelUPButtonEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public Button LevelUPButton;

	const float holdDelay = 0.5f;

	Coroutine holdCoroutine;

	protected bool IsButtonHold { get; private set; }

	public abstract IEnumerator OnHoldButton();

	public void OnPointerDown(PointerEventData eventData)
	{
		release();
		IsButtonHold = true;
		holdCoroutine = StartCoroutine(waitAndRepeat());
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		release();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		release();
	}

	IEnumerator waitAndRepeat()
	{
		yield return new WaitForSeconds(holdDelay);

		if (IsButtonHold)
		{
			yield return OnHoldButton();
		}
	}

	void release()
	{
		IsButtonHold = false;
		if (holdCoroutine != null)
		{
			StopCoroutine(holdCoroutine);
			holdCoroutine = null;
		}
	}
}
