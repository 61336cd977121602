using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;
public class GameServiceManager : MonoBehaviour
{
    public enum ServiceType
    {
        Acheivement,
        Leaderboard,
    }

    private Action<bool> cbOnSignInComplete = (isLoginSuccess) => { };
    private Action cbOnCancelSignIn = () => { };

    public bool IsConnected
    {
        get
        {
            return NPBinding.GameServices.LocalUser.IsAuthenticated;
        }
    }

    #region Leaderboard 
    private const string LEADERBOARD_ID = "LEARDERBOARD_ID";
    #endregion

    #region - * Achievement 업적 *-
    const string ACHIEVEMENT_ID_ROOKIE = "ACHIEVEMENT_ID_ROOKIE";
    const string ACHIEVEMENT_ID_BEGINNER = "ACHIEVEMENT_ID_BEGINNER";
    const string ACHIEVEMENT_ID_SKILLED = "ACHIEVEMENT_ID_SKILLED";
    const string ACHIEVEMENT_ID_SKILLFUL = "ACHIEVEMENT_ID_SKILLFUL";
    const string ACHIEVEMENT_ID_PROFICIENT = "ACHIEVEMENT_ID_PROFICIENT";
    const string ACHIEVEMENT_ID_ADVANCED = "ACHIEVEMENT_ID_ADVANCED";
    const string ACHIEVEMENT_ID_EXPERT = "ACHIEVEMENT_ID_EXPERT";

    #endregion
    void Start()
    {
        App.Instance.OnUserLevelUp.Subscribe(cbOnUserLevelUp);
        App.Instance.OnUpdateUserRank.Subscribe(cbUpdateUserRank);
    }
    //isTitlePageAccess는 로그인 시 autologin 상황을 의미함.
    public void SignIn(Action<bool> onSignInCompelte, bool isTitlePageAccess = false)    
    {
        bool isAvailable = NPBinding.GameServices.IsAvailable();
        if (isAvailable)
        {
            if (isTitlePageAccess && File.Exists(PhoneInfo.GetSavePath("DeniedGPGSLogin")))   
            {
                onSignInCompelte(false); 
                return;
            }
            this.cbOnSignInComplete = onSignInCompelte;
            bool isAuthenticated = NPBinding.GameServices.LocalUser.IsAuthenticated;
            if (!isAuthenticated)
            {
                NPBinding.GameServices.LocalUser.Authenticate((bool success, string error) =>
                {
                    if (success)
                    {
                        OnPlayerConnected();
                    }
                    else
                    {
                        OnCanceledByUser(); 
                        cbOnSignInComplete(false);
                        cbOnSignInComplete = (isLoginSuccess) => { };
                    }
                });
            }
            else
            {
                OnPlayerConnected();
            }
        }
        else
        {
        }
    }

