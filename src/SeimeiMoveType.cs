/// <summary>
/// Movement modes with Normal fixed at zero, then Warp and Idle.
/// </summary>
public enum SeimeiMoveType
{
	Normal = 0,
	Warp ,
	Idle,
}
