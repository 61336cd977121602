/// <summary>
/// Monster IDs of the ten bosses, in the order of the showdowns (2001 is the first).
/// </summary>
public static class MonsterDetail
{
	public const int ESCORT_GALLEON	= 2001;		// Mother Ship
	public const int KING_LOBSTER	= 2002;		// Head Hunter
	public const int KING_GHOST		= 2003;		// Phantom Ship
	public const int Ice_KING		= 2004;		// Dr.Chicken
	public const int FIRE_QUEEN		= 2005;		// Red Hood
	public const int GREEN_KING		= 2006;		// Radiowave
	public const int SOIL_KING		= 2007;		// Nightmare
	public const int MAGIC_KING		= 2008;		// Seimei
	public const int SUN_KING		= 2009;		// Prince
	public const int MOON_KING		= 2010;		// Dust Flower
}
