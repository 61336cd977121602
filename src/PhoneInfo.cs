using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// Device facts (network, language, screen, ids) and the save file paths under the data folder.
/// </summary>
public static class PhoneInfo
{
	const string languageKey = "Language";
	const string krAgreementKey = "KRAgreementAccepted";
	const string deviceIDKey = "DeviceID";

	public static bool IsEnableNetwork
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	/// <summary>
	/// The chosen language is kept in PlayerPrefs; the first start takes it from the system
	/// language.
	/// </summary>
	public static eLang Language
	{
		get
		{
			if (!PlayerPrefs.HasKey(languageKey))
			{
				return systemLanguage();
			}
			return (eLang)PlayerPrefs.GetInt(languageKey);
		}
		set
		{
			PlayerPrefs.SetInt(languageKey, (int)value);
			PlayerPrefs.Save();
		}
	}

	public static eScreenType ScreenType
	{
		get
		{
			float ratio = (float)Screen.height / Screen.width;
			if (ratio >= 1.95f)
			{
				return eScreenType.Wide18_9;
			}
			if (ratio <= 1.4f)
			{
				return eScreenType.Wide3_4;
			}
			return eScreenType.Wide16_9;
		}
	}

	/// <summary>
	/// Long screens match the canvas to the width, the others to the height.
	/// </summary>
	public static float ScreenMatchValue
	{
		get { return ScreenType == eScreenType.Wide18_9 ? 0f : 1f; }
	}

	public static bool IsKRAgreementAccepted
	{
		get { return PlayerPrefs.GetInt(krAgreementKey, 0) == 1; }
		set
		{
			PlayerPrefs.SetInt(krAgreementKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The device id, made once and kept in PlayerPrefs.
	/// </summary>
	public static string UID
	{
		get
		{
			if (!PlayerPrefs.HasKey(deviceIDKey))
			{
				PlayerPrefs.SetString(deviceIDKey, SystemInfo.deviceUniqueIdentifier);
				PlayerPrefs.Save();
			}
			return PlayerPrefs.GetString(deviceIDKey);
		}
	}

	/// <summary>
	/// The signed-in game service account, empty when nobody is signed in.
	/// </summary>
	public static string UserID
	{
		get
		{
			var user = NPBinding.GameServices.LocalUser;
			return user.IsAuthenticated ? user.Identifier : string.Empty;
		}
	}

	public static string Model
	{
		get { return SystemInfo.deviceModel; }
	}

	public static string GetSavePath(eFile file)
	{
		return GetSavePath(file.ToString() + ".data");
	}

	public static string GetSavePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// The folder of one backup slot, made when missing.
	/// </summary>
	public static string GetBackupSavePath(int slot)
	{
		string path = Path.Combine(Application.persistentDataPath, "Backup", slot.ToString());
		Directory.CreateDirectory(path);
		return path;
	}

	public static string GetEmergencyBackupSavePath()
	{
		return Path.Combine(Application.persistentDataPath, "Emergency.data");
	}

	static eLang systemLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese: return eLang.JP;
			case SystemLanguage.Korean: return eLang.KR;
			case SystemLanguage.German: return eLang.DE;
			case SystemLanguage.French: return eLang.FR;
			case SystemLanguage.Spanish: return eLang.ES;
			case SystemLanguage.Russian: return eLang.RU;
			case SystemLanguage.Thai: return eLang.TH;
			case SystemLanguage.ChineseTraditional: return eLang.ZhHant;
			case SystemLanguage.ChineseSimplified: return eLang.ZhHans;
			default: return eLang.EN;
		}
	}
}
