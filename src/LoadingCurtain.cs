/*
 * A full-screen loading curtain driven as coroutines. LoadScreenFadeIn fades the background up to
 * TargetColor. Loading then shows an indicator and, in the lobby or battle scenes, a random help
 * line, and waits until other code sets Process to at least 1. It then fades the background back
 * out, hides itself and fires OnLoadFXComplete once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingCurtain : MonoBehaviour
{
    float process;

    public Color TargetColor = Color.black;
    public Image Background;
    public GameObject Indicator;
    public Text HelpMessage;

    const float fadeTime = 0.5f;

    App App;

    bool inProgress;

    bool isAddedHelpText= false;

    List<int> helpTextID = new List<int>();

    public Action OnLoadFXComplete = () => { };

    public float Process
    {
        set
        {
            process = value;
        }
    }

    void Awake()
    {
        gameObject.SetActive(false);
        Indicator.SetActive(false);
    }

    void Start()
    {
        App = App.Instance;

        for (int i = 97000001; i < 97000017; i++)
        {
            helpTextID.Add(i); // 초급
        }
    }
    public IEnumerator LoadScreenFadeIn()
    {
        process = 0.0f;
        inProgress = false;
        Background.color = new Color(0, 0, 0, 0);
        gameObject.SetActive(true);
        // Dividing by fadeTime makes the ramp take 0.5 s whatever the target: with black at alpha
        // 1 the alpha rises by 2 per second. If TargetColor has alpha 0 the loop never runs.
        Color tic = TargetColor / fadeTime;
        while (Background.color.a < TargetColor.a)
        {
            Background.color += tic * Time.deltaTime;
            yield return null;
        }
        Background.color = TargetColor;
    }
    public IEnumerator Loading()
    {
        Indicator.SetActive(true);
        inProgress = true;

        if (App.Instance.CurrentScene == eScene.Lobby || App.Instance.CurrentScene == eScene.Battle)
        {
            HelpMessage.text = GetHelpText();
            HelpMessage.gameObject.SetActive(true);
        }

        // 이 아래로는 다른 부분에서 로딩을 풀어준다.
        while (process < 1.0f)
        {
            yield return null;
        }

        if (App.Instance.CurrentScene == eScene.Lobby || App.Instance.CurrentScene == eScene.Battle)
        {
            HelpMessage.gameObject.SetActive(false);
        }

        Indicator.SetActive(false);

        yield return null; // post process fx 적용과 outline 표시 물체 카메라 적용시점의 타이밍을 맞추기 위함

        Color tic = TargetColor / fadeTime;
        while (Background.color.a > 0.01f) // target color의 알파값이 0 이 아니 것을 장려하고 있음
        {
            Background.color -= tic * Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);

        process = 0.0f;
        inProgress = false;

        OnLoadFXComplete();
        // Reset after firing so each registered callback runs for only one load.
        OnLoadFXComplete = () => { };
    }

    string GetHelpText()
    {
        // Once the account level reaches 40, eight more IDs join the pool a single time; the flag
        // stops them being added again on later loads.
        if (!isAddedHelpText && App.UserProperty.AccountLevel >= 40)
        {
            for (int i = 97000101; i < 97000109; i++)
            {
                helpTextID.Add(i); // 중급
            }

            isAddedHelpText = true;
        }

        // Random.Range with ints excludes the maximum, so index always falls inside the list.
        int index = UnityEngine.Random.Range(0, helpTextID.Count);
        int textID = helpTextID[index];

        return App.Instance.Lang.Word(textID);
    }

}