    private void OnCanceledByUser()
    {
        System.IO.File.WriteAllText(PhoneInfo.GetSavePath("DeniedGPGSLogin"), "러구인꺼뿌씌쌩셩햐는퐈일");
    }
    void OnPlayerConnected()
    {
        cbOnSignInComplete(true);
        cbOnSignInComplete = (isLoginSuccess) => { };

        App.Instance.CloudSaveMgr.Initialize((sucess) => { });

        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            var currentUser = NPBinding.GameServices.LocalUser;
#if DEV_QA
            Debug.Log(currentUser.UserName + "님 로그인 성공!");
#endif
        }
    }

    public LocalUser GetGameServiceUserInfo()
    {
        LocalUser info = null;
        if (NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            info = NPBinding.GameServices.LocalUser;
        }
        return info;
    }

    public void SignOut()
    {
        NPBinding.GameServices.LocalUser.SignOut((bool success, string error) =>
        {
            if (success)
            {
            }
            else
            {
            }
        });
    }

    #region Leaderboard
    void cbUpdateUserRank(double exp)
    {
        long resultUserScore = (long)(Math.Log10(exp) * 100);

        NPBinding.GameServices.ReportScoreWithGlobalID(LEADERBOARD_ID, resultUserScore, (success, error) =>
        {
            if (success)
            {
#if DEV_QA
                Debug.Log("리더보드 Point 갱신");
#endif 
            }
            else
            {
            }
        });
    }
    #endregion
    #region Achievement
    public void cbOnUserLevelUp(int userLevel)
    {
        if (IsConnected == false)
            return;

        NPBinding.GameServices.LoadAchievements((Achievement[] achievements, string errorMsg) =>
        {
            var unlockAchievementIds = checkTargetUnlockAchievements(achievements, userLevel); 
            foreach (var id in unlockAchievementIds)
            {
                unlockAchievement(id);
            }
        });
    }

    List<string> checkTargetUnlockAchievements(Achievement[] achievements, int curUserLevel)
    {
        var unlockAchievementIds = new List<string>();
        Dictionary<string, int> globalIDTable
        = new Dictionary<string, int>()
        {
            {ACHIEVEMENT_ID_ROOKIE,1},
            {ACHIEVEMENT_ID_BEGINNER,20},
            {ACHIEVEMENT_ID_SKILLED,100 },
            {ACHIEVEMENT_ID_SKILLFUL,200 },
            {ACHIEVEMENT_ID_PROFICIENT,300 },
            {ACHIEVEMENT_ID_ADVANCED,400 },
            {ACHIEVEMENT_ID_EXPERT, 500 },
        };

        if (achievements != null)
        {
            for (int i = 0; i < achievements.Length; i++)
            {
                if (!achievements[i].Completed)
                    continue;
                var achievmentGlobalId = achievements[i].GlobalIdentifier;
                if (globalIDTable.ContainsKey(achievmentGlobalId))
                {
                    globalIDTable.Remove(achievmentGlobalId);
                }
            }
        }

        foreach (var keyValue in globalIDTable)
        {
            if (curUserLevel >= keyValue.Value)
            {
                unlockAchievementIds.Add(keyValue.Key);
            }
        }
        return unlockAchievementIds;
    }

    private void unlockAchievement(string achievementID)
    {
        NPBinding.GameServices.ReportProgressWithGlobalID(achievementID, 100, (status, error) =>
        {
            if (status)
            {
#if DEV_QA
                Debug.Log("업적해제");
#endif 
            }
            else
            {
            }
        });
    }

    private string GetAchievemnetGlobalID(string ahievementRealID)
    {
        string globalID = string.Empty;
        switch (ahievementRealID)
        {
            case "YOUR_ROOKIE_ACHIEVEMENT_SERVICE_ID":
                globalID = ACHIEVEMENT_ID_ROOKIE; break;
            case "YOUR_BEGINNER_ACHIEVEMENT_SERVICE_ID":
                globalID = ACHIEVEMENT_ID_BEGINNER; break;
            case "YOUR_SKILLED_ACHIEVEMENT_SERVICE_ID":
                globalID = ACHIEVEMENT_ID_SKILLED; break;
            case "YOUR_SKILLFUL_ACHIEVEMENT_SERVICE_ID":
                globalID = ACHIEVEMENT_ID_SKILLFUL; break;
            case "YOUR_PROFICIENT_ACHIEVEMENT_SERVICE_ID":
                globalID = ACHIEVEMENT_ID_PROFICIENT; break;
            case "YOUR_ADVANCED_ACHIEVEMENT_SERVICE_ID":
                globalID = ACHIEVEMENT_ID_ADVANCED; break;
            case "YOUR_EXPERT_ACHIEVEMENT_SERVICE_ID":
                globalID = ACHIEVEMENT_ID_EXPERT; break;
        }
        return globalID;
    }

    /// <summary>
    /// 게임 최초 접근 시 업데이트 시점 업적해제를 위한 예외처리
    /// </summary>
    public void LoadAcheivementList()
    {
        if (IsConnected == false)
        {
            return;
        }

        NPBinding.GameServices.LoadAchievements((Achievement[] achievements, string error)
               =>
        {
            if (achievements != null)
            {
                var curUserLevel = App.Instance.UserProperty.AccountLevel;
                List<string> targetUnlockAchievementIds = checkTargetUnlockAchievements(achievements, curUserLevel);
                if (targetUnlockAchievementIds.Count > 0)
                {
                    App.Instance.OnLobbyPageStarted = () =>
                    {
                        foreach (string realId in targetUnlockAchievementIds)
                        {
                            var gloabalID = GetAchievemnetGlobalID(realId);
                            if (string.IsNullOrEmpty(gloabalID))
                                gloabalID = realId;
                            unlockAchievement(gloabalID);
                        }
                    };
                }
            }
        });
    }
    #endregion

    #region --- *게임 서비스 UI* ---
    /// <summary>
    /// 구글 계정으로 로그인 되어 있는 상태 확인 및 로그인 시도-> 성공시 요청 GUI 보여줌. 
    /// </summary>
    public void OpenGameServiceUI(ServiceType type)
    {
        Action onOpenGameServiceUI = () => { };
        switch (type)
        {
            case ServiceType.Acheivement:
                onOpenGameServiceUI = ShowAcheivementUI;
                break;
            case ServiceType.Leaderboard:
                onOpenGameServiceUI = ShowLeaderboardUI;
                break;
        }

        bool isAvailable = NPBinding.GameServices.IsAvailable();
        if (isAvailable)
        {
            bool isAuthenticated = NPBinding.GameServices.LocalUser.IsAuthenticated;
            if (!isAuthenticated)
            {
                if (System.IO.File.Exists(PhoneInfo.GetSavePath("DeniedGPGSLogin")))
                    System.IO.File.Delete(PhoneInfo.GetSavePath("DeniedGPGSLogin"));

                SignIn((isLoginSucess) =>
                {
                    if (isLoginSucess)
                    {
                        onOpenGameServiceUI();
                    }

                });
            }
            else
            {
                onOpenGameServiceUI();
            }
        }
    }

    void ShowAcheivementUI()
    {
        NPBinding.GameServices.ShowAchievementsUI((error) =>
        {
            if (!string.IsNullOrEmpty(error))
            {
            }
        });
    }

    void ShowLeaderboardUI()
    {
        NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(LEADERBOARD_ID, eLeaderboardTimeScope.ALL_TIME, (error) =>
        {
            if (error != null)
            {
            }
        });
    }
    #endregion
}
