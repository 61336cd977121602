/// <summary>
/// Kind of sound effect; SoundSystem plays Battle at High priority and UI at Normal.
/// </summary>
public enum eSFXType
{
	UI,
	Battle,
}
