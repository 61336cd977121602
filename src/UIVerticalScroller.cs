/*
 * Lets the user drag the main camera vertically between 1.75 and its starting height through mouse
 * events on SelfCollider, and ChangeState jumps to whichever end is farther. IsAllowed gates
 * everything and toggles the collider; Start must run first, since it caches the camera and
 * limits.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVerticalScroller : MonoBehaviour
{
	public Collider2D	SelfCollider;

	Vector3	firstTouchInputPos = Vector3.zero;
	Vector3 firstTouchCameraPos = Vector3.zero;

	bool	isAllowed = false;
	bool	isTouchedMe = false;
	float	dragDist = 0;
	float	dragThreshold = 25f;
	bool	isDragStarted = false;
	
	Vector3		dragVector;
	Camera		mainCamera;
	float[]		scrollLimit = new float[2];	// low, up
	Vector3		defaultCameraPos;

	public bool IsAllowed
	{
		get { return isAllowed;  }
		set
		{ 
			isAllowed = value;
			if(isAllowed)
				SelfCollider.enabled = true;
			else
				SelfCollider.enabled = false;
		}
	}

	public void SetScrollReset()
	{
		mainCamera.transform.position = defaultCameraPos;
	}

	void Start()
	{
		mainCamera = App.Instance.MainCamera;

		scrollLimit[0] = 1.75f;
		scrollLimit[1] = mainCamera.transform.position.y;
		defaultCameraPos = mainCamera.transform.position;
	}

	/// <summary>
	/// Moves the camera to the other end of the scroll range: down to the lowest height, or back up
	/// to the start.
	/// </summary>
	public void ChangeState()
	{
		if (!isAllowed)
			return;

		Vector3 moveTo = mainCamera.transform.position;
		float middle = (scrollLimit[0] + scrollLimit[1]) * 0.5f;
		// With limits 1.75 and 5.75 the middle is 3.75: a camera at 5 goes to 1.75, one at 3 goes
		// to 5.75.
		moveTo.y = (moveTo.y > middle) ? scrollLimit[0] : scrollLimit[1];
		mainCamera.transform.position = moveTo;
	}

	void OnMouseDown()
	{
		if (!isAllowed)
			return;

		firstTouchInputPos = Input.mousePosition;
		firstTouchCameraPos = mainCamera.transform.position;
		isTouchedMe = true;
	}

	void OnMouseDrag()
	{
		if (!isAllowed || !isTouchedMe)
			return;

		dragVector = firstTouchInputPos - Input.mousePosition;
		dragVector.x = dragVector.z = 0;
		
		if (isDragStarted)
		{
			// Each pixel moves 0.012 world units; dragging down on screen moves the camera up.
			Vector3 moveTo = firstTouchCameraPos + dragVector * 0.012f;
			moveTo.y = Mathf.Max(scrollLimit[0], moveTo.y);
			moveTo.y = Mathf.Min(scrollLimit[1], moveTo.y);
			mainCamera.transform.position = moveTo;
		}
		else
		{
			dragDist = dragVector.magnitude;
			// Movement begins only after a 25-pixel drag, and the start point is reset then so the
			// camera does not jump by that distance.
			if (dragDist >= dragThreshold)
			{
				firstTouchInputPos = Input.mousePosition;
				isDragStarted = true;
			}
		}
	}

	void OnMouseUp()
	{
		if (!isTouchedMe)
			return;

		isTouchedMe = false;
		dragDist = 0;
		isDragStarted = false;
	}
}
