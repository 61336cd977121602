/// <summary>
/// Two shield states; ShieldOff is zero, so the default means off.
/// </summary>
public enum SeimeiShieldState
{
	ShieldOff = 0,
	ShieldOn,
}
