/*
 * Confirmation window for starting a new game. OpenWindow registers a back-key handler and fades
 * the window in, then attaches one-shot button handlers. Background and No close the window. Yes
 * fades it out and opens the final check. The subscriptions are disposed when the object is
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;
using System;

public class UINewGame : MonoBehaviour
{
  public Button BackgroundBttn = default(Button);
  public Button Yes = default(Button);
  public Button No = default(Button);
  public UINewGameFinalCheck FinalCheck = default(UINewGameFinalCheck);
  private App App = default(App);
  private List<IDisposable> cancelers = new List<IDisposable>();

  public void OpenWindow()
  {
    this.App = App.Instance;
    App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
    Action closeAction = () =>
    {
      this.App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
      gameObject.SetActive(false);
    };
    Action closeAndPop = () =>
    {
      this.App.BackKeyExecute.Pop();
      closeAction();
    };

    // A back key pressed during fade-in only sets this flag, and the fade callback then closes the
    // window instead of wiring the buttons. Once the window is open, the back key closes it
    // directly, without the Pop that the button paths perform.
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

          IDisposable bgBttn = BackgroundBttn.OnClickAsObservable()
            .First().Subscribe((b) =>
            {
              closeAndPop();
            });

          IDisposable backBttn = No.OnClickAsObservable()
            .First().Subscribe((b) =>
            {
              closeAndPop();
            });

          IDisposable yesBttn = Yes.OnClickAsObservable()
            .First().Subscribe((b) =>
            {
              // Pops the entry before fading out, so the back key no longer targets this window
              // while the final check opens.
              this.App.BackKeyExecute.Pop();
              this.App.FadeOutWindow(gameObject, 24f, true)
                .Subscribe((h) =>
                {
                  FinalCheck.OpenWindow();
                });
            });

          cancelers.Add(bgBttn);
          cancelers.Add(backBttn);
          cancelers.Add(yesBttn);
        }
      });
  }

  private void OnDisable()
  {
    foreach(IDisposable c in cancelers)
      c.Dispose();
  }
}
