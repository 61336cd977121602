/*
 * Initialises the Facebook SDK when the component wakes, provided the network is enabled, and
 * forwards game events to Facebook App Events. The EventName values are split between two loggers.
 * LogAppEvent sends every value except SpentCredits under a standard Facebook event name, while
 * LogPurchase sends an amount only for SpentCredits. Both loggers do nothing when the network is
 * off or the SDK has not finished initialising.
 */
using UnityEngine;
using Facebook.Unity;

public class FBAppEventManager : MonoBehaviour
{
    public enum EventName
    {
        AchievedLevel = 0,          // 레벨 업 달성
        TutorialComplete,           // 튜토리얼 완료
        Purchased,                  // 구매 완료
        SpentCredits                // 크레딧 사용
    }
    
    private App app;
    
    void Awake()
    {
        app = App.Instance;

        if(false == PhoneInfo.IsEnableNetwork){
            return;
        }
        
        // On the first wake the app is activated from initCallback once Init completes. If the SDK
        // is already initialised, it is activated here straight away.
        if(false == FB.IsInitialized)
        {
            FB.Init(initCallback, onHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void initCallback()
    {
        // ActivateApp is called only after a successful init; a failed init leaves the app
        // unactivated.
        if(FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // 페이스북 앱이 준비 되지 않았다.
        }
    }

    private void onHideUnity(bool isGameShown)
    {
        if(!isGameShown)
        {
        }
        else
        {
        }
    }
        
    public void LogAppEvent(EventName eventName)
    {
        if(false == PhoneInfo.IsEnableNetwork){
            return;
        }

        if(false == FB.IsInitialized){
            return;
        }

        // SpentCredits is excluded here because it is logged through LogPurchase. Purchased is
        // sent as a plain event with no amount.
        if(eventName == EventName.SpentCredits){
            return;
        }

        string eventNameString = GetEventNameString(ref eventName);

        FB.LogAppEvent(
            eventNameString,
            null,
            null
        );
    }

    public void LogPurchase(EventName eventName, float priceAmount, string isoCurrencyCode)
    {
        if(false == PhoneInfo.IsEnableNetwork){
            return;
        }

        if(false == FB.IsInitialized){
            return;
        }

        // Accepts only SpentCredits, the reverse of LogAppEvent's filter.
        if(eventName != EventName.SpentCredits){
            return;
        }

        FB.LogPurchase (
            priceAmount,
            isoCurrencyCode,
            null
        );
    }

    /// <summary>
    /// SpentCredits has no case and would yield an empty string, but LogAppEvent filters it out
    /// before calling this.
    /// </summary>
    private string GetEventNameString(ref EventName eventName)
    {
        string eventNameString = string.Empty;

        switch(eventName)
        {
            case EventName.AchievedLevel:
            {
                eventNameString = "fb_mobile_level_achieved";
            }break;
            case EventName.TutorialComplete:
            {
                eventNameString = "fb_mobile_tutorial_completion";
            }break;
            case EventName.Purchased:
            {
                eventNameString = "fb_mobile_purchase";
            }break;
        }

        return eventNameString;
    }
}
