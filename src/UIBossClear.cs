/*
 * Plays the boss-clear banner: after a delay it pauses the background music, fires the sound
 * callback and the particle trigger, types "BOSS\nCLEAR", then runs the FX callback. Awake
 * installs defaults that spawn the clear FX and play the clear sound; SetBossClearCallback
 * replaces them, and a null callback is skipped. Because Awake assigns the defaults, callbacks set
 * before Awake has run are overwritten.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

public class UIBossClear : MonoBehaviour
{
    public GameObject bossClearObj;
    public Animator targetAnimator;

    private Text bossClearText;

    private Action playFX;
    private Action playSoundFX;
    private const string strBossClear = "BOSS\nCLEAR";

    private void Awake()
    {
        bossClearText = bossClearObj.GetComponent<Text>();

        playFX = PlayBossClearFX;
        playSoundFX = PlayBossClearSound;
    }

    public void SetBossClearCallback(Action _playFX, Action _playSoundFX)
    {
        playFX = _playFX;
        playSoundFX = _playSoundFX;
    }
    
    public IEnumerator PlayBossClearText()
    {
        yield return new WaitForSeconds(1.25f);

        gameObject.SetActive(true);
        App.Instance.Sound.Bgm.Pause();

        if (playSoundFX != null)
        {
            playSoundFX();
        }

        targetAnimator.SetTrigger("Particle");

        float duration = 0.5f / strBossClear.Length;
        StringBuilder builder = new StringBuilder(strBossClear.Length);
        for (int i = 0; i < strBossClear.Length; i++)
        {
            builder.Append(strBossClear[i]);
            // A line break is appended together with the letter before it, so it costs no step:
            // the 10 characters give 9 steps of 0.05 s.
            if (i + 1 < strBossClear.Length && strBossClear[i + 1] == '\n')
            {
                builder.Append(strBossClear[i + 1]);
                i = i + 1;
            }

            yield return setBossClearText(builder.ToString(), duration);
        }

        yield return new WaitForSeconds(1.5f);

        if (playFX != null)
        {
            playFX();
        }
    }

    public void InActiveStageClearText()
    {
        // Clears the text so the next reveal starts from empty.
        gameObject.SetActive(false);
        bossClearText.text = string.Empty;
    }

    IEnumerator setBossClearText(string text, float duration)
    {
        bossClearText.text = text;
        yield return new WaitForSeconds(duration);
    }

    void PlayBossClearFX()
    {
        FXDestroySelf originFx = App.Instance.FXElements.BossClearFX;
        GameObject instance = GameObject.Instantiate(originFx.gameObject);
        // Spawns a copy of the shared clear FX at this banner's position and plays it.
        instance.transform.position = transform.position;
        FXDestroySelf fxSelf = instance.GetComponent<FXDestroySelf>();
        fxSelf.Play();
    }

    void PlayBossClearSound()
    {

        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_BossClear");
    }
}
