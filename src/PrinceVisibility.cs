/// <summary>
/// Visibility states, None at zero, then Visible, InVisible and invisibling.
/// </summary>
public enum PrinceVisibility
{
	None			,
	Visible			,
	InVisible		,
	invisibling		,
}
