/*
 * Holds Inspector references for a stage selector: template line, background button and overlay
 * gradient.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelector : MonoBehaviour {

	public StageSelectorLine RefLine;
	public Button BackgroundBttn;
	public Gradient OverlayColor;
}
