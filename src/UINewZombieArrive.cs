/*
 * Popup announcing a new zombie and its reward. It shows the amount, plays a sound and starts the
 * particle effect as the window's active state changes. It fades in, pays the reward only once the
 * fade completes, then waits for a background click or the back key to close.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

public class UINewZombieArrive : MonoBehaviour
{
  public Button Background = default(Button);
  public Text RewardText = default(Text);
  public ParticleSystem UIFX = default(ParticleSystem);

  public void NewZombieArrived(int reward, System.Action payReward)
  {
    App app = App.Instance;
    // "{0:#,###}" adds group separators, so 12345 becomes "12,345", while 0 formats as an empty
    // string.
    RewardText.text = string.Format("{0:#,###}", reward);
    app.Sound.Fx.Play(eSFXType.UI, "UI_NewZombieArrived");

    // Plays the effect on each emission of the window's activeSelf. The subscription is disposed
    // as soon as the fade-in finishes.
    IDisposable checkGO = this.gameObject.ObserveEveryValueChanged(x => x.activeSelf)
      .DistinctUntilChanged().Subscribe(turnOn =>
      {
        UIFX.Play();
      });

    app.FadeInWindow(gameObject, 16f, true)
      .Subscribe(next =>
      {
        checkGO.Dispose();
        payReward();
        IDisposable clickBackground = null;
        System.Action closeWindow = () =>
        {
          // Closed by the back key, the background's one-shot click is dropped with it.
          clickBackground.Dispose();
          app.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
          UIFX.Stop();
          UIFX.Clear();
          gameObject.SetActive(false);
        };
        App.Instance.BackKeyExecute.Push
          (closeWindow);

        // Assigned before either close path can run, so closeWindow can dispose it. A click pops
        // the back-key entry before closing.
        clickBackground = Background.OnClickAsObservable()
          .First().Subscribe(_ =>
          {
            App.Instance.BackKeyExecute.Pop();
            closeWindow();
          });
      });
  }
}
