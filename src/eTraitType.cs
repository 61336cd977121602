/// <summary>
/// Zombie traits. Each value is the word ID of the trait's name, and the value plus one is the
/// word ID of its description. Death is last, so the weighted pick in the lobby walks it last.
/// Saved by name.
/// </summary>
public enum eTraitType
{
	None		= 0,
	NoTrait		= 110010,
	Splash		= 110020,
	CrossSplash	= 110030,
	DotDamage	= 110040,
	ExploDeath	= 110050,
	Death		= 110060,
}
