/*
 * Groups a list of stage entries under one title text as a single row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StageSelectorLine : MonoBehaviour
{
	public Text SetTitle;
	public List<StageSelectorItem> Items;
}
