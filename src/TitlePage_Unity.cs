/*
 * A title flow with no game-service sign-in. The service and store flags are marked passed at the
 * start, so only network reachability holds back the title. While the network is down and Ignore
 * hasn't been chosen, it shows the retry popup. Each retry checks the network again after 0.75
 * seconds and then lets the loop test it once more.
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

public partial class TitlePage_Unity : TitlePage
{
    public TitlePage_Unity(App app) : base(app)
    {
    }

    protected override void InitializeByPlatform()
    {
        // Marks the service step complete at once, since this flow doesn't sign in.
        isGSProcessComplete = true;
    }

    protected override IEnumerator CheckNetworkDependedService()
    {
        App.InAppMgr.Initialize();

        isGSInitializePassed = true;
        isIAPInitializePassed = true;

        int tryCount = 0;
        while (PhoneInfo.IsEnableNetwork == false && ignoreIAPInit == false)
        {
            tryCount++;
            if (PhoneInfo.IsEnableNetwork)
            {
                // 시도하여 네트워크 연결이 되었으므로, 탈출
                isIAPInitializePassed = true;
                yield break;
            }
            else
            {
                bool isWaitFlagNetwork = true;
                var retryConnect = new Action(() =>
                    {
                        App.RequestWaitBackkey++;

                        if (PhoneInfo.IsEnableNetwork == false)
                        {
                            GameObject initObj = new GameObject("Wait For Network");
                            initObj.transform.SetParent(bind.transform);
                            // The delayed update stream fires once, 0.75 seconds after the retry.
                            // It records whether the network is up and releases the wait loop
                            // either way.
                            initObj.UpdateAsObservable()
                                .Delay(TimeSpan.FromSeconds(0.75f))
                                .First()
                                .Subscribe(x =>
                                {
                                    App.RequestWaitBackkey--;
                                    if (PhoneInfo.IsEnableNetwork)
                                    {
                                        isIAPInitializePassed = true;
                                    }
                                    isWaitFlagNetwork = false;
                                    UnityEngine.Object.Destroy(initObj);
                                });
                        }
                        else
                        {
                            // The network is already back, so the wait is released at once without
                            // scheduling a check.
                            isWaitFlagNetwork = false;
                        }
                    });
                showRetryConnectPopup(retryConnect);

                while(isWaitFlagNetwork && ignoreIAPInit == false)
                {
                    yield return null;
                }
            }
            yield return null;
        }    
    }
}
