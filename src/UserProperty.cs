/*
 * Keeps a player's whole game state in memory and persists it as a set of AES-encrypted JSON
 * files, one per eFile kind, plus a version file that records account, device, app version and a
 * SHA1 hash of each other file. Loading reads the version file first: LoadVersionData fills
 * hashDic and classifies the player, and only then can getDecryptData check and decrypt the rest,
 * which the Load* methods parse into containers rebuilt by InitializeUserProperty. Saving runs the
 * Save* methods into dataForSaveDic, with SaveVersion last so it records the fresh hashes, then
 * writes the files. Failed loads fall back to rotating backup slots and then an emergency copy,
 * and a cloud path swaps the same encrypted file set through dataForCloudDic.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using MiniJSON;
using Encryption;
using UniRx.Triggers;
using UniRx;

public class UserProperty
{
	/// <summary>
	/// Result of classifying saved data. LoadVersionData returns Player when the saved account
	/// matches or can be adopted, Offline when no server account is available but the saved device
	/// matches, NewPlayer or NewGuest when there is no version data, DiffPlayer when the saved ID
	/// belongs to another account or a guest from another device, DiffGuest when offline on a
	/// different device, and FileError when the version JSON can't be read. LoadUserProperty sets
	/// LoadedBackup itself after a backup slot loads.
	/// </summary>
	public enum LoadType
	{
		Player,
		Offline,
		NewPlayer,
		NewGuest,
		DiffPlayer,
		DiffGuest,
		FileError,
		LoadedBackup,
	}

	/// <summary>
	/// The member names of this and the following private enums are written with ToString as JSON
	/// keys in the save files, so renaming a member changes the file format and older saves stop
	/// resolving that key.
	/// </summary>
	private enum eDispatch
	{
		IsDispatched,
		FinishTime,
		LastFinishTime,
		Duration,
		GoldReward,
	}

	private enum eOption
	{
		PauseAutoProduct,
		PauseAutoComposite,
		BGM,
		SFX,
		EnergySave,
		PreventSleep,
		DidRating,
		PushNotice,
		BackupSlot,
	}

	private enum eProperty
	{
		ZombieLastSerial,
		Gold,
		Candy,
		EXP,
		StackedEXP,
		AccountLv,
		RemoveAD,
		Tutorial,
	}

	private enum eResearch
	{
		Firm_Battle,
		Firm_Product,
		Firm_Invention,
		Date_Invention,
		Achivement,
		NewbieStackCount,
	}

	private enum eScore
	{
		ZombieMakeCount,
		CompositeCount,
		Lib_Zom_Set,
		Lib_Zom_Lv,
		Lib_Mon_Kill,
		MonsterKillCount,
		MaxCleardStage,
		HighestBattleReward,
		ClearedQuests,
		CurrentQuests,
	}

	private enum eTime
	{
		CoolTime,
		OverloadRemainTime,
		NewbieTimer,
		AutoCompositeTimer,
		AutoProductNewbieTimer,
		ShowdownClearTime,
		SavedTime,
		LastBackupedTime,
	}

	/// <summary>
	/// The first three members are prefixes or fixed keys; SaveVersion uses the names of the rest
	/// as hashDic keys, so those names must match the eFile members they stand for.
	/// </summary>
	private enum eVersion
	{
		UserID_v,
		DeviceID_v,
		SaveSystemVersion,
		Lobby,
		GroupInfo,
		Research,
		Time,
		Property,
		Send,
		Score,
		Option,
	}

	private enum eZomFirm
	{
		Level,
		Trait,
		TraitLock,
	}

	private enum eZombie
	{
		Serial,
		ID,
		IsLock,
		IsDispatched,
	}

	/// <summary>
	/// Per file kind, the two strings passed as key parameters to every encrypt and decrypt call
	/// for that file; changing them makes existing saves undecryptable.
	/// </summary>
	static Dictionary<eFile, string[]> addressDic;
	/// <summary>
	/// SHA1 hash of each non-version file, keyed by eFile name. LoadVersionData fills it from the
	/// version file and setSaveData refreshes it on each save, so it must be current before
	/// getDecryptData verifies a file or SaveVersion writes it out.
	/// </summary>
	static Dictionary<string, string> hashDic;
	/// <summary>
	/// Cloud payload: summary fields for display plus the encrypted content of every file.
	/// setSaveData keeps the file entries current, SetLoadData overwrites them from a downloaded
	/// payload, and LoadAllUserDataCloud replaces them with decrypted text.
	/// </summary>
	static Dictionary<string, string> dataForCloudDic;
	/// <summary>
	/// Encrypted content gathered during one SaveAllData run; writeSaveData writes it out. It is
	/// recreated at the start of each save because setSaveData uses Add, which throws if a file
	/// kind is added twice.
	/// </summary>
	static Dictionary<eFile, string> dataForSaveDic;
	/// <summary>
	/// Update notices keyed by language and then by saved version string; each entry holds the
	/// title at index 0 and the body at index 1.
	/// </summary>
	Dictionary<eLang, Dictionary<string, string[]>> updateGuideString;
	/// <summary>
	/// Reset to false at the start of every getDecryptData call and read by LoadVersionData to
	/// decide whether to copy per-file hashes from the version data.
	/// </summary>
	static bool isOldType = false;
	/// <summary>
	/// Number of update notices still open; showUpdateGuideWindow raises it and the completion
	/// action in DataModifyByUpdate lowers it, finishing the load at zero.
	/// </summary>
	int queueUpdataPopupCount;

	/// <summary>
	/// Index of the backup slot written last; starting at -1 makes the first rotation in
	/// SaveAllData land on slot 0.
	/// </summary>
	public int BackupSlot = -1;
	public DateTime LastBackupedTime;
	/// <summary>
	/// A backup slot that getBackupSlots found complete, with the time read from its BaseInfo.data.
	/// </summary>
	struct BackupSlotInfo
	{
		public int Slot;
		public DateTime BackupTime;
	}

	#region Value

	/// <summary>
	/// Set by SetUserToNewPlayer and by DataModifyByUpdate once update fixes and their notices are
	/// done.
	/// </summary>
	public bool IsLoadProcessFinished { get; set; }
	public string UserID;
	public string UserDevice;
	/// <summary>
	/// Set by LoadVersionData from the version file and replaced with Application.version once
	/// DataModifyByUpdate finishes; DataModifyByUpdate reads its third dotted part as a number.
	/// </summary>
	public string LoadedSaveSystemVersion = string.Empty;
	private bool removeTopAD = false;
	/// <summary>
	/// Last zombie serial handed out; AddZombie increments it before use and SavePropertyData
	/// stores it as ZombieLastSerial.
	/// </summary>
	private long zombieSerial;

	//좀비 정보 리스트
	public List<ZombieLobbyData> ZombieList;
	//기업 정보
	public Dictionary<int, int> ZombieLevelDic; //좀비별 레벨업 횟수
	public Dictionary<int, eTraitType> ZombieTraitDic;  //좀비별 특성
	public Dictionary<int, bool> ZombieTraitLockDic;    //좀비별 특성 획득여부
	public Dictionary<eBattleFirmType, int> BattleLevelDic; //전투력 업그레이드 상태
	public Dictionary<eProductFirmType, int> ProductLevelDic;   //생산력 업그레이드 상태
	public Dictionary<eInvention, int> InventionLevelDic;   //제품 별 연구 단계
	public Dictionary<eInvention, DateTime> InventionDateDic;   //발명 추가한 날 (전투력 계산용)
	public Dictionary<eAchieveItem, long> AchievementStatusDic; //업적 달성상황
	public Dictionary<eCoolTime, DateTime> CoolTimeDic; //Date 쿨타임 남기기
	public Dictionary<int, bool> LibZomSetRewardAcceptDic;
	public Dictionary<int, int> LibZomLvRewardAcceptDic;    //도감 - 좀비 제작
	public Dictionary<int, long> ZombieMakeCountDic;    //기록 - 좀비 제작
	public Dictionary<int, long> LibMonKillRewardAcceptDic;
	public Dictionary<int, long> MonsterKillCountDic;   //도감 - 몬스터 정리
	public Dictionary<int, DateTime> ShowdownClearDateDic;  //결투장 - 일자별 클리어
	public TimeSpan OverloadRemainTime; //과부하 시간
	public DispatchInfo Dispatch;
	public long CompositeCount; //기록 - 조합 조회수
	public SimpleLongEncrypt Gold;
	public SimpleLongEncrypt Gem;
	public double EXP;
	public double StackedEXP;
	public int AccountLevel;
	/// <summary>
	/// Lower bound for the highest zombie ID seen; checkMaxGradeZombie only ever raises it.
	/// </summary>
	public int MaxGradeZombieID = 101;
	public bool DidRating = false;
	public bool PushNotice = true;
	public int Tutorial = -1;
	public List<int> ClearedQuest;
	public List<int> CurrentQuest;
	public int NewbieStackCount;
	public float NewbieTimer = 0;
	public float AutoCompositeTimer;
	public float AutoProductNewbieTimer;
	public bool PauseAutoProduct = false;
	public bool PauseAutoComposite = false;
	public int MaxClearedStage = 1;
	public long HighestBattleReward = 0;
	//마지막 저장된 시각
	public DateTime LastSavedTime = DateTime.MinValue;
	public bool BGM = true;
	public bool SFX = true;
	public int EnergySave = 3;
	public bool PreventSleep = false;
	
	/// <summary>
	/// Inverse view of removeTopAD: true means banner ads may show.
	/// </summary>
	public bool AllowADBanner {
		get { return !removeTopAD; } set { removeTopAD = !value; }
	}

	#endregion Value

	/// <summary>
	/// Builds the shared static tables once per type. hashDic and the file entries of
	/// dataForCloudDic start empty and are filled by loading or saving.
	/// </summary>
	static UserProperty()
	{
		UserProperty.addressDic = new Dictionary<eFile, string[]>()
		{
			{ eFile.Lobby, new string[] { "120D", "1375" } },
			{ eFile.GroupInfo, new string[] { "14DE", "1528" } },
			{ eFile.Research, new string[] { "2F9", "2C34" } },
			{ eFile.Time, new string[] { "10F1", "358" } },
			{ eFile.Property, new string[] { "8DF", "2E7D" } }, 
			{ eFile.Send, new string[] { "1ACC", "30F0" } },
			{ eFile.Score, new string[] { "68D", "C4E" } },
			{ eFile.Option, new string[] { "53F", "3FF" } },
			{ eFile.Version, new string[] { "11BB", "9F7" } }
		};

		UserProperty.hashDic = new Dictionary<string, string>()
		{
			{ eFile.Lobby.ToString(), string.Empty },
			{ eFile.GroupInfo.ToString(), string.Empty },
			{ eFile.Research.ToString(), string.Empty },
			{ eFile.Time.ToString(), string.Empty },
			{ eFile.Property.ToString(), string.Empty },
			{ eFile.Send.ToString(), string.Empty },
			{ eFile.Score.ToString(), string.Empty },
			{ eFile.Option.ToString(), string.Empty }
		};

		// The first five keys are display summary fields set by GetSaveDataForCloud; the rest hold
		// encrypted file content under eFile names.
		UserProperty.dataForCloudDic = new Dictionary<string, string>()
		{
			{ "Device", string.Empty },
			{ "Level", string.Empty },
			{ "Gold", string.Empty },
			{ "Candy", string.Empty },
			{ "DateTime", string.Empty },
			{ eFile.Version.ToString(), string.Empty },
			{ eFile.Lobby.ToString(), string.Empty },
			{ eFile.GroupInfo.ToString(), string.Empty },
			{ eFile.Research.ToString(), string.Empty },
			{ eFile.Time.ToString(), string.Empty },
			{ eFile.Property.ToString(), string.Empty },
			{ eFile.Send.ToString(), string.Empty },
			{ eFile.Score.ToString(), string.Empty },
			{ eFile.Option.ToString(), string.Empty }
		};
	}

	/// <summary>
	/// Sets identity fields to empty and builds default containers; no save data is read here,
	/// LoadUserProperty does that.
	/// </summary>
	public UserProperty()
	{
		updateGuideString = new Dictionary<eLang, Dictionary<string, string[]>>()
		{
			{ eLang.KR, new Dictionary<string, string[]>()
				{
					{ "1.0.0", new string[] { "업데이트 관련 안내", "게임 기능의 업데이트로\n가격/보상이 변경되었습니다.\n관련 기록이 있으므로 <color=#FABCBCFF>캔디</color>가 지급됩니다.\n감사합니다." }
					}
				}
			},
			{ eLang.EN, new Dictionary<string, string[]>()
				{
					{ "1.0.0", new string[] { "Notice", "Some values(prices, rewards)\nhave been updated.\nAdded missing <color=#FABCBCFF>candies</color> to users.\nThank you." }
					}
				}
			},
			{ eLang.JP, new Dictionary<string, string[]>()
				{
					{ "1.0.0", new string[] { "案内", "ゲーム機能のアップデートで\n価格/補償が変更されました。\n影響を受けた方<color=#FABCBCFF>キャンディー</color>が支給されます。\nありがとうございます。" }
					}
				}
			}
		};

		this.UserID = string.Empty;
		this.UserDevice = string.Empty;
		OverloadRemainTime = TimeSpan.Zero;
		PushNotice = true;

		InitializeUserProperty();
	}

	#region Load system

	/// <summary>
	/// Reads every non-version file from the main save path and feeds it to the matching Load*
	/// method. A new player gets a null string per file, so each loader takes its empty-data
	/// default branch. fileErrorCode ends as 0 on success, the getLoadData code of the first file
	/// that failed, or 41 if any loader threw. It expects LoadVersionData to have filled hashDic
	/// first, since getLoadData verifies each file against it.
	/// </summary>
	private void LoadAllUserDataLocal(bool isNewPlayer, out int fileErrorCode)
    {
        if (isNewPlayer)
        {
            // A new player's ID comes from the platform account when connected and non-empty, else
            // "Guest"; the device ID is always this phone's UID.
            if (App.Instance.GameServiceMgr.IsConnected)
            {
                this.UserID = (string.IsNullOrEmpty(PhoneInfo.UserID)) ? "Guest" : PhoneInfo.UserID;
                this.UserDevice = PhoneInfo.UID;
            }
            else {
                this.UserID = "Guest";
                this.UserDevice = PhoneInfo.UID;
            }
        }

		Dictionary<eFile, string> totalSaveData = new Dictionary<eFile, string>();

		// Files are read in eFile enum order, so the first failing file in that order decides the
		// reported error code.
		foreach(eFile type in Enum.GetValues(typeof(eFile))) {
			if(type == eFile.Version) {
				continue;
			}

			//만약 신규 플레이어라면 (데이터는 없음)
			if(isNewPlayer == true) {
				totalSaveData.Add(type, null);
				continue;
			}

			//절대경로 획득
			string path = UserProperty.getBaseSavefilePath(type);

			int errCode = 0;
			totalSaveData.Add(type, UserProperty.getLoadData(path, type, out errCode));

			// Each file's code overwrites the previous one; the first non-zero code ends the load
			// before any loader runs, leaving the current state untouched.
			fileErrorCode = errCode;
			if(errCode > 0) {
				return;
			}
		}

        //CL에게 파일을 전해주면 CL에서 각 파일별로 값을 세팅한다.
        //파일을 읽고 CL로 전해주기까지, AES의 복호화만 수행한다.
        try {
			// The loaders add to the lists and dictionaries created by InitializeUserProperty, so
			// they are made anew first: a load that failed partway before leaves nothing behind.
			InitializeUserProperty();
			LoadZombieData(totalSaveData[eFile.Lobby]);
			LoadZombieFirmData(totalSaveData[eFile.GroupInfo]);
			LoadResearchData(totalSaveData[eFile.Research]);
			LoadTimeData(totalSaveData[eFile.Time]);
			LoadPropertyData(totalSaveData[eFile.Property]);
			LoadDispatchData(totalSaveData[eFile.Send]);
			LoadScoreData(totalSaveData[eFile.Score]);
			LoadOptionData(totalSaveData[eFile.Option]);
		}
		catch(Exception) {
			// Any exception thrown while parsing, such as a missing key or a failed cast, is
			// reported as the single code 41.
			fileErrorCode = 41;
			return;
		}

		fileErrorCode = 0;
	}

	/// <summary>
	/// Applies cloud data, which SetLoadData has already copied into dataForCloudDic. State is
	/// reset only when the cloud version data resolves to Player and every file decrypts and
	/// passes its hash check; otherwise the local user ID, device and version, which
	/// LoadVersionData overwrote, are put back. The cloud dictionary entries are replaced by their
	/// decrypted text in place, and the result is then re-saved locally.
	/// </summary>
	private LoadType LoadAllUserDataCloud()
	{
		// LoadVersionData overwrites these three fields even when it then rejects the cloud data,
		// so they are copied here to put back.
		string localUserID = this.UserID;
		string localUserDevice = this.UserDevice;
		string localVersion = this.LoadedSaveSystemVersion;
		//버전 데이터의 SHA1 테스트를 제외하고, 디코딩 성공한 데이터만 나온다.
		LoadType result = this.LoadVersionData(UserProperty.getDecryptData(eFile.Version, dataForCloudDic[eFile.Version.ToString()]));
		// Only a Player result continues; Offline, Diff*, New* and FileError all count as failure
		// for cloud data.
		if (result == LoadType.Player)
		{
			foreach (eFile type in Enum.GetValues(typeof(eFile)))
			{
				if (type == eFile.Version)
				{
					continue;
				}

				// Decrypting checks each file against hashDic, which LoadVersionData just replaced
				// from the cloud version data, so the cloud files must come from the same save as
				// that version file.
				dataForCloudDic[type.ToString()] = UserProperty.getDecryptData(type, dataForCloudDic[type.ToString()]);
				if (dataForCloudDic[type.ToString()] == null)
				{
					result = LoadType.FileError;
				}
			}
		}

		if (result == LoadType.Player)
		{
			InitializeUserProperty();

			LoadZombieData(dataForCloudDic[eFile.Lobby.ToString()]);
			LoadZombieFirmData(dataForCloudDic[eFile.GroupInfo.ToString()]);
			LoadResearchData(dataForCloudDic[eFile.Research.ToString()]);
			LoadTimeData(dataForCloudDic[eFile.Time.ToString()]);
			LoadPropertyData(dataForCloudDic[eFile.Property.ToString()]);
			LoadDispatchData(dataForCloudDic[eFile.Send.ToString()]);
			LoadScoreData(dataForCloudDic[eFile.Score.ToString()]);
			LoadOptionData(dataForCloudDic[eFile.Option.ToString()]);
			// Re-encrypting through setSaveData turns the plaintext entries of dataForCloudDic
			// back into encrypted content and writes the local files.
			SaveAllData();
		}
		else
		{
			this.UserID = localUserID;
			this.UserDevice = localUserDevice;
			this.LoadedSaveSystemVersion = localVersion;
		}

		return result;
	}

	/// <summary>
	/// Copies a downloaded JSON payload into dataForCloudDic, keeping only keys it already has and
	/// ignoring any others. Input that does not deserialize to a JSON object makes the method
	/// return false; earlier entries may already have been overwritten by then.
	/// </summary>
	public bool SetLoadData(string savedData)
	{
		try
		{
			object jsonObj = Json.Deserialize(savedData);
			Dictionary<string, object> fileDic = (Dictionary<string, object>)jsonObj;

			foreach (string fileName in fileDic.Keys)
			{
				if (dataForCloudDic.ContainsKey(fileName) == true)
				{
					dataForCloudDic[fileName] = fileDic[fileName].ToString();

					if (dataForCloudDic[fileName] == null)
					{
						throw new ArgumentException("서버 저장 데이터 로드 실패", fileName);
					}
				}
			}
		}
		catch (Exception)
		{
			return false;
		}

		return true;
	}


	/// <summary>
	/// Parses the decrypted version file, sets UserID, UserDevice and LoadedSaveSystemVersion,
	/// copies the per-file hashes into hashDic and classifies the player against the platform
	/// account and this device. Empty or null input, as from a missing file, returns NewPlayer when
	/// the game service is connected and NewGuest otherwise, and changes nothing.
	/// </summary>
	public LoadType LoadVersionData(string loadedData)
	{
		//형식 오류 
		if (string.IsNullOrEmpty(loadedData) == true)
		{
			return (App.Instance.GameServiceMgr.IsConnected) ? LoadType.NewPlayer : LoadType.NewGuest;
		}

        string userID = string.Empty;
        string deviceID = string.Empty;
		string savedVersion = string.Empty;

        try
        {
            object jsonObj = Json.Deserialize(loadedData);
            Dictionary<string, object> fileDic = (Dictionary<string, object>)jsonObj;

			//기록된 버전 획득
			string key = eVersion.SaveSystemVersion.ToString();

			// A file with no version key is treated as "1.0.0". The ID keys depend on the third
			// dotted part, e.g. "1.0.23" gives ver 23 and keys UserID_v23 and DeviceID_v23.
			savedVersion = (fileDic.ContainsKey(key) == true) ? fileDic[key].ToString() : "1.0.0";
			bool isSameVersion = savedVersion.Equals(Application.version);

			//(임시) 이전 버전에서 개수 기록 오류
			if(isSameVersion == false && savedVersion.Equals("0")) {
				savedVersion = "1.0.0";
			}

			// A version string with fewer than three dotted parts, or a non-numeric third part,
			// throws and ends as FileError.
			string[] subs = savedVersion.Split('.');
			int ver = Convert.ToInt32(subs[2]);

			//버전 비교하여 데이터 체크
			if(isSameVersion == true) {
				userID = fileDic[eVersion.UserID_v.ToString() + ver.ToString()].ToString();
				deviceID = fileDic[eVersion.DeviceID_v.ToString() + ver.ToString()].ToString();
			}
			else {
				// Third part 0 means the oldest format, whose keys carry no suffix; the version is
				// normalised to "1.0.0" so DataModifyByUpdate applies its refund step.
				if(ver == 0) {	//1.0.0 전용
					savedVersion = "1.0.0";
					userID = fileDic["UserID"].ToString();	//1.0.0 전용
					deviceID = fileDic["DeviceID"].ToString();	//1.0.0 전용
				}
				else if(10 <= ver && ver <= 14) {
					//v11(12, 13, 14)이면 v11 통일
					try {
						// Versions 10 to 14 try the shared _v11 keys first and fall back to their
						// own suffix, e.g. a "1.0.13" file without UserID_v11 is read from
						// UserID_v13.
						userID = fileDic["UserID_v11"].ToString();
						deviceID = fileDic["DeviceID_v11"].ToString();
					}
					catch(Exception) {
						userID = fileDic["UserID_v" + ver.ToString()].ToString();
						deviceID = fileDic["DeviceID_v" + ver.ToString()].ToString();
					}
				}
				else {
					string userIDkey = "UserID_v" + ver.ToString();
					string deviceIDkey = "DeviceID_v" + ver.ToString();

					userID = fileDic[userIDkey].ToString();
					deviceID = fileDic[deviceIDkey].ToString();
				}
			}

			//복호화 성공 후, 각 파일의 무결성 검사
			if (isOldType == false) {
				// A version file lacking the hash of any file kind throws here and the whole
				// result becomes FileError, so hashDic can be left partly updated.
				foreach(eFile type in Enum.GetValues(typeof(eFile))) {
					if(type == eFile.Version)
						continue;

					hashDic[type.ToString()] = (string)fileDic[type.ToString()];
				}
            }
        }
        catch (Exception)
        {
			return LoadType.FileError;
		}

		// Identity fields are only assigned after the JSON was fully read, so a FileError result
		// leaves them as they were.
		this.UserID = userID;
		this.UserDevice = deviceID;
		this.LoadedSaveSystemVersion = savedVersion;

		//저장된 데이터를 읽고 유저의 구분.
		LoadType type_ret = LoadType.Player;

		//광고 제거 구입 기록이 있으면
		if (App.Instance.InAppMgr.IsConnected == true &&
			App.Instance.InAppMgr.IsRemoveAdsUser == true)
		{
			// A confirmed remove-ads purchaser is accepted as Player with the saved ID and device,
			// without any account or device comparison.
			return type_ret;
		}

		//서버 접속 확인
		bool isServerConnected = App.Instance.GameServiceMgr.IsConnected;
		// With a server ID: an empty saved ID adopts it, an equal one is Player, a saved "Guest"
		// adopts it only on the same device, and any other mismatch is DiffPlayer. An empty server
		// ID falls through to the device checks below.
		if (isServerConnected == true)
		{
			//서버에서 계정 ID 불러오는걸 성공했을 때
			string serverID = PhoneInfo.UserID;
			if(string.IsNullOrEmpty(serverID) == false) {
				//유저 아이디 없음
				if(string.IsNullOrEmpty(this.UserID) == true) {
					this.UserID = serverID;
					type_ret = LoadType.Player;
				}
				//유저 아이디 일치
				else if(this.UserID.Equals(serverID) == true) {
					type_ret = LoadType.Player;
				}
				//게스트 계정 (로컬○서버×)
				else if(this.UserID == "Guest") {
					//동일 기기 사용이었다면, 끝으로
					if(this.UserDevice.Equals(PhoneInfo.UID) == true) {
						this.UserID = serverID;
						type_ret = LoadType.Player;
					}
					//기기 다름, 새로 시작
					else {
						// A guest save made on another device is not adopted even though an
						// account is available.
						type_ret = LoadType.DiffPlayer;
					}
				}
				//아이디가 다른 계정의 데이터 (로컬×서버○)
				else {
					type_ret = LoadType.DiffPlayer;
				}
			}
			//서버 계정 ID 획득 실패
			else {
				isServerConnected = false;
			}
		}
		
		//서버 데이터 획득 실패 후
		if (isServerConnected == false)
		{
			//기기 ID가 일치함
			if (this.UserDevice.Equals(PhoneInfo.UID))
			{
				// Without a usable server account, only a matching device ID keeps the save as
				// Offline.
				type_ret = LoadType.Offline;
			}
			else if (this.UserDevice.Equals("SuperRootAdminUserNiceCapUltraSpecial"))
			{
				// A saved device ID equal to this fixed string is replaced by this phone's UID and
				// accepted as Offline.
				this.UserDevice = PhoneInfo.UID;
				type_ret = LoadType.Offline;
			}
			//다른 기기
			else
			{
                // A save from a different device is reset to a guest identity on this device and
                // reported as DiffGuest.
                this.UserID = "Guest";
				this.UserDevice = PhoneInfo.UID;
				type_ret = LoadType.DiffGuest;
			}
		}

		return type_ret;
	}

    /// <summary>
    /// Appends one ZombieLobbyData per JSON entry to ZombieList, so the list must have been
    /// recreated by InitializeUserProperty beforehand or entries pile up. Empty input adds nothing;
    /// a missing key or wrongly typed flag throws to the caller.
    /// </summary>
    public void LoadZombieData(string loadedData)
	{
        if (string.IsNullOrEmpty(loadedData) == true)
        {
            return;
        }

        object jsonObj = Json.Deserialize(loadedData);
		IList zombieListJson = (IList)jsonObj;

		for (int i = 0; i < zombieListJson.Count; i++)
		{
			Dictionary<string, object> zombieJson = (Dictionary<string, object>)zombieListJson[i];
            ZombieLobbyData zom = new ZombieLobbyData(
                Convert.ToInt32(zombieJson[eZombie.ID.ToString()]),
                Convert.ToInt64(zombieJson[eZombie.Serial.ToString()]),
                (bool)zombieJson[eZombie.IsLock.ToString()],
                (bool)zombieJson[eZombie.IsDispatched.ToString()]
            );
			ZombieList.Add(zom);
		}
	}

	/// <summary>
	/// Restores per-zombie level, trait and trait lock for every zombie ID in the game data. Empty
	/// input sets level 1 and no trait for each key already present from InitializeUserProperty.
	/// </summary>
	public void LoadZombieFirmData(string loadedData) {
		if(string.IsNullOrEmpty(loadedData) == true) {
			List<int> keys = new List<int>(ZombieLevelDic.Keys);
			foreach (int key in keys)
			{
				ZombieLevelDic[key] = 1;
				ZombieTraitDic[key] = eTraitType.NoTrait;
			}
			return;
		}

		object jsonObj = Json.Deserialize(loadedData);
		Dictionary<string, object> dataDic = (Dictionary<string, object>)jsonObj;

		Dictionary<string, object> levelDic = (Dictionary<string, object>)dataDic[eZomFirm.Level.ToString()];
		Dictionary<string, object> traitDic = (Dictionary<string, object>)dataDic[eZomFirm.Trait.ToString()];
		Dictionary<string, object> traitLockDic = (Dictionary<string, object>)dataDic[eZomFirm.TraitLock.ToString()];

		// Keys come from the current game data, so a zombie added since the save has no entry in
		// the JSON and throws KeyNotFoundException.
		foreach (int key in App.Instance.GameData.ZombieDic.Keys)
		{
            ZombieLevelDic[key] = Convert.ToInt32(levelDic[key.ToString()]);
            string keyStr = traitDic[key.ToString()].ToString();
			// A stored trait name that matches no eTraitType member leaves both the trait and its
			// lock at their previous values.
			foreach (eTraitType trateType in Enum.GetValues(typeof(eTraitType)))
			{
				if (keyStr == trateType.ToString())
				{
					ZombieTraitDic[key] = trateType;
					ZombieTraitLockDic[key] = (bool)traitLockDic[key.ToString()];
					break;

				}
			}
		}
	}

    /// <summary>
    /// Restores research levels, invention levels and dates, achievement progress and the newbie
    /// stack count. Empty input only sets the stack count to 3 and keeps the defaults from
    /// InitializeUserProperty.
    /// </summary>
    public void LoadResearchData(string loadedData)
	{
        //임시방편
        if (string.IsNullOrEmpty(loadedData) == true)
        {
            NewbieStackCount = 3;
            return;
        }

        object jsonObj = Json.Deserialize(loadedData);
		Dictionary<string, object> dataDic = (Dictionary<string, object>)jsonObj;

		Dictionary<string, object> battleDic = (Dictionary<string, object>)dataDic[eResearch.Firm_Battle.ToString()];
		Dictionary<string, object> productDic = (Dictionary<string, object>)dataDic[eResearch.Firm_Product.ToString()];
		Dictionary<string, object> inventionDic = (Dictionary<string, object>)dataDic[eResearch.Firm_Invention.ToString()];
		Dictionary<string, object> inventionDateDic = (Dictionary<string, object>)dataDic[eResearch.Date_Invention.ToString()];
		Dictionary<string, object> achiveDic = (Dictionary<string, object>)dataDic[eResearch.Achivement.ToString()];
		int stackCount = Convert.ToInt32(dataDic[eResearch.NewbieStackCount.ToString()]);

		// Battle and achievement keys must all be present or the read throws, while missing
		// product or invention keys fall back to 0, so those two enums can gain members without
		// breaking old saves.
		foreach (eBattleFirmType key in Enum.GetValues(typeof(eBattleFirmType)))
		{
			BattleLevelDic[key] = Convert.ToInt32(battleDic[key.ToString()]);
		}

		foreach (eProductFirmType key in Enum.GetValues(typeof(eProductFirmType)))
		{
            string _key = key.ToString();
            ProductLevelDic[key] = (productDic.ContainsKey(_key) == true) ? Convert.ToInt32(productDic[_key]) : 0;
        }

		foreach (eInvention key in Enum.GetValues(typeof(eInvention)))
		{
			// An invention missing from the saved levels is reset to level 0 with date
			// DateTime.MinValue; its date entry is only read when the level entry exists.
			if (!inventionDic.ContainsKey(key.ToString()))
			{
				InventionLevelDic[key] = 0;
				InventionDateDic[key] = DateTime.MinValue;
				continue;
			}
			InventionLevelDic[key] = Convert.ToInt32(inventionDic[key.ToString()]);
			InventionDateDic[key] = Convert.ToDateTime(inventionDateDic[key.ToString()].ToString());
		}

		foreach (eAchieveItem key in Enum.GetValues(typeof(eAchieveItem)))
		{
			AchievementStatusDic[key] = Convert.ToInt64(achiveDic[key.ToString()]);
		}

		NewbieStackCount = stackCount;
	}

	/// <summary>
	/// Restores cooldown end times, timers, the last save and backup times and showdown clear
	/// dates. Empty input sets every cooldown to the fixed default date and LastSavedTime to the
	/// current app time.
	/// </summary>
	public void LoadTimeData(string loadedData)
	{
        //임시방편
        if (string.IsNullOrEmpty(loadedData) == true)
        {
            foreach (eCoolTime key in Enum.GetValues(typeof(eCoolTime)))
            {
                CoolTimeDic[key] = new DateTime(2017, 10, 1, 0, 0, 0);
            }
            LastSavedTime = App.Instance.CurrentTime;
            return;
        }

        App inst = App.Instance;
		object jsonObj = Json.Deserialize(loadedData);
		Dictionary<string, object> dataDic = (Dictionary<string, object>)jsonObj;

		Dictionary<string, object> coolDic = (Dictionary<string, object>)dataDic[eTime.CoolTime.ToString()];
		// OverloadRemainTime is stored as TimeSpan text, and the timers as whole seconds because
		// SaveTimeData casts them to int.
		TimeSpan overload = TimeSpan.Parse(dataDic[eTime.OverloadRemainTime.ToString()].ToString());
		int newbieTimer = Convert.ToInt32(dataDic[eTime.NewbieTimer.ToString()]);
		int compositeTimer = Convert.ToInt32(dataDic[eTime.AutoCompositeTimer.ToString()]);
		int productTimer = Convert.ToInt32(dataDic[eTime.AutoProductNewbieTimer.ToString()]);
		DateTime curDateTime = Convert.ToDateTime(dataDic[eTime.SavedTime.ToString()].ToString());
		Dictionary<string, object> showdownClearTimeDic = (Dictionary<string, object>)dataDic[eTime.ShowdownClearTime.ToString()];
		string lastBackupKey = eTime.LastBackupedTime.ToString();
		// Saves without LastBackupedTime get the fixed default date, which is far enough in the
		// past that the next SaveAllData makes a backup.
		DateTime lastBackupDateTime = (dataDic.ContainsKey(lastBackupKey) == true) ? Convert.ToDateTime(dataDic[lastBackupKey].ToString()) : new DateTime(2017, 12, 4, 0, 0, 0);

		foreach (eCoolTime key in Enum.GetValues(typeof(eCoolTime)))
		{
			CoolTimeDic[key] = DateTime.Parse(coolDic[key.ToString()].ToString());
			//검증
			TimeSpan remainCool = CoolTimeDic[key] - inst.CurrentTime;
			// Each cooldown may not end later than now plus its ad buff duration. For example,
			// with a 30-minute buff and a saved end two hours ahead, the end becomes now plus 30
			// minutes.
			TimeSpan adBuffCool = inst.GameData.CoolTimeADBuff[key];
			//검증 체크
			if (remainCool > adBuffCool)
			{
				CoolTimeDic[key] = inst.CurrentTime + adBuffCool;
			}
			//초기화 된 애들 처리
			else if (CoolTimeDic[key].Year < 2017)
			{
				// End times before 2017 are reset to the same default date InitializeUserProperty
				// uses.
				CoolTimeDic[key] = new DateTime(2017, 10, 1, 0, 0, 0);
			}
		}

		Dictionary<int, StageInfoLevelDB> showdown = App.Instance.GameData.ShowdownDic;
		// Only stages whose number ends in 1 (1, 11, 21, ...) carry a clear date; each gets the
		// fixed default date and keeps it unless the save has an entry.
		foreach (int stage in showdown.Keys)
		{
			if (stage % 10 != 1)
			{
				continue;
			}
			string key = stage.ToString();
			ShowdownClearDateDic[stage] = new DateTime(2017, 12, 4, 0, 0, 0);
			if (!showdownClearTimeDic.ContainsKey(key))
			{
				continue;
			}
			ShowdownClearDateDic[stage] = Convert.ToDateTime(showdownClearTimeDic[key].ToString());
		}

		//대입
		OverloadRemainTime = overload;
		// Values are assigned only after all parsing succeeded, so an exception above leaves these
		// fields unchanged.
		NewbieTimer = newbieTimer;
		AutoCompositeTimer = compositeTimer;
		AutoProductNewbieTimer = productTimer;
		LastSavedTime = curDateTime;
		LastBackupedTime = lastBackupDateTime;
	}

	/// <summary>
	/// Restores serial counter, gold, gems, experience, level, ad flag and tutorial step. Empty
	/// input only sets gold to 100 and gems to 0.
	/// </summary>
	public void LoadPropertyData(string loadedData)
	{
        //임시방편
        if (string.IsNullOrEmpty(loadedData) == true)
        {
            Gold.Value = 100;
            Gem.Value = 0;
            return;
        }

        object jsonObj = Json.Deserialize(loadedData);
		Dictionary<string, object> dataDic = (Dictionary<string, object>)jsonObj;

		long serialCount = Convert.ToInt64(dataDic[eProperty.ZombieLastSerial.ToString()]);
		double exp = Convert.ToDouble(dataDic[eProperty.EXP.ToString()]);
		double stackedExp = Convert.ToDouble(dataDic[eProperty.StackedEXP.ToString()]);
		int lv = Convert.ToInt32(dataDic[eProperty.AccountLv.ToString()]);
		// The stored RemoveAD value goes straight into removeTopAD, so true hides the banner.
		bool show = (bool)dataDic[eProperty.RemoveAD.ToString()];
		int tutorial = Convert.ToInt32(dataDic[eProperty.Tutorial.ToString()]);
		long gold = Convert.ToInt64(dataDic[eProperty.Gold.ToString()]);
		long gem = Convert.ToInt64(dataDic[eProperty.Candy.ToString()]);

		zombieSerial = serialCount;
		Gold.Value = gold;
		Gem.Value = gem;
		EXP = exp;
		StackedEXP = stackedExp;
		AccountLevel = lv;
		removeTopAD = show;
		Tutorial = tutorial;
	}

	/// <summary>
	/// Restores the dispatch state. Empty input leaves the DispatchInfo made by
	/// InitializeUserProperty unchanged.
	/// </summary>
	public void LoadDispatchData(string loadedData)
	{
        //임시방편
        if (string.IsNullOrEmpty(loadedData) == true)
        {
            return;
        }

        object jsonObj = Json.Deserialize(loadedData);
		Dictionary<string, object> dataDic = (Dictionary<string, object>)jsonObj;

		bool dispatched = (bool)dataDic[eDispatch.IsDispatched.ToString()];
		DateTime finishTime = Convert.ToDateTime(dataDic[eDispatch.FinishTime.ToString()].ToString());
		DateTime lastFinishTime = Convert.ToDateTime(dataDic[eDispatch.LastFinishTime.ToString()].ToString());
        int duration = Convert.ToInt32(dataDic[eDispatch.Duration.ToString()]);
		// GoldReward is read only while a dispatch is running; otherwise it is 0 and the stored
		// value is ignored.
		long goldReward = (dispatched == true) ? Convert.ToInt64(dataDic[eDispatch.GoldReward.ToString()]) : 0;

		//끝나는 시각 유효성
		if(dispatched == false) {
			// When no dispatch is running, a saved finish time earlier than the current
			// Dispatch.LastFinishTime moves both finish times up to it.
			if(finishTime < this.Dispatch.LastFinishTime) {
				finishTime = this.Dispatch.LastFinishTime;
				lastFinishTime = this.Dispatch.LastFinishTime;
			}
		}

		this.Dispatch.IsDispatched = dispatched;
		Dispatch.ScheduledFinishTime = finishTime;
		this.Dispatch.LastFinishTime = lastFinishTime;
		this.Dispatch.Duration = duration;
		this.Dispatch.GoldReward = goldReward;
	}

	/// <summary>
	/// Restores counters, library reward flags, monster kill records, stage progress and quest
	/// lists. Empty input only sets MaxClearedStage to 1.
	/// </summary>
	public void LoadScoreData(string loadedData)
	{
        //임시방편
        if (string.IsNullOrEmpty(loadedData) == true)
        {
            MaxClearedStage = 1;
            return;
        }

        object jsonObj = Json.Deserialize(loadedData);
		Dictionary<string, object> dataDic = (Dictionary<string, object>)jsonObj;

		Dictionary<string, object> zoMaker = (Dictionary<string, object>)dataDic[eScore.ZombieMakeCount.ToString()];
		Dictionary<string, object> setReward = (Dictionary<string, object>)dataDic[eScore.Lib_Zom_Set.ToString()];
		Dictionary<string, object> lvReward = (Dictionary<string, object>)dataDic[eScore.Lib_Zom_Lv.ToString()];
		Dictionary<string, object> monReward = (Dictionary<string, object>)dataDic[eScore.Lib_Mon_Kill.ToString()];
		Dictionary<string, object> monKill = (Dictionary<string, object>)dataDic[eScore.MonsterKillCount.ToString()];
		long compositeCount = Convert.ToInt64(dataDic[eScore.CompositeCount.ToString()]);
		int maxClearedStage = Convert.ToInt32(dataDic[eScore.MaxCleardStage.ToString()]);
		long highestBattleReward = Convert.ToInt64(dataDic[eScore.HighestBattleReward.ToString()]);
		//퀘스트 기록 체크
		string keyClearedQuestStr = eScore.ClearedQuests.ToString();
		// Quest lists are optional; saves without them load as empty lists.
		List<object> clearedQuest = (dataDic.ContainsKey(keyClearedQuestStr)) ? (List<object>)dataDic[keyClearedQuestStr] : new List<object>();
		string keyCurrentQuestStr = eScore.CurrentQuests.ToString();
		List<object> currentQuest = (dataDic.ContainsKey(keyCurrentQuestStr)) ? (List<object>)dataDic[keyCurrentQuestStr] : new List<object>();

		// Every zombie ID in the game data must exist in the make count and level reward maps or
		// the read throws.
		foreach (int key in App.Instance.GameData.ZombieDic.Keys)
		{
			ZombieMakeCountDic[key] = Convert.ToInt64(zoMaker[key.ToString()]);
			LibZomLvRewardAcceptDic[key] = Convert.ToInt32(lvReward[key.ToString()]);
			// Set rewards exist only for IDs where (ID - 100) is divisible by 5, e.g. 100, 105 and
			// 110 but not 103; the same rule is used in InitializeUserProperty.
			if ((key - 100) % 5 == 0)
			{   // 5 단위
				LibZomSetRewardAcceptDic[key] = (bool)setReward[key.ToString()];
			}
		}

		// Monster ID 0 is skipped here as in InitializeUserProperty.
		foreach (int key in App.Instance.GameData.MonsterDic.Keys)
		{
			if (key == 0)
			{
				continue;
			}
			// When either the reward or the kill entry is missing, the missing one is set to 0 and
			// neither saved value for that monster is read.
			bool nextCheck = false;
            string _key = key.ToString();

			if (!monReward.ContainsKey(_key))
			{
				LibMonKillRewardAcceptDic[key] = 0;
				nextCheck = true;
			}
			if (!monKill.ContainsKey(_key))
			{
				MonsterKillCountDic[key] = 0;
				nextCheck = true;
			}
			if (nextCheck)
				continue;

			LibMonKillRewardAcceptDic[key] = Convert.ToInt64(monReward[key.ToString()]);
			MonsterKillCountDic[key] = Convert.ToInt64(monKill[key.ToString()]);
		}

		// Quest IDs are appended, relying on the fresh lists made by InitializeUserProperty.
		for (int i = 0; i < clearedQuest.Count; i++)
		{
			ClearedQuest.Add(Convert.ToInt32(clearedQuest[i]));
		}
		for (int i = 0; i < currentQuest.Count; i++)
		{
			CurrentQuest.Add(Convert.ToInt32(currentQuest[i]));
		}

		CompositeCount = compositeCount;
		MaxClearedStage = maxClearedStage;
		HighestBattleReward = highestBattleReward;
	}

	/// <summary>
	/// Restores sound, power and notice options and the last backup slot. Empty input resets only
	/// BGM, SFX, PreventSleep, EnergySave and BackupSlot.
	/// </summary>
	public void LoadOptionData(string loadedData)
	{
        //임시방편
        if (string.IsNullOrEmpty(loadedData) == true)
        {
            BGM = true;
            SFX = true;
            PreventSleep = false;
            EnergySave = 3;
            BackupSlot = -1;
            return;
        }

        object jsonObj = Json.Deserialize(loadedData);
		Dictionary<string, object> dataDic = (Dictionary<string, object>)jsonObj;

		this.PauseAutoProduct = (bool)dataDic[eOption.PauseAutoProduct.ToString()];
		this.PauseAutoComposite = (bool)dataDic[eOption.PauseAutoComposite.ToString()];
		this.BGM = (bool)dataDic[eOption.BGM.ToString()];
		this.SFX = (bool)dataDic[eOption.SFX.ToString()];
		this.EnergySave = Convert.ToInt32(dataDic[eOption.EnergySave.ToString()]);
		this.PreventSleep = (bool)dataDic[eOption.PreventSleep.ToString()];
		this.DidRating = (bool)dataDic[eOption.DidRating.ToString()];
		this.PushNotice = (bool)dataDic[eOption.PushNotice.ToString()];
		string keyStr = eOption.BackupSlot.ToString();
		// Older saves without BackupSlot get -1, so the next backup goes to slot 0.
		this.BackupSlot = (dataDic.ContainsKey(keyStr) == true) ? Convert.ToInt32(dataDic[keyStr]) : -1;
	}

	#endregion Load system

	#region File

	//Android : /data/data/[PackageName]/
	//iOS : /[Application Folder]/Documents/
	private static string getBaseSavefilePath(eFile type)
	{
		// Main save location of one file kind.
		return PhoneInfo.GetSavePath(type);
	}

	/// <summary>
	/// Path of one file kind inside a backup slot, named after the eFile member plus ".data".
	/// </summary>
	private static string getBackupSavefilePath(int slot, eFile type)
	{
		string slotPath = PhoneInfo.GetBackupSavePath(slot);
		string fileName = string.Format("{0}.data", type);

		return Path.Combine(slotPath, fileName);
	}

	/// <summary>
	/// Reads and decrypts one file and reports a code: 0 success, 1 file missing, 2 read failed
	/// twice, 25 or 35 empty file (version or other), 30 or 39 decryption or hash check failed
	/// (version or other). The result is null on any non-zero code.
	/// </summary>
	private static string getLoadData(string path, eFile type, out int fileErrorCode)
    {
		//파일 유실
		if (File.Exists(path) == false)
        {
            fileErrorCode = 1;
            return null;
        }

		string encStr = null;
		// The read runs in a closure so it can be retried once; it returns 2 on any read exception
		// and 0 otherwise.
		Func<int> waitCode = () =>
		{
			try
			{
				encStr = File.ReadAllText(path);
			}
			catch (Exception)
			{
				return 2;
			}
			return 0;
		};

		fileErrorCode = waitCode.Invoke();
		// One retry only; two failed reads in a row give code 2.
		if (fileErrorCode == 2)
		{
			fileErrorCode = waitCode.Invoke();

			//파일 강제사용 or 일시적인 오류
			if (fileErrorCode == 2)
			{
				return null;
			}
		}

        if (string.IsNullOrEmpty(encStr) == true)
        {
            //버전 데이터
            if (type == eFile.Version)
            {
                fileErrorCode = 25; 
            }
            //각종 데이터
            else
            {
                fileErrorCode = 35; 
            }
            return null;
        }

		//버전 전용
		string result = getDecryptData(type, encStr);
		// For non-version files an empty result means the SHA1 check against hashDic did not pass,
		// so a stale hashDic alone is enough to reject an intact file.
		if (string.IsNullOrEmpty(result))
		{
			//버전 데이터
			if (type == eFile.Version)
			{
				fileErrorCode = 30;
			}
			//각종 데이터
			else
			{
				fileErrorCode = 39;
			}
			return null;
		}

		fileErrorCode = 0;

		return result;
	}

	/// <summary>
	/// Tries complete backup slots newest first until one loads as Player or Offline, then fills
	/// all state from it. Codes: 100 success, 100 plus the getLoadData code when a file of the
	/// chosen slot can't be read, 403 when no slot succeeds, and backupTime is DateTime.MinValue in
	/// that last case. Each attempt runs LoadVersionData, which overwrites identity fields and
	/// hashDic from that slot.
	/// </summary>
	private void getLoadRecentBackup(out int fileErrorCode, out DateTime backupTime)
	{
		List<BackupSlotInfo> infos = getBackupSlots();
		//Sorting. 나중에 만들어진게 앞으로
		infos.Sort(delegate (BackupSlotInfo d1, BackupSlotInfo d2) {
			// Comparing d2 to d1 sorts descending, so the newest backup is tried first.
			return d2.BackupTime.CompareTo(d1.BackupTime);
		});

		for (int i = 0; i < infos.Count; i++)
		{
			int slot = infos[i].Slot;
			backupTime = infos[i].BackupTime;

			LoadType loadType = LoadType.FileError;
			//버전
			{
				string versionPath = getBackupSavefilePath(slot, eFile.Version);

				int errCode = 0;
				// Version errors skip to the next slot; for example a missing version file stores
				// code 101 and moves on.
				string versionData = UserProperty.getLoadData(versionPath, eFile.Version, out errCode);
				if (errCode == 0)
				{
					loadType = this.LoadVersionData(versionData);
					if (loadType == LoadType.FileError)
                    {
						fileErrorCode = 140;
						continue;
					}
                }
                else
                {
					fileErrorCode = errCode + 100;
					continue;
                }
			}

			//버전 상 문제 없는 경우만
			if (loadType == LoadType.Player || loadType == LoadType.Offline)
			{
				// Slots whose version classifies as New*, Diff* or FileError are passed over
				// without loading files.
				fileErrorCode = 100;

				Dictionary<eFile, string> totalSaveData = new Dictionary<eFile, string>();
				foreach (eFile type in Enum.GetValues(typeof(eFile)))
				{
					if (type == eFile.Version)
					{
						continue;
					}

					//절대경로 획득
					string path = UserProperty.getBackupSavefilePath(slot, type);
					int errCode = 0;
					totalSaveData.Add(type, UserProperty.getLoadData(path, type, out errCode));
					// Unlike a version failure, a failed data file ends the whole search here and
					// returns without trying older slots.
					fileErrorCode = errCode + 100;

					if (errCode != 0)
					{
						return;
					}
				}

				try
				{
					// Containers are made anew before each slot's loaders, so data appended by a
					// slot that threw does not carry over.
					InitializeUserProperty();
					LoadZombieData(totalSaveData[eFile.Lobby]);
					LoadZombieFirmData(totalSaveData[eFile.GroupInfo]);
					LoadResearchData(totalSaveData[eFile.Research]);
					LoadTimeData(totalSaveData[eFile.Time]);
					LoadPropertyData(totalSaveData[eFile.Property]);
					LoadDispatchData(totalSaveData[eFile.Send]);
					LoadScoreData(totalSaveData[eFile.Score]);
					LoadOptionData(totalSaveData[eFile.Option]);
				}
				catch (Exception)
				{
					// The loaders may already have appended data from this slot before the
					// exception; the next slot makes the containers anew before it loads.
					fileErrorCode = 100 + 41;
					continue;
				}

				fileErrorCode = 100;
				return;
			}
		}

		// Reached only when no slot loaded, so any code stored by skipped slots is replaced by
		// 403.
		fileErrorCode = 403;
		backupTime = DateTime.MinValue;
	}

	/// <summary>
	/// Scans slots 0 to 9 and lists only those with a BaseInfo.data and a non-empty file for every
	/// eFile kind, version included. The first line of BaseInfo.data must parse as a date; if it
	/// doesn't, the exception propagates to the caller.
	/// </summary>
	private static List<BackupSlotInfo> getBackupSlots()
	{
		List<BackupSlotInfo> infos = new List<BackupSlotInfo>();

		for (int i = 0; i < 10; i++)
		{
			string slotPath = PhoneInfo.GetBackupSavePath(i);
			string basePath = Path.Combine(slotPath, "BaseInfo.data");

			if (File.Exists(basePath) == false)
			{
				continue;
			}

			string[] lines = File.ReadAllLines(basePath);
			DateTime backupTime = Convert.ToDateTime(lines[0]);
			bool fileExist = true;
			foreach(eFile type in Enum.GetValues(typeof(eFile))) {
				string fileName = string.Format("{0}.data", type);
				string path = Path.Combine(slotPath, fileName);
				string str = (File.Exists(path) == true) ? File.ReadAllText(path) : null;

				if(string.IsNullOrEmpty(str) == true) {
					fileExist = false;
					break;
				}
			}

			if(fileExist == true) {
				BackupSlotInfo info = new BackupSlotInfo() { Slot = i, BackupTime = backupTime };
				infos.Add(info);
			}
		}

		return infos;
	}


	/// <summary>
	/// Decrypts one file with the PKCS7 routine, falling back to the older AES routine if that
	/// throws. The version file is returned without a hash check; any other file is returned only
	/// when its SHA1 matches the hashDic entry, else null. If both decryptions throw, the result
	/// stays empty, which getLoadData reports as a decrypt failure.
	/// </summary>
	private static string getDecryptData(eFile type, string encStr)
    {
        string data_decoded = string.Empty;

        isOldType = false;
        try
        {
			// The two stored strings for this file kind are passed as the key parameters; a type
			// missing from addressDic throws here, outside the fallback.
			data_decoded = Encryption.Encrypt.DecryptAESPKCS7Padding(encStr, addressDic[type][0], addressDic[type][1], false);
        }
        catch (Exception)
        {
			//1.0.0 저장 방식으로 대응
			try {
				data_decoded = Encryption.Encrypt.DecryptAES(encStr, addressDic[type][0], addressDic[type][1], false);
			}
			catch(Exception) {
			}
		}

		if (isOldType == false && type != eFile.Version)
        {
            if (Encryption.Encrypt.VerifySHA1Hash(data_decoded, hashDic[type.ToString()]) == true)
            {
                return data_decoded;
            }
        }
		else {
			if(type == eFile.Version) {
				return data_decoded;
			}
			//이전 단계는 무결성 체크 X
			if(isOldType == true) {
				return data_decoded;
			}
		}

		return null;
    }

	#endregion File

	#region Save function

	/// <summary>
	/// Writes the whole state to disk. When connected with a known server ID, an empty or "Guest"
	/// UserID adopts it and any other different ID shows a quit popup and saves nothing. Unless
	/// called on focus loss, it first makes a backup when at least 600 seconds have passed since
	/// the last one. Then each Save* method encrypts its part, SaveVersion records the new hashes,
	/// and writeSaveData writes the files.
	/// </summary>
	public void SaveAllData(bool onFocusOut = false)
	{
		App inst = App.Instance;
        if (inst.GameServiceMgr.IsConnected == true)
        {
            var serverID = PhoneInfo.UserID;
            // With a connection but no server ID yet, no identity check is made and the save goes
            // ahead.
            if (string.IsNullOrEmpty(serverID))
            {
                //이걸 여기다 넣는 이유 : 로비에서 확인으로 만드는게 아니라, 실시간 데이터 저장 시도시 체크 수행
            }
            else
            {
                //기기한정 게스트 -> 다른 기기의 동일 게스트
                if (string.IsNullOrEmpty(this.UserID))
                {
                    this.UserID = serverID;
                }
                //타 플랫폼의 게스트 -> 동일 기기에서 로그인 정보 대입
                else if (this.UserID == "Guest")
                {
                    this.UserID = serverID;
                }
                //계정과 데이터 불일치
                else if (!this.UserID.Equals(serverID))
                {
                    App.Instance.ShowOneButtonPopup(App.Instance.Lang.Word(90090040), App.Instance.Lang.Word(89000001), App.Instance.Lang.Word(90000003),
                    () => {
                        UnityEngine.Application.Quit();
                    }, true, 120
                    );
                    return;
                }
            }
        }

		if(onFocusOut == false) {
			//일정 시간마다 백업
			if( (App.Instance.CurrentTime - this.LastBackupedTime).TotalSeconds >= 600d) {
				//슬롯 증가
				this.BackupSlot ++;
				// Slots rotate 0 to 9; for example BackupSlot 9 becomes 10 and wraps to 0, so the
				// eleventh backup overwrites the first.
				this.BackupSlot = (this.BackupSlot > 9) ? 0 : this.BackupSlot;
				// makeBackup copies the files already on disk, so the backup holds the previous
				// save, not the state about to be written.
				this.LastBackupedTime = App.Instance.CurrentTime;
				//백업 폴더 저장
				UserProperty.makeBackup(this.BackupSlot, Gold.Value, Gem.Value, AccountLevel);
			}
		}


        //클래스 -> 클래스 딕셔너리 변경 -> 파일화
        dataForSaveDic = new Dictionary<eFile, string>();

		// SaveVersion must run after these, because it reads the hashes setSaveData just stored
		// for each file.
		SaveZombieData();
		SaveZombieFirmData();
		SaveResearchData();
		SaveTimeData();
		SavePropertyData();
		SaveDispatchData();
		SaveScoreData();
		SaveOptionData();

        SaveVersion();

        //데이터 쓰기
        writeSaveData();
	}

	/// <summary>
	/// Fills the summary fields and serializes dataForCloudDic; its file entries are the encrypted
	/// contents from the last save, so SaveAllData should run before this.
	/// </summary>
	public string GetSaveDataForCloud() {
		dataForCloudDic["Device"] = PhoneInfo.Model;
		dataForCloudDic["Level"] = AccountLevel.ToString();
		dataForCloudDic["Gold"] = Gold.Value.ToString();
		dataForCloudDic["Candy"] = Gem.Value.ToString();
		dataForCloudDic["DateTime"] = LastSavedTime.ToString();

		return Json.Serialize(dataForCloudDic);
	}

	/// <summary>
	/// Serializes each zombie as a small dictionary keyed by eZombie, the shape LoadZombieData
	/// reads back.
	/// </summary>
	public void SaveZombieData()
	{
		var zombieListJson = new List<Dictionary<eZombie, object>>();

		for (int i = 0; i < ZombieList.Count; i++)
		{
			var zombie = new Dictionary<eZombie, object>();
			zombie.Add(eZombie.Serial, ZombieList[i].Serial);
			zombie.Add(eZombie.ID, ZombieList[i].ID);
			zombie.Add(eZombie.IsLock, ZombieList[i].IsLock);
			zombie.Add(eZombie.IsDispatched, ZombieList[i].IsDispatched);
			zombieListJson.Add(zombie);
		}

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(zombieListJson);
		setSaveData(eFile.Lobby, saveData);
	}

	/// <summary>
	/// Writes the three per-zombie dictionaries under their eZomFirm names; LoadZombieFirmData
	/// expects all three.
	/// </summary>
	public void SaveZombieFirmData()
	{
		Dictionary<eZomFirm, object> zomFirmDic = new Dictionary<eZomFirm, object>()
		{
			{ eZomFirm.Level, ZombieLevelDic },
			{ eZomFirm.Trait, ZombieTraitDic },
			{ eZomFirm.TraitLock, ZombieTraitLockDic }
		};

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(zomFirmDic);
		setSaveData(eFile.GroupInfo, saveData);
    }

	/// <summary>
	/// Mirrors LoadResearchData; the NewbieStackCount value is stored alongside the dictionaries in
	/// the same object.
	/// </summary>
	public void SaveResearchData()
	{
		Dictionary<eResearch, object> researchDic = new Dictionary<eResearch, object>()
		{
			{ eResearch.Firm_Battle, BattleLevelDic },
			{ eResearch.Firm_Product, ProductLevelDic },
			{ eResearch.Firm_Invention, InventionLevelDic },
			{ eResearch.Date_Invention, InventionDateDic },
			{ eResearch.Achivement, AchievementStatusDic },
			{ eResearch.NewbieStackCount, NewbieStackCount }
		};

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(researchDic);
		setSaveData(eFile.Research, saveData);
    }

	public void SaveTimeData()
	{
		// Stamps the save time first, so the SavedTime entry and LastSavedTime both reflect this
		// save.
		LastSavedTime = App.Instance.CurrentTime;

		// Timers are cast to int, dropping fractions of a second; LoadTimeData reads them back as
		// whole seconds.
		Dictionary<eTime, object> timeDic = new Dictionary<eTime, object>()
		{
			{ eTime.CoolTime, CoolTimeDic },
			{ eTime.OverloadRemainTime, OverloadRemainTime },
			{ eTime.NewbieTimer, (int)NewbieTimer },
			{ eTime.AutoCompositeTimer, (int)AutoCompositeTimer },
			{ eTime.AutoProductNewbieTimer, (int)AutoProductNewbieTimer },
			{ eTime.ShowdownClearTime, ShowdownClearDateDic },
			{ eTime.SavedTime, LastSavedTime },
			{ eTime.LastBackupedTime, LastBackupedTime },
		};

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(timeDic);
		setSaveData(eFile.Time, saveData);
    }

	/// <summary>
	/// Stores removeTopAD under RemoveAD and gems under the Candy key, the names LoadPropertyData
	/// reads.
	/// </summary>
	public void SavePropertyData()
	{
		Dictionary<eProperty, object> propDic = new Dictionary<eProperty, object>()
		{
			{ eProperty.ZombieLastSerial, zombieSerial },
			{ eProperty.Gold, Gold.Value },
			{ eProperty.Candy, Gem.Value },
			{ eProperty.EXP, EXP },
			{ eProperty.StackedEXP, StackedEXP },
			{ eProperty.AccountLv, AccountLevel },
			{ eProperty.RemoveAD, removeTopAD },
			{ eProperty.Tutorial, this.Tutorial }
		};

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(propDic);
		setSaveData(eFile.Property, saveData);
    }

	/// <summary>
	/// The scheduled finish time is stored under FinishTime, which LoadDispatchData reads back into
	/// ScheduledFinishTime.
	/// </summary>
	public void SaveDispatchData()
	{
		Dictionary<eDispatch, object> sendDic = new Dictionary<eDispatch, object>()
		{
			{ eDispatch.IsDispatched, Dispatch.IsDispatched },
			{ eDispatch.FinishTime, Dispatch.ScheduledFinishTime },
			{ eDispatch.LastFinishTime, Dispatch.LastFinishTime },
			{ eDispatch.Duration, Dispatch.Duration },
			{ eDispatch.GoldReward, Dispatch.GoldReward }
		};

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(sendDic);
		setSaveData(eFile.Send, saveData);
    }

	/// <summary>
	/// Quest lists are written as plain integer arrays, read back by LoadScoreData.
	/// </summary>
	public void SaveScoreData()
	{
		Dictionary<eScore, object> scoreDic = new Dictionary<eScore, object>()
		{
			{ eScore.ZombieMakeCount, ZombieMakeCountDic },
			{ eScore.CompositeCount, CompositeCount },
			{ eScore.Lib_Zom_Set, LibZomSetRewardAcceptDic },
			{ eScore.Lib_Zom_Lv, LibZomLvRewardAcceptDic },
			{ eScore.Lib_Mon_Kill, LibMonKillRewardAcceptDic },
			{ eScore.MonsterKillCount, MonsterKillCountDic },
			{ eScore.MaxCleardStage, MaxClearedStage },
			{ eScore.HighestBattleReward, HighestBattleReward },
			{ eScore.ClearedQuests, ClearedQuest },
			{ eScore.CurrentQuests, CurrentQuest }
		};

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(scoreDic);
		setSaveData(eFile.Score, saveData);
    }

	/// <summary>
	/// BackupSlot is saved here so backup rotation continues after a restart.
	/// </summary>
	public void SaveOptionData()
	{
		Dictionary<eOption, object> optionDic = new Dictionary<eOption, object>()
		{
			{ eOption.PauseAutoProduct, PauseAutoProduct },
			{ eOption.PauseAutoComposite, PauseAutoComposite },
			{ eOption.BGM, BGM },
			{ eOption.SFX, SFX },
			{ eOption.EnergySave, EnergySave },
			{ eOption.PreventSleep, PreventSleep },
			{ eOption.DidRating, DidRating },
			{ eOption.PushNotice, PushNotice },
			{ eOption.BackupSlot, this.BackupSlot }
		};

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(optionDic);
		setSaveData(eFile.Option, saveData);
    }

	public void SaveVersion()
	{
		// The ID keys carry the third dotted part of the running version, e.g. "1.0.23" writes
		// UserID_v23, which LoadVersionData finds on the same-version path.
		string[] subs = Application.version.Split('.');
		int ver = Convert.ToInt32(subs[2]);
		string saveUID = eVersion.UserID_v.ToString() + ver.ToString();
		string saveDevice = eVersion.DeviceID_v.ToString() + ver.ToString();
		string saveVersion = eVersion.SaveSystemVersion.ToString();

		Dictionary<string, object> verDic = new Dictionary<string, object>()
		{
			{ saveUID, UserID },
			{ saveDevice, PhoneInfo.UID },
			{ saveVersion, Application.version }
		};

		// Adds the hash of each data file under its eFile name, read back into hashDic by
		// LoadVersionData.
		foreach (eVersion type in Enum.GetValues(typeof(eVersion)))
		{
			if (type == eVersion.UserID_v || type == eVersion.DeviceID_v || type == eVersion.SaveSystemVersion)
			{
				continue;
			}
            string _type = type.ToString();
			verDic.Add(_type, hashDic[_type]);
		}

		// 딕셔너리를 JSON 형태의 String으로 변환
		string saveData = Json.Serialize(verDic);
		setSaveData(eFile.Version, saveData);
    }

    /// <summary>
    /// Writes each collected file to its main save path, replacing the old contents. If any
    /// collected content is empty, nothing at all is written, so the files on disk stay consistent
    /// with each other and with the version file's hashes.
    /// </summary>
    private void writeSaveData() {
		foreach(string data in dataForSaveDic.Values) {
			//(신규 게스트만 제외)
			if(string.IsNullOrEmpty(data)) {
				return;
			}
		}

		foreach(var dic in dataForSaveDic) {
            using (Stream fs = new FileStream(PhoneInfo.GetSavePath(dic.Key), FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    // WriteLine adds a line ending after the encrypted text.
                    writer.WriteLine(dic.Value);
                    writer.Flush();
                    writer.Close();
                }

                fs.Close();
            }
        }
	}

	/// <summary>
	/// Encrypts one file, records its hash in hashDic, queues the content for writing and mirrors
	/// it into the cloud payload. dataForSaveDic must not yet hold this type, since Add throws on a
	/// repeat.
	/// </summary>
	private static void setSaveData(eFile type, string data) 
	{
		var dicAccess = Encryption.Encrypt.EncodeEncryptPKCS7Padding(data, addressDic[type][0], addressDic[type][1]);

		hashDic[type.ToString()] = dicAccess[ENCODEKEY.Hash];
		dataForSaveDic.Add(type, dicAccess[ENCODEKEY.Content]);
		dataForCloudDic[type.ToString()] = dicAccess[ENCODEKEY.Content];
	}

	/// <summary>
	/// Copies the current main save files into one backup slot and writes BaseInfo.data with time,
	/// gold, gems and level. Returns false without copying if any existing main file is empty; a
	/// missing file doesn't block it. Copy errors are ignored per file, which getBackupSlots later
	/// catches by skipping incomplete slots.
	/// </summary>
	private static bool makeBackup(int slot, long gold, long gem, int accountLv)
	{
		string slotPath = PhoneInfo.GetBackupSavePath(slot);

		//입력값 체크
		bool allDataLoaded = true;
		foreach(eFile type in Enum.GetValues(typeof(eFile))) {
			if(File.Exists(PhoneInfo.GetSavePath(type)) == true) {
				string str = File.ReadAllText(PhoneInfo.GetSavePath(type));
				if(string.IsNullOrEmpty(str) == true) {
					allDataLoaded = false;
					break;
				}
			}
		}

		if(allDataLoaded == false) {
			return false;
		}

		//백업
		foreach (eFile type in Enum.GetValues(typeof(eFile)))
        { 
            try
            {
				//절대경로 획득
				string fileName = string.Format("{0}.data", type.ToString());
				// The overwrite flag lets the rotated slot replace its older backup.
				File.Copy(PhoneInfo.GetSavePath(type), Path.Combine(slotPath, fileName), true);
			}
			catch
            {

            }
        }

		//기본 정보 기록
		string[] words = { App.Instance.CurrentTime.ToLocalTime().ToString(),
								gold.ToString(),
								gem.ToString(),
								accountLv.ToString()
		};
		// The first line is the local-time string that getBackupSlots parses as the slot's backup
		// time.
		string infoPath = Path.Combine(slotPath, "BaseInfo.data");
		File.WriteAllLines(infoPath, words);

		return true;
	}

	/// <summary>
	/// Gathers the raw, still-encrypted text of every main save file that can be read into one JSON
	/// object and writes it to the emergency path, skipping unreadable files. Returns the path
	/// whether or not the write succeeded.
	/// </summary>
	private static string makeEmergencyBackup()
	{
		string emergencyPath = PhoneInfo.GetEmergencyBackupSavePath();
		Dictionary<eFile, string> totalSaveData = new Dictionary<eFile, string>();

		foreach(eFile type in Enum.GetValues(typeof(eFile))) {
			string text = null;
			try
			{
				text = File.ReadAllText(PhoneInfo.GetSavePath(type));
				totalSaveData.Add(type, text);
			}
			catch {
				//기록 안함
			}
		}

        try
        {
			string text = Json.Serialize(totalSaveData);
			File.WriteAllText(emergencyPath, text);
		}
		catch
        {

        }

		return emergencyPath;
    }

	#endregion Save function

	#region Message

	/// <summary>
	/// Shows the choice offered when the save belongs to another account or device: quit, open the
	/// support page for the phone's language, or start over as a new player. A different title and
	/// message are used for the DiffGuest case. The input blocker stays on until the new-game
	/// button is pressed.
	/// </summary>
	private void ShowNewGamePopup(bool isDiffGuest)
	{
		App.Instance.BlockerNoIndicator.SetActive(true);

		//서버 데이터 있음 : 계정이 다름 // 서버 데이터 없음 : 기기가 다른 게스트가 됨
		string title = App.Instance.Lang.Word(89000010);
		string message = App.Instance.Lang.Word(89000012);
		//다른 기기였음 : 서버 계정은 있지만, 서버에 데이터는 없음 (백업 가능성 있음)
		if (isDiffGuest == true)
		{
			title = App.Instance.Lang.Word(89000000);	//저장된 파일 오류
			message = App.Instance.Lang.Word(89000013);	//동일한 계정 & 클라우드로 저장된 데이터가 없을 때
		}

		UIWindowInfo newGameInfo = new UIWindowInfo()
		{
			Title = title,
			Content = message
		};
		newGameInfo.LBttnText = App.Instance.Lang.Word(90000003);
		newGameInfo.LBActive = true;
		newGameInfo.LBttnAction = () =>
		{
			Application.Quit();
		};

		newGameInfo.UseMargin = true;
		//- 과정에서 오류 발생 상황에 대한 고객센터 FAQ 페이지
		newGameInfo.MBActive = true;
		newGameInfo.MBttnText = App.Instance.Lang.Word(600200);
		newGameInfo.MBttnAction = () =>
		{
			if (PhoneInfo.Language == eLang.KR)
			{
				Application.OpenURL("https://support.example/hc/ko");
			}
			else
			{
				Application.OpenURL("https://support.example/hc/en-us");
			}
		};

		//- 나중에 보기 : 오류 없이 새롭게 시작
		newGameInfo.RBActive = true;
		newGameInfo.RBttnText = App.Instance.Lang.Word(600054);
		newGameInfo.RBttnAction = () =>
		{
			App.Instance.BlockerNoIndicator.SetActive(false);
			SetUserToNewPlayer();
		};

		// Back opens the exit window, whose callback shows this popup again.
		newGameInfo.BackAction = () =>
		{
			App.Instance.ShowGameExitWindow(() =>
			{
				ShowNewGamePopup(isDiffGuest);
			}, false);
		};

		newGameInfo.WidthSize = 150;
		newGameInfo.HeightSize = 150;
        App.Instance.ShowPopupWindow(newGameInfo);
    }

	/// <summary>
	/// Shows the final load failure with its error code, offering quit, the support page, or a
	/// fresh start through SetUserToNewPlayer.
	/// </summary>
	private void ShowFileErrorPopup(int errorType)
	{
		App.Instance.BlockerNoIndicator.SetActive(true);

		UIWindowInfo newGameInfo = new UIWindowInfo()
		{
			Title = App.Instance.Lang.Word(89000000) + " ECode : " + errorType,
			Content = App.Instance.Lang.Word(89000020)	//기기 오류로 인한 게임 데이터 유실 방지를 위해 자동으로 게임 데이터를 백업하였습니다. 과정에서 오류 발생 상황에 대한 고객센터 FAQ 페이지
		};
		newGameInfo.LBttnText = App.Instance.Lang.Word(90000003);
		newGameInfo.LBActive = true;
		newGameInfo.LBttnAction = () =>
		{
			Application.Quit();
		};

		newGameInfo.UseMargin = true;
		newGameInfo.MBActive = true;
		newGameInfo.MBttnText = App.Instance.Lang.Word(600200);
		newGameInfo.MBttnAction = () =>
		{
			if (PhoneInfo.Language == eLang.KR)
			{
				Application.OpenURL("https://support.example/hc/ko");
			}
			else
			{
				Application.OpenURL("https://support.example/hc/en-us");
			}
		};

		//- 나중에 보기 : 오류 없이 새롭게 시작
		newGameInfo.RBActive = true;
		newGameInfo.RBttnText = App.Instance.Lang.Word(600054);
		newGameInfo.RBttnAction = () =>
		{
			App.Instance.BlockerNoIndicator.SetActive(false);
			SetUserToNewPlayer();
		};

		newGameInfo.BackAction = () =>
		{
			App.Instance.ShowGameExitWindow(() =>
			{
				ShowFileErrorPopup(errorType);
			}, false);
		};

		newGameInfo.WidthSize = 150;
		newGameInfo.HeightSize = 150;
        App.Instance.ShowPopupWindow(newGameInfo);
    }

    /// <summary>
    /// Tells the player a backup was loaded, showing the last access time of the main version file
    /// and the backup time. Continuing runs DataModifyByUpdate, which finishes the load.
    /// </summary>
    private void ShowLoadedBackupPopup(string lastDate, string backupDate)
    {
        App.Instance.BlockerNoIndicator.SetActive(true);

        UIWindowInfo backupLoadInfo = new UIWindowInfo()
        {
            Title = App.Instance.Lang.Word(89000000) + " ECode : 100", //저장된 파일 오류
            Content = string.Format(App.Instance.Lang.Word(89000100), lastDate, backupDate) //저장 데이터 파일 오류로 인한 백업 데이터 로드
        };
        backupLoadInfo.LBttnText = App.Instance.Lang.Word(90000003);
        backupLoadInfo.LBActive = true;
        backupLoadInfo.LBttnAction = () =>
        {
            Application.Quit();
        };

        backupLoadInfo.UseMargin = true;
        backupLoadInfo.MBActive = true;
        backupLoadInfo.MBttnText = App.Instance.Lang.Word(600200);
        backupLoadInfo.MBttnAction = () =>
        {
            if (PhoneInfo.Language == eLang.KR)
            {
                Application.OpenURL("https://support.example/hc/ko");
            }
            else
            {
                Application.OpenURL("https://support.example/hc/en-us");
            }
        };

        backupLoadInfo.RBActive = true;
        backupLoadInfo.RBttnText = App.Instance.Lang.Word(90004);
        backupLoadInfo.RBttnAction = () =>
        {
            App.Instance.BlockerNoIndicator.SetActive(false);
            DataModifyByUpdate();
        };

        backupLoadInfo.BackAction = () =>
        {
            App.Instance.ShowGameExitWindow(() =>
            {
                ShowLoadedBackupPopup(lastDate, backupDate);
            }, false);
        };

        backupLoadInfo.WidthSize = 150;
        backupLoadInfo.HeightSize = 180;
        App.Instance.ShowPopupWindow(backupLoadInfo);
    }
	

	/// <summary>
	/// Parses a downloaded cloud payload and shows the server and local summaries side by side.
	/// Choosing server data loads it through LoadAllUserDataCloud and, on success, saves, clears
	/// the cloud copy and quits the app; choosing local data just closes the window. A payload that
	/// fails to parse only shows an error popup.
	/// </summary>
	public void LoadUserPropertyFromCloud(string dataFromCloud)
	{
		bool success = SetLoadData(dataFromCloud);

		App app = App.Instance;
		app.Blocker.SetActive(true);

		if (success == true)
		{
			UIWindowForCloud window = app.SelectDataWindow;

			//서버 데이터 대입
			window.ServerInfo.text = string.Format(app.Lang.Word(90091041),
				dataForCloudDic["Device"],
				DateTime.Parse(dataForCloudDic["DateTime"]),
				dataForCloudDic["Level"]);
			// Gold is parsed as a 64-bit value and Candy as a 32-bit value.
			window.ServerGold.text = string.Format("{0:#,##0}", Convert.ToInt64(dataForCloudDic["Gold"]));
			window.ServerCandy.text = string.Format("{0:#,##0}", Convert.ToInt32(dataForCloudDic["Candy"]));

			//로컬 파일 대입
			window.LocalInfo.text = string.Format(app.Lang.Word(90091041), PhoneInfo.Model, LastSavedTime, AccountLevel);
			window.LocalGold.text = string.Format("{0:#,##0}", Gold.Value);
			window.LocalCandy.text = string.Format("{0:#,##0}", Gem.Value);


			// Both button subscriptions go into one list so whichever button fires first disposes
			// both, and the other stops responding.
			List<IDisposable> disposer = new List<IDisposable>();
			app.FadeInWindow(window.gameObject, 16f, true).Subscribe(_ =>
			{
				//서버 데이터 선택
				disposer.Add(window.SelectServer.OnClickAsObservable().First().Subscribe(s =>
				{
					LoadType type;
					// This call already saves locally on success; the SaveAllData below writes the
					// same state again.
					type = LoadAllUserDataCloud();

					if (type == LoadType.Player)
					{
						SaveAllData();
						// The cloud copy is replaced only after the local save, and the app quits
						// once the upload callback returns.
						setCloudDataToEmpty(
							() =>
							{
								//끝나면 강제 종료
								app.RequestWaitBackkey = app.RequestWaitBackkey + 1;
								app.ShowOneButtonPopup(app.Lang.Word(90091011), app.Lang.Word(90091012), app.Lang.Word(90000003),
									() =>
									{
										Application.Quit();
									}, false, 120);
							});
					}
					else
					{
						app.ShowOneButtonPopup(app.Lang.Word(90091020), app.Lang.Word(90091031), app.Lang.Word(90004), () =>
						{
							App.Instance.Blocker.SetActive(false);
						}, false, 120);
					}

					for (int i = 0; i < disposer.Count; i++)
					{
						disposer[i].Dispose();
					}
					window.gameObject.SetActive(false);
				}));

				//로컬 파일 선택
				disposer.Add(window.SelectLocal.OnClickAsObservable().First().Subscribe(s =>
				{
					//팝업 닫기
					app.Blocker.SetActive(false);

					// Local data is kept as loaded; nothing is saved or uploaded.
					for (int i = 0; i < disposer.Count; i++)
					{
						disposer[i].Dispose();
					}

					window.gameObject.SetActive(false);
				}));
			});
		}
		else
		{
			//가져온 데이터 문제
			app.ShowOneButtonPopup(app.Lang.Word(90091020), app.Lang.Word(90091031), app.Lang.Word(90004), () =>
			{
				App.Instance.Blocker.SetActive(false);
			}, false, 120);
		}
	}

    /// <summary>
    /// 강제 종료 직전 클라우드에 저장된 내용을 지움. 원할한 진행을 위해 로컬 데이터 리셋
    /// </summary>
	private void setCloudDataToEmpty(Action onComplete)
    {
        bool isFinished = false;
        App inst = App.Instance;

        //On Success, On Error.
        inst.CloudSaveMgr.SetSynchroniseCallback(
            (isSuccess) =>
            {
                isFinished = true;
            },
            (errorCode, msg) =>
            {
                isFinished = true;
            }
			);

		// The literal "Empty" is uploaded; SetLoadData later fails on it because it is not a JSON
		// object.
		inst.CloudSaveMgr.SetString("Empty");
        inst.CloudSaveMgr.SynchroniseManually();

        // A temporary GameObject polls every frame until either sync callback fires, then runs
        // onComplete once and destroys itself, which ends the polling.
        GameObject waitObj = new GameObject("Wait Upload UI");
        waitObj.UpdateAsObservable().Subscribe(_ =>
        {
            if (isFinished == true)
            {
                onComplete.Invoke();
                UnityEngine.Object.Destroy(waitObj);
            }
        });
    }
    
    #endregion

    /// <summary>
    /// Falls straight through to onOkay when no notice exists for this language and version. The
    /// counter is increased on every call, as onOkay (checkPopupComplete) decreases it once either
    /// way.
    /// </summary>
    private void showUpdateGuideWindow(System.Action onOkay, string showVer)
    {
        // Raised before the early returns so each call is matched by exactly one decrease in
        // onOkay.
        queueUpdataPopupCount++;
        eLang lang = PhoneInfo.Language;
        //안내 설정이 없으면 바로 종료
        if (updateGuideString.ContainsKey(lang) == false)
        {
            onOkay.Invoke();
            return;
        }
        if (updateGuideString[lang].ContainsKey(showVer) == false)
        {
            onOkay.Invoke();
            return;
        }

        UIWindowInfo noticeWindow = new UIWindowInfo()
        {
            Title = updateGuideString[lang][showVer][0],
            Content = updateGuideString[lang][showVer][1]
        };
        noticeWindow.LBActive = false;

        noticeWindow.UseMargin = false;
        noticeWindow.MBActive = false;

        noticeWindow.RBActive = true;
        noticeWindow.RBttnText = App.Instance.Lang.Word(90004);
        noticeWindow.RBttnAction = () =>
        {
            onOkay.Invoke();
        };

        // Back counts as pressing the confirm button, so onOkay still runs once.
        noticeWindow.BackAction = () =>
        {
            noticeWindow.RBttnAction.Invoke();
        };

        noticeWindow.WidthSize = 150;
        noticeWindow.HeightSize = 105;

        App.Instance.ShowPopupWindow(noticeWindow);
    }
    #region Setter

    /// <summary>
    /// Recreates every container and fills it with default entries for each key in the game data
    /// and each enum member. The Load* methods depend on this: several only append, and the
    /// empty-data branches only adjust keys present here. Gold, Gem and Dispatch are also replaced.
    /// </summary>
    public void InitializeUserProperty()
	{
		ZombieList = new List<ZombieLobbyData>();
		ZombieLevelDic = new Dictionary<int, int>();
		ZombieTraitDic = new Dictionary<int, eTraitType>();
		ZombieTraitLockDic = new Dictionary<int, bool>();
		BattleLevelDic = new Dictionary<eBattleFirmType, int>();
		ProductLevelDic = new Dictionary<eProductFirmType, int>();
		AchievementStatusDic = new Dictionary<eAchieveItem, long>();
		CoolTimeDic = new Dictionary<eCoolTime, DateTime>();
		InventionLevelDic = new Dictionary<eInvention, int>();
		InventionDateDic = new Dictionary<eInvention, DateTime>();
		ZombieMakeCountDic = new Dictionary<int, long>();
		LibZomLvRewardAcceptDic = new Dictionary<int, int>();
		LibZomSetRewardAcceptDic = new Dictionary<int, bool>();
		LibMonKillRewardAcceptDic = new Dictionary<int, long>();
		MonsterKillCountDic = new Dictionary<int, long>();
		ShowdownClearDateDic = new Dictionary<int, DateTime>();
		Dispatch = new DispatchInfo();
		Gold = new SimpleLongEncrypt();
		Gem = new SimpleLongEncrypt();
		ClearedQuest = new List<int>();
		CurrentQuest = new List<int>();

		foreach (int key in App.Instance.GameData.ZombieDic.Keys)
		{
			ZombieLevelDic.Add(key, 0);
			ZombieTraitDic.Add(key, eTraitType.NoTrait);
			ZombieTraitLockDic.Add(key, false);
		}
		foreach (eBattleFirmType key in Enum.GetValues(typeof(eBattleFirmType)))
		{
			BattleLevelDic.Add(key, 0);
		}
		foreach (eProductFirmType key in Enum.GetValues(typeof(eProductFirmType)))
		{
			ProductLevelDic.Add(key, 0);
		}
		foreach (eAchieveItem key in Enum.GetValues(typeof(eAchieveItem)))
		{
			AchievementStatusDic.Add(key, 0);
		}
		// The default cooldown end is a fixed 2017 date, the same one LoadTimeData uses to reset
		// invalid values.
		foreach (eCoolTime key in Enum.GetValues(typeof(eCoolTime)))
		{
			CoolTimeDic.Add(key, new DateTime(2017, 10, 1, 0, 0, 0));
		}
		foreach (eInvention key in Enum.GetValues(typeof(eInvention)))
		{
			InventionLevelDic.Add(key, 0);
			InventionDateDic.Add(key, DateTime.MinValue);
		}
		foreach (int key in App.Instance.GameData.ZombieDic.Keys)
		{
			ZombieMakeCountDic.Add(key, 0);
			LibZomLvRewardAcceptDic.Add(key, 0);
			if ((key - 100) % 5 == 0)
			{   // 5 단위
				LibZomSetRewardAcceptDic.Add(key, false);
			}
		}
		foreach (int key in App.Instance.GameData.MonsterDic.Keys)
		{
			if (key == 0)
			{
				continue;
			}
			LibMonKillRewardAcceptDic.Add(key, 0);
			MonsterKillCountDic.Add(key, 0);
		}
		// Showdown dates use DateTime.MinValue here, while LoadTimeData uses a fixed 2017 date for
		// stages a saved file lacks.
		Dictionary<int, StageInfoLevelDB> showdown = App.Instance.GameData.ShowdownDic;
		foreach (int stage in showdown.Keys)
		{
			if (stage % 10 != 1)
			{
				continue;
			}
			ShowdownClearDateDic.Add(stage, DateTime.MinValue);
		}
	}

	/// <summary>
	/// Entry point of loading. Reads the version file, classifies the player, and then loads the
	/// main files, starts a new player, or asks the player what to do. On FileError it tries
	/// backups, and if those fail too it writes an emergency copy and shows the error popup with
	/// the last code.
	/// </summary>
	public void LoadUserProperty()
    {
        LoadType type = LoadType.FileError;

		//버전 데이터 먼저 읽어서 오류 체크
		//< 2 : 파일 체크 부분이니까 그냥 진행
		int fileErrorCodeBuffer = 0;
		string path = UserProperty.getBaseSavefilePath(eFile.Version);
		// Taken before reading, and shown in the backup popup as the time of the failed save.
		DateTime timeDateTime = System.IO.File.GetLastAccessTime(path);
		string versionData = UserProperty.getLoadData(path, eFile.Version, out fileErrorCodeBuffer);
		// Codes 0 and 1 continue: a missing version file gives null data, which LoadVersionData
		// turns into NewPlayer or NewGuest.
		if(fileErrorCodeBuffer < 2) {
			//버전 데이터 읽고 (여기서 LoadType 발생)
			type = LoadVersionData(versionData);
			if(type == LoadType.FileError) {
				// Replaces the zero read code, since the file read fine but its JSON didn't parse.
				fileErrorCodeBuffer = 40;	//json 받기 실패
			}
		}

		//기존 플레이어거나 서버 복귀
		//로드 과정에서 버전 체크 수행
		if (type == LoadType.Player || type == LoadType.Offline)
		{
			fileErrorCodeBuffer = 0;
			LoadAllUserDataLocal(false, out fileErrorCodeBuffer);
            if (fileErrorCodeBuffer == 0)
            {
                this.checkMaxGradeZombie();
				// Also completes the load, setting IsLoadProcessFinished directly or after update
				// notices close.
				DataModifyByUpdate();
            }
            else
            {
				//직접적인 로드 오류
				fileErrorCodeBuffer = 41;
				// Any main-file failure is reported as 41 and falls through to the backup attempt
				// below.
				type = LoadType.FileError;
            }
		}
		//신규 플레이어 / 게스트
		else if (type == LoadType.NewPlayer || type == LoadType.NewGuest)
        {
            SetUserToNewPlayer();
		}
		//OS 계정 불일치
		else if (type == LoadType.DiffPlayer || type == LoadType.DiffGuest)
		{
			// The load stays unfinished until the player chooses in the popup.
			ShowNewGamePopup(type == LoadType.DiffGuest);
		}

		//여러 오류 중 하나 발생 : false 또는 FileError
		if(type == LoadType.FileError) {	// 2 이상 오류, 파일 있는데 불능 상태, 파일 없음
			//백업 재시도
			DateTime backupTime = DateTime.MinValue;
			// Overwrites fileErrorCodeBuffer, so the error popup shows the backup result code (for
			// example 403), not the main-file code.
			getLoadRecentBackup(out fileErrorCodeBuffer, out backupTime);
			if(fileErrorCodeBuffer == 100) {	//백업 로드 성공
				type = LoadType.LoadedBackup;
				// IsLoadProcessFinished is left false here; it is set only after the player
				// confirms the backup popup.
				checkMaxGradeZombie();
				ShowLoadedBackupPopup(timeDateTime.ToString(), backupTime.ToString());
			}
		}
		
		//백업 재시도 실패
		if(type == LoadType.FileError) {
			string emergencyBackupPath = UserProperty.makeEmergencyBackup();
			ShowFileErrorPopup(fileErrorCodeBuffer);
		}
	}



	/// <summary>
	/// Starts a fresh save: LoadAllUserDataLocal in new-player mode sets the identity and runs
	/// every loader with null data to apply defaults, then the tutorial is restarted and loading is
	/// marked done. Nothing is written to disk here.
	/// </summary>
	private void SetUserToNewPlayer()
	{
		int fileErrorTest = 0;

		LoadAllUserDataLocal(true, out fileErrorTest);
		Tutorial = -1;
		checkMaxGradeZombie();
		IsLoadProcessFinished = true;
	}

	/// <summary>
	/// Applies one-time fixes to data saved by older versions, then marks loading as done and
	/// stamps the running version. If a refund notice is shown, finishing waits until every notice
	/// has been confirmed through checkPopupComplete.
	/// </summary>
	public void DataModifyByUpdate()
	{
		//기존 데이터 보상 체크 후 종료
		System.Action checkPopupComplete = () =>
		{
			// Only the call that brings the count to zero finishes the load.
			queueUpdataPopupCount--;
			if(queueUpdataPopupCount == 0) {
				//다 했으면 이번 버전 등록 : 갱신 처리 후 어느 중간에 끊겨도 다시 처리 않게.
				this.IsLoadProcessFinished = true;
				this.LoadedSaveSystemVersion = Application.version;
			}
		};

		string[] revSubs = this.LoadedSaveSystemVersion.Split('.');
		// Taken from the version as loaded, so "1.0.0" gives 0 and "1.0.22" gives 22 for the
		// checks below.
		int revVer = Convert.ToInt32(revSubs[2]);
		bool fixRewardByPrice = false;

		//v1.0.0 이면
		if(this.LoadedSaveSystemVersion == "1.0.0") {
			int refundAmount = 0;
			//가격 변경에 대한 보상 계산 (자동화 보상만)
			int[] autoPriceFirmLvData = LiveUpdateReward.RefundProductAuto1220;

			//발명 레벨 계산
			if (ProductLevelDic[eProductFirmType.AutoProductTime] > 0)
			{
				// Sums the refund table from index 0 through the current level inclusive, e.g.
				// level 2 adds entries 0, 1 and 2; a level beyond the table length throws.
				int autoLv = this.ProductLevelDic[eProductFirmType.AutoProductTime];
				int refundDiffAuto = 0;
				//첫 레벨은 0부터 시작
				for (int i = 0; i < autoLv+1; i++)
				{
					refundDiffAuto += autoPriceFirmLvData[i];
				}
				refundAmount += refundDiffAuto;
			}
			if (ProductLevelDic[eProductFirmType.AutoCompositeTime] > 0)
			{
				int autoLv = this.ProductLevelDic[eProductFirmType.AutoCompositeTime];
				int refundDiffAuto = 0;
				//첫 레벨은 0부터 시작
				for (int i = 0; i < autoLv+1; i++)
				{
					refundDiffAuto += autoPriceFirmLvData[i];
				}
				refundAmount += refundDiffAuto;
			}

			//라운드 결투장의 시간 초과 사용 비용 감소 (레벨에 따라)
			if (BattleLevelDic[eBattleFirmType.ReduceAutoAttackGem] > 0)
			{
				int skipLv = this.BattleLevelDic[eBattleFirmType.ReduceAutoAttackGem];
				int refundDiffReduceSkip = 0;
				//첫 번 레벨은 무료로 시작함 10 -> 9
				if(skipLv <= 37) {
					// Levels up to 37 refund 90 per level, except the 36th and 37th which refund
					// 60 and 30; e.g. level 3 gives 270 and level 37 gives 35 × 90 + 60 + 30 =
					// 3240.
					for(int i=0; i<skipLv; i++) {
						if(i == 35) {
							refundDiffReduceSkip += 1500-1440;
						}
						else if(i == 36) {
							refundDiffReduceSkip += 1800-1770;
						}
						else {
							refundDiffReduceSkip += 2700-2610;
						}
					}
					//환불 누적
					refundAmount += refundDiffReduceSkip;
				}
				else {
					//38 이상은 완전히 다름
					refundDiffReduceSkip += 2250+900;	//37까지 누적 : 레벨 0 대비 = 1500 + 450 + 450 + 750

					// From level 38 the refund starts at 3150 and each level from 38 up to the
					// current one subtracts (i - 37) × 30, capped at 390; e.g. level 40 gives 3150
					// - 30 - 60 - 90 = 2970.
					for(int i=38; i<skipLv+1; i++) {
						int realPrice = (i-37) * 30;
						realPrice = (realPrice > 390) ? 390 : realPrice;
						//보너스
						if(i == 74) {
							// Levels 74 and 75 subtract fixed amounts instead of the capped
							// formula.
							realPrice = 450;
						}
						else if(i == 75) {
							realPrice = 910;
						}
						refundDiffReduceSkip -= realPrice;
					}
					refundAmount += refundDiffReduceSkip;
				}
			}


			//보상이 0보다 크면 (조건 만족한 사용자)
			if (refundAmount > 0) {
				// Only a positive total is paid out; a negative total from high levels changes
				// nothing.
				fixRewardByPrice = true;
				this.Gem.Value += refundAmount;

				// The notice is looked up by the loaded version, "1.0.0" here, which is the only
				// version with entries in updateGuideString.
				showUpdateGuideWindow(checkPopupComplete, this.LoadedSaveSystemVersion);
            }
		}


		//플레이 시간 업적 상한 보정
		if(revVer <= 22) {
			// Saves from revision 22 or lower have the three play-time achievements capped at
			// 20160.
			if (this.AchievementStatusDic[eAchieveItem.PlayTime_A] > 20160)
			{
				this.AchievementStatusDic[eAchieveItem.PlayTime_A] = 20160;
			}

			if (this.AchievementStatusDic[eAchieveItem.PlayTime_B] > 20160)
			{
				this.AchievementStatusDic[eAchieveItem.PlayTime_B] = 20160;
			}

			if (this.AchievementStatusDic[eAchieveItem.PlayTime_C] > 20160)
			{
				this.AchievementStatusDic[eAchieveItem.PlayTime_C] = 20160;
			}
		}

		//모두 했으면 체크 종료처리
		if(fixRewardByPrice == false) {
			//다 했으면 이번 버전 등록
			this.IsLoadProcessFinished = true;
			// Without a refund notice, loading finishes immediately here.
			this.LoadedSaveSystemVersion = Application.version;
		}
	}



	/// <summary>
	/// Converts elapsed time plus the leftover timer into newbie stacks, capped at the game data
	/// maximum. For example, with a product time of 60 s, NewbieTimer 30 and 200 s elapsed, (200 +
	/// 30) / 60 gives 3 stacks and the timer resets to 0, dropping the remaining 50 s. With no new
	/// stack the timer keeps its value. Negative durations count as zero.
	/// </summary>
	public void AddNewbieStack(TimeSpan duration)
	{
		float productTime = App.Instance.GameData.NewbieProductTime;
		int maxStack = App.Instance.GameData.MaxZombieStackCount;

		if (duration < TimeSpan.Zero)
		{
			duration = TimeSpan.Zero;
		}

		int newCount = (int)((duration.TotalSeconds + NewbieTimer) / productTime);
		
		newCount = (newCount < 0) ? 0 : newCount;
		int total = NewbieStackCount + newCount;
        // The cap applies to the sum, so a count already above the maximum is reduced to it.
        NewbieStackCount = (total > maxStack) ? maxStack : total;
		NewbieTimer = (newCount > 0) ? 0 : NewbieTimer; //0보다 크면 리셋
	}

	public ZombieLobbyData AddZombie(int id)
	{
		// Incremented before use, so the new zombie gets the last saved serial plus 1 and serials
		// keep growing across saves.
		zombieSerial++;

		var zom = new ZombieLobbyData(id, zombieSerial);
		ZombieList.Add(zom);

		return zom;
	}

	/// <summary>
	/// Removes only the first zombie with this serial; an unknown serial changes nothing.
	/// </summary>
	public void RemoveZombie(long _serial)
	{
		for (int i = 0; i < ZombieList.Count; i++)
		{
			if (ZombieList[i].Serial == _serial)
			{
				ZombieList.Remove(ZombieList[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Raises MaxGradeZombieID to the highest ID in ZombieList; it never lowers it, so it stays at
	/// least at its starting value.
	/// </summary>
	private void checkMaxGradeZombie()
    {
		for (int i = 0; i < ZombieList.Count; i++)
		{
			if (ZombieList[i].ID > MaxGradeZombieID)
            {
				MaxGradeZombieID = ZombieList[i].ID;
            }
		}
	}

	/// <summary>
	/// Counts inventions whose level is above 0.
	/// </summary>
	public int GetActiveInventionCount()
	{
		int count = 0;
		foreach (eInvention key in InventionLevelDic.Keys)
		{
			if (InventionLevelDic[key] > 0) count++;
		}
		return count;
	}

	/// <summary>
	/// Returns the largest monster ID from 2000 to 3000 with at least one kill, or 0 if there is
	/// none.
	/// </summary>
	public int GetKnownMaxMonsterID()
	{
		int maxMonsterID = 0;
		Dictionary<int, long> dic = MonsterKillCountDic;
		foreach (int key in dic.Keys)
		{   // 슬라임 등 1000번대는 처리 X
			if (key < 2000) continue;   // 공룡처럼 2000번대 일때
			if (key > 3000) continue;   // 일반적인 몬스터일때
			if (dic[key] > 0 && maxMonsterID < key)
			{   // 잡은 기록이 있고 몬스터 ID 가 더 커졌으면
				maxMonsterID = key; // 갱신
			}
		}
		return maxMonsterID;
	}

	/// <summary>
	/// Hides the banner; the flag is saved as RemoveAD by SavePropertyData.
	/// </summary>
	public void SetRemoveBanner()
    {
        removeTopAD = true;
    }

    /// <summary>
    /// Shows the banner again by clearing the same flag.
    /// </summary>
    public void SetRestoreBanner()
    {
        removeTopAD = false;
    }
	#endregion Setter
}
