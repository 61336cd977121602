/// <summary>
/// Facts the device reports about itself (App.GetNativeInfo).
/// </summary>
public class NativeInfo
{
	/// <summary>
	/// Two-letter country code, empty while unknown.
	/// </summary>
	public string CountryISOCode = string.Empty;
}
