/*
 * One showdown list entry's widgets plus the stage ID it starts from.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowdownWindowItem : MonoBehaviour

{
	public Button			Button;	
	public Image			Icon;
	public Text			StageName;
	public Text			LocationName;
	public GameObject	ClearMask;

	public int			StartStageID{ get; set; }

}
