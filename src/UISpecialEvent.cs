/*
 * Inspector references to a panel of special event buttons and its close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpecialEvent : MonoBehaviour
{
	public Button	Gold, Candy, Showdown;
	public Button	ZomGradeUP, ZomLevelUp100;
	public Button	ResetMaxStage, StageAdd50;
	public Button	LvUp;
	public Button	Overload;
	public Button	Close;
}
