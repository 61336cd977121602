/// <summary>
/// A long kept masked in memory, so the plain amount is not found by scanning memory. The mask
/// changes on every write.
/// </summary>
public class SimpleLongEncrypt
{
	static System.Random maskSource = new System.Random();

	long mask;
	long masked;

	public SimpleLongEncrypt()
	{
		Value = 0;
	}

	public long Value
	{
		get { return masked ^ mask; }
		set
		{
			mask = ((long)maskSource.Next() << 32) ^ maskSource.Next();
			masked = value ^ mask;
		}
	}
}
