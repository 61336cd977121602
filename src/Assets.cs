using UnityEngine;

/// <summary>
/// Loads sounds and the build note from Resources: effects from Sound/SFX, music from Sound/BGM.
/// </summary>
public static class Assets
{
	const string sfxPath = "Sound/SFX/";
	const string bgmPath = "Sound/BGM/";
	const string buildInfoPath = "BuildInfo";

	/// <summary>
	/// Null when no effect has this name.
	/// </summary>
	public static AudioClip GetSFX(string name)
	{
		return Resources.Load<AudioClip>(sfxPath + name);
	}

	public static AudioClip GetMusic(string name)
	{
		return Resources.Load<AudioClip>(bgmPath + name);
	}

	/// <summary>
	/// Three lines (engine version, date, build number), or null when the build wrote none.
	/// </summary>
	public static TextAsset GetBuildInfo()
	{
		return Resources.Load<TextAsset>(buildInfoPath);
	}
}
