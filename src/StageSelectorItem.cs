/*
 * Inspector references for one stage entry: its select button, label text and lock icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectorItem : UnityEngine.MonoBehaviour
{
	public Button SelectButton;
	public Text StageText;
	public GameObject LockIcon;
}
