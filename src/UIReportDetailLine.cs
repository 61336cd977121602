/*
 * Holds the report items of one cloned line; UIReportDetail appends them in array order.
 */
using UnityEngine;

public class UIReportDetailLine : MonoBehaviour
{
    public UIReportDetailItem[] Items;
}
