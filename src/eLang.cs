/// <summary>
/// Language codes numbered from EN at zero; Unknown, last, is eleven.
/// </summary>
public enum eLang
{
	EN,
	JP,
	ZhHant,
	KR,
	DE,
	FR,
	ZhHans,
	ES,
	HI,
	RU,
	TH,
	Unknown,
}
