/*
 * Second confirmation for a new game. Typing the word for ID 600053 and pressing Yes deletes every
 * save file and plays a blocking message sequence. A matching code entry instead arms a flag, and
 * the next entry can grant gems or gold. Any other text shows a splash message. Back-key and close
 * handling follow the same pattern as the first confirmation window.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;

public class UINewGameFinalCheck : MonoBehaviour
{
  public Button BackgroundBttn = default(Button);
  public Button Yes = default(Button);
  public Button No = default(Button);
  public InputField Input = default(InputField);
  public GameObject Finished = default(GameObject);
  private App App = default(App);
  private bool isReadyForService = false;
  private const string serviceCode_A = "SERVICE_CODE_A_PLACEHOLDER";
  private const string serviceCode_C = "SERVICE_CODE_C_PLACEHOLDER";
  private const string serviceCode_G = "SERVICE_CODE_G_PLACEHOLDER";
  private List<IDisposable> cancelers = new List<IDisposable>();

  public void OpenWindow()
  {
    this.App = App.Instance;
    Finished.SetActive(false);
    isReadyForService = false;
    App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
    Action closeAction = () =>
    {
      this.App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
      this.App.FadeOutWindow(gameObject, 24f, true).Subscribe();
    };
    Action closeAndPop = () =>
    {
      this.App.BackKeyExecute.Pop();
      closeAction();
    };

    bool backKeyPressed = false;
    bool isWindowOpen = false;
    Action chain = () =>
    {
      if(!isWindowOpen)
        backKeyPressed = true;
      else
        closeAction();
    };
    this.App.BackKeyExecute.Push(chain);

    this.App.FadeInWindow(gameObject, 16f, true)
      .Subscribe((_) =>
      {
        if(backKeyPressed)
          closeAction();
        else
        {
          isWindowOpen = true;

          // First().Repeat() resubscribes after each click, so Yes keeps handling attempts, unlike
          // the one-shot Background and No buttons.
          IDisposable yesBttn = Yes.OnClickAsObservable()
            .First().Repeat().Subscribe((g) =>
            {
              string text = Input.text;
              // The confirmation word is checked first. While armed, the next entry is consumed: a
              // matching code grants currency and clears the field, and any other text just
              // disarms without a splash.
              if(string.Compare(text, App.Lang.Word(600053)) == 0)
                StartCoroutine(clearData());
              else if(isReadyForService)
              {
                if(text.Equals(serviceCode_C))
                {
                  App.ChangeGem(500000, true, true);
                  Input.text = string.Empty;
                }
                else if(text.Equals(serviceCode_G))
                {
                  App.ChangeGold(10000000000, true, true);
                  Input.text = string.Empty;
                }
                isReadyForService = false;
              }
              else if(text.Equals(serviceCode_A))
              {
                // Arming clears the field so the next code can be typed.
                isReadyForService = true;
                Input.text = string.Empty;
              }
              else
                this.App.ShowSplash(App.Lang.Word(600055));
            });

          IDisposable bgBttn = BackgroundBttn.OnClickAsObservable()
            .First().Subscribe((i) =>
            {
              closeAndPop();
            });

          IDisposable backBttn = No.OnClickAsObservable()
            .First().Subscribe((l) =>
            {
              closeAndPop();
            });

          cancelers.Add(yesBttn);
          cancelers.Add(bgBttn);
          cancelers.Add(backBttn);
        }
      });
  }

  /// <summary>
  /// Raises RequestWaitBackkey, shows the blocker and sets NewGamePreserved. It then deletes the
  /// save path of each eFile value that exists. After 0.5 s it shows three messages 1.25 s apart,
  /// about 4.25 s in all, and then reveals Finished.
  /// </summary>
  private IEnumerator clearData()
  {
    App.RequestWaitBackkey++;

    App.Blocker.SetActive(true);
    App.NewGamePreserved = true;
    foreach (eFile fileEnum in Enum.GetValues(typeof(eFile)))
    {
      if (File.Exists(PhoneInfo.GetSavePath(fileEnum)))
        File.Delete(PhoneInfo.GetSavePath(fileEnum));
    }
    yield return new WaitForSeconds(0.5f);

    App.BlockMsg.ShowMsg(App.Lang.Word(600058), 8);
    yield return new WaitForSeconds(1.25f);
    App.BlockMsg.ShowMsg(App.Lang.Word(600059), 8);
    yield return new WaitForSeconds(1.25f);
    App.BlockMsg.ShowMsg(App.Lang.Word(600060), 8);
    yield return new WaitForSeconds(1.25f);
    App.BlockMsg.StopMsg();
    App.Blocker.SetActive(false);
    Finished.SetActive(true);
  }

  private void OnDisable()
  {
    foreach(IDisposable c in cancelers)
      c.Dispose();
  }
}
