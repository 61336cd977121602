/// <summary>
/// Holds a candy shop entry's goods count, goods bonus and gold bonus.
/// </summary>
public class CandyShopDB
{
	public int GoodsCount;
	public int GoodsBonusCount;
	public long GoldBonusCount;
} // class CandyShopDB
