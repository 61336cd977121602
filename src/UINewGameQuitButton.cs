/*
 * Keeps the quit button active only on Android. Quit calls Application.Quit.
 */
using UnityEngine;

public class UINewGameQuitButton : MonoBehaviour
{
  void Start()
  {
    if(Application.platform == RuntimePlatform.Android)
      gameObject.SetActive(true);
    else
      gameObject.SetActive(false);
  }

  public void Quit()
  {
    Application.Quit();
  }
}
