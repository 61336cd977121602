/// <summary>
/// Result code of a rewarded ad, passed on as an int. The lobby pays the reward for Success and,
/// with a notice, for Unknown (closed without a reward event); 2 is the lobby's own code for no
/// connection.
/// </summary>
public enum eAdsPlayResult
{
	Success = 0,
	NoAd = 1,
	NetworkError = 3,
	Unknown = 4,
}
