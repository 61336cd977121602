/*
 * Mobile title flow. It signs in to the game service at start; CheckNetworkDependedService then
 * waits for that sign-in to finish before connecting the in-app store. The store connection is
 * retried through the shared popup until it connects, the user picks Ignore, or a 7 second wait
 * for a status runs out. Once connected, it asks the store for unfinished purchases and queues
 * their recovery for when the loading curtain finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using NorvonexData;

public partial class TitlePage_Mobile : TitlePage
{
    public TitlePage_Mobile(App app) : base(app)
    {
    }

    protected override void InitializeByPlatform()
    {
        App.AdbrixMgr.SendPlayInfo(eAdbrixType.GameServiceTryLogin);

        // GameService를 초기 연결한다.
        App.GameServiceMgr.SignIn(
            (isLoginSuccess) =>
            {
                // Set whether or not the sign-in worked, so a failed login still lets the title
                // flow go on.
                isGSProcessComplete = true;
            }
            , true);
    }

    // The reminders are cancelled once the user data, which holds the push setting, is loaded.
    protected override void LetsGameBegin()
    {
        App.LocalPushMgr.CancelAllNotification();
        base.LetsGameBegin();
    }

    protected override IEnumerator CheckNetworkDependedService()
    {
        GameObject gsInitObj = new GameObject("WaitForGameServiceConnect");
        var gsInitBind = gsInitObj.UpdateAsObservable()
            .Where(x => (isGSProcessComplete))
            .First()
            .Subscribe(_ =>
            {
                isGSInitializePassed = true;
                UnityEngine.Object.Destroy(gsInitObj);
            });

        while (isGSInitializePassed == false)
        {
            yield return null;
        }

        // 프로세스 처리중, IAB 초기화
        App.InAppMgr.Initialize();

        int tryCount = 0;
        float waitTime = 0f;
        // Each pass waits for a status other than Unknown, returns on success, and otherwise shows
        // the retry popup and waits for Retry or Ignore.
        while (App.InAppMgr.IsConnected == false && ignoreIAPInit == false)
        {
            tryCount++;
            waitTime = 0f;
            while (App.InAppMgr.ConnectStatus == InAppPurchaseManager.ConnectState.Unknown && ignoreIAPInit == false)
            {
                yield return null;
                waitTime += Time.deltaTime;
                // Waiting longer than 7 seconds sets ignoreIAPInit. That ends both loops and makes
                // allProcessPassed true.
                if (waitTime >= 7f)
                {
                    ignoreIAPInit = true;
                }
            }

            if (App.InAppMgr.IsConnected)
            {
                // 연결 성공
                isIAPInitializePassed = true;

                // 정상 연결 완료 후, 복원 처리완료되지 않았던 산물이 있는지 체크
                App.InAppMgr.CheckRecoveryPurchase(
                    (productID) =>
                    {
                        // An empty id means no purchase is waiting to be recovered.
                        if (productID == string.Empty)
                        {
                            // 아직 처리되지 않은 구매 건은 없다
                            return;
                        }

                        // 구매한 산물이 있다. 복원 처리 프로세스 진행
                        App.LoadingCurtain.OnLoadFXComplete += () =>
                        {
                            App.RecoveryPurchase(productID);
                        };
                    }
                );
                yield break;
            }

            if (ignoreIAPInit == false)
            {
                yield return new WaitForSeconds(0.75f);

                bool retryIAPInit = false;

                // Keeps RequestWaitBackkey raised until the store reports a status, and marks the
                // store passed only if it connected. Setting retryIAPInit releases the wait below,
                // so the outer loop checks IsConnected again.
                Action retryConnect = () =>
                {
                    App.RequestWaitBackkey++;
                    retryIAPInit = true;

                    GameObject initObj = new GameObject("Wait For IAP Connect");
                    initObj.transform.SetParent(bind.transform);
                    initObj.UpdateAsObservable()
                        .Where(x => (App.InAppMgr.ConnectStatus != InAppPurchaseManager.ConnectState.Unknown))
                        .First()
                        .Subscribe(x =>
                        {
                            App.RequestWaitBackkey--;
                            if (App.InAppMgr.IsConnected)
                            {
                                isIAPInitializePassed = true;
                            }
                            UnityEngine.Object.Destroy(initObj);
                        });

                    App.InAppMgr.Initialize();
                };

                showRetryConnectPopup(retryConnect);
                // The loop waits for Retry or Ignore; after Ignore the outer loop condition ends
                // the store wait too.
                while (retryIAPInit == false && ignoreIAPInit == false)
                {
                    // 재시도 이벤트가 들어올 때 까지 대기
                    yield return null;
                }
            }

            yield return null;
        }
    }
}
