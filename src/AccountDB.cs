/// <summary>
/// One row of account data: experience, gold and gem totals for a level.
/// </summary>
public class AccountDB
{
	public double EXP;
	public long Gold;
	public int Gem;
} // class AccountDB
