/// <summary>
/// Cool-down kinds, numbered implicitly from ADGoldBuff at zero to ShowdownClose.
/// </summary>
public enum eCoolTime {
	ADGoldBuff,
	ADAttBuff,
	ADSpeedBuff,
	ADCandy,
	Overload,
	ShowdownClose,
}
