/**
 * 時刻エラーの場合： 「スキップ、無視、不明」.
 */
public enum eErrorTime
{
	/// <summary>
	/// Passed is 0, so an unset value reads as Passed, not Unknown.
	/// </summary>
	Passed,	// ズルしていたら.
	Ignored,// （無視）.
	Unknown,// タイムオーバー.
}
