/// <summary>
/// Effect channel priority. SoundSystem compares the numbers, so the order must stay
/// Low &lt; Normal &lt; High.
/// </summary>
public enum eSFX_Priority
{
	Low,
	Normal,
	High,
}
