/// <summary>
/// Screen shape by aspect: the ordinary 16:9, the long 18:9 phones and the wide 3:4 tablets.
/// </summary>
public enum eScreenType
{
	Wide16_9,
	Wide18_9,
	Wide3_4,
}
