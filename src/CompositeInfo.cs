using UnityEngine;

/// <summary>
/// Said by App.OnZombieComposite when two zombies merge: where and into which zombie. A struct, so
/// each listener may shift its own copy of Pos.
/// </summary>
public struct CompositeInfo
{
	public Vector3 Pos;
	public int ZomID;
}
