/*
 * Component with no members; it adds nothing beyond being attachable to a GameObject.
 */
using UnityEngine;

public class NewbieLaunchDummy : MonoBehaviour
{
}
