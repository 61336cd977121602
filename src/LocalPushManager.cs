/*
 * Schedules local notifications through the VoxelBusters NPBinding service for whichever game
 * timer RegisterNotification picks. Start caches App state and registers notification types.
 * RegisterNotification clears existing notifications, compares the remaining dispatch, showdown
 * and overload times, and schedules one of them with localized text through the SetNotification
 * overloads. It then cancels everything again if the fire time lands in night hours.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using VoxelBusters.NativePlugins;

public class LocalPushManager : MonoBehaviour {
    /// <summary>
    /// Kinds of reminder RegisterNotification can pick; ShowDownOpened is never a timer key and is
    /// only substituted after the choice is made.
    /// </summary>
    enum PushType
    {
        Dispatch,
        Showdown,
        Overload,
        ShowDownOpened
    }
    App app;
    UserProperty userProperty;
    GameData gameData;

    /// <summary>
    /// Sets app, which RegisterNotification and CancelAllNotification read, so those must not run
    /// before Start.
    /// </summary>
    void Start ()
    {
        app = App.Instance;
        userProperty = app.UserProperty;
        gameData = app.GameData;

        NPBinding.NotificationService.RegisterNotificationTypes(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
    }

	/// <summary>
	/// Schedules a fixed test notification 10 seconds from now, skipping both the PushNotice
	/// setting and the night-hour check.
	/// </summary>
	public void Teststes()
    {
        SetNotification("이거슨 테스트 알림", "알람 테스트를 합니다 어떻게 나오냐아??", 10);
    }

    // 로컬 푸시 체크 
    public void RegisterNotification()
    {
        userProperty = app.UserProperty;
        gameData = app.GameData;

        if (userProperty == null) return;
        if (userProperty != null)
            if (!userProperty.PushNotice) return;

        CancelAllNotification();

        TimeSpan dis = userProperty.Dispatch.ScheduledFinishTime - app.CurrentTime;
        TimeSpan sdc = userProperty.CoolTimeDic[eCoolTime.ShowdownClose] - gameData.ShowdownOpenDuration - app.CurrentTime;
        TimeSpan ovl = userProperty.CoolTimeDic[eCoolTime.Overload] - app.CurrentTime;
        
        Dictionary<PushType, TimeSpan> remainTimes = new Dictionary<PushType, TimeSpan>(3);
        remainTimes.Add(PushType.Dispatch, dis);
        remainTimes.Add(PushType.Showdown, sdc);
        remainTimes.Add(PushType.Overload, ovl);

        // The loop keeps the largest positive remaining time, with later entries winning ties; for
        // example dis = -5 min, sdc = 20 min and ovl = 40 min selects Showdown first and then
        // Overload, since 20 <= 40.
        PushType mPushType = PushType.Dispatch;
        bool isExist = false;
        foreach (KeyValuePair<PushType, TimeSpan> item in remainTimes)
        {
            // remainTimes[mPushType] is the current best, not this item, so the first positive
            // timer always replaces the Dispatch default, even when Dispatch itself is not pending.
            TimeSpan curTime = remainTimes[mPushType];
            if (TimeSpan.Zero < item.Value && (!isExist || curTime <= item.Value))
            {
                if (item.Key == PushType.Showdown)
                {
                    // While this kill count is zero Showdown is skipped, leaving the earlier
                    // choice in place.
                    if (userProperty.MonsterKillCountDic[2001] == 0)
                        continue;
                }

                mPushType = item.Key;
                isExist = true;
            }               
        }

        if (isExist == false)
            return;

        // Any non-Dispatch choice, Overload included, becomes ShowDownOpened when under 30 minutes
        // remain and the kill count is positive; the 40-minute Overload above stays Overload, but
        // a 25-minute one would switch.
        if (mPushType != PushType.Dispatch )
        {
            if (remainTimes[mPushType].TotalMinutes < 30 && userProperty.MonsterKillCountDic[2001] > 0)
            {
                mPushType = PushType.ShowDownOpened;
            }
        }

        // Starts one second in the past, so if no case schedules anything the night-hour check
        // below is skipped.
        DateTime pushAlarmTime = DateTime.Now - TimeSpan.FromSeconds(1);

        // Delays are measured against app.CurrentTime but fire dates are set from DateTime.Now, so
        // any gap between the two clocks shifts the fire time.
        switch (mPushType)
        {
            case PushType.Dispatch:
                if (userProperty.Dispatch.IsDispatched)
                {
                    SetNotification(81000001, 81000002, dis);
                    pushAlarmTime += dis;
                }
                break;
            case PushType.Showdown:
                if (userProperty.MonsterKillCountDic[2001] > 0&& sdc > TimeSpan.Zero)
                {
                    SetNotification(81000011, 81000012, sdc);
                    pushAlarmTime += sdc;
                }
                break;
            case PushType.Overload:
                if (ovl > TimeSpan.Zero && ovl < gameData.CoolTimeADBuff[eCoolTime.Overload])
                {
                    SetNotification(81000021, 81000022, ovl);
                    pushAlarmTime += ovl;
                }
                break;
            case PushType.ShowDownOpened:
                if (userProperty.MonsterKillCountDic[2001] > 0)
                {
                    // Targets the end of the cool time that follows closing, not the time that was
                    // selected.
                    TimeSpan closedShowDownRemainTime = userProperty.CoolTimeDic[eCoolTime.ShowdownClose] + gameData.ShowdownCoolTime - app.CurrentTime;
                    SetNotification(81000011, 81000012, closedShowDownRemainTime);
                    pushAlarmTime += closedShowDownRemainTime;
                }
                break;
        }

        // A fire time from 21:00 to 07:59 local time cancels every notification, including the one
        // just scheduled, so nothing goes out in those hours.
        if(pushAlarmTime > DateTime.Now)
        {
            bool isCancel = false;
            if (pushAlarmTime.Hour >= 21)
                isCancel = true;
            else if (pushAlarmTime.Hour < 8)
                isCancel = true;

            if(isCancel)
                CancelAllNotification();
        }
    }


    /// <summary>
    /// Does nothing when UserProperty is null or PushNotice is off, so this cannot clear
    /// notifications after the setting is turned off.
    /// </summary>
    public void CancelAllNotification()
    {
        userProperty = app.UserProperty;
        if (userProperty == null) return;
        if (!userProperty.PushNotice) return;
        NPBinding.NotificationService.CancelAllLocalNotification();
    }

    void SetNotification(int titleStringID, int contentsStringID, TimeSpan remainTime)
    {
        string title = App.Instance.Lang.Word(titleStringID);
        string content = App.Instance.Lang.Word(contentsStringID);
        SetNotification(title, content, remainTime.TotalSeconds);
    }

    /// <summary>
    /// Builds a one-off notification firing remainTimeTotalSec after now; the title goes only into
    /// the Android-specific properties, the body into AlertBody.
    /// </summary>
    void SetNotification(string title, string content, double remainTimeTotalSec)
    {
        CrossPlatformNotification.AndroidSpecificProperties _androidSpecificProperties = new CrossPlatformNotification.AndroidSpecificProperties();
        _androidSpecificProperties.ContentTitle = title;

        CrossPlatformNotification _notification = new CrossPlatformNotification();
        _notification.AlertBody = content;
        _notification.FireDate = DateTime.Now.AddSeconds(remainTimeTotalSec);
        _notification.RepeatInterval = eNotificationRepeatInterval.NONE;
        _notification.AndroidProperties = _androidSpecificProperties;

        NPBinding.NotificationService.ScheduleLocalNotification(_notification);
    }

}
