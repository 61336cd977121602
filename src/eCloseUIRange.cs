/// <summary>
/// Which open windows a research panel closes when it is shown; Specified keeps to its TargetUI.
/// </summary>
public enum eCloseUIRange
{
	Specified,
}
