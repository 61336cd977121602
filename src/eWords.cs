/// <summary>
/// Showdown texts. Each value is a word ID; GoblinSquare + 10 * k names the place of the k-th
/// showdown creature.
/// </summary>
public enum eWords
{
	VerticalUnitName	= 130001,
	Country				= 130002,
	GoblinSquare		= 130100,
}
