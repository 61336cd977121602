/*
 * Holds the camera, canvas, scaler and top/bottom blank rects for screen-margin layout.
 */
using UnityEngine;
using UnityEngine.UI;


public class BlankCamera : MonoBehaviour
{
	public Camera Camera;

	public RectTransform CanvasRect;

	public CanvasScaler UIScaler;

	public RectTransform TopBlank;
	public RectTransform BottomBlank;
} // class BlankCamera
