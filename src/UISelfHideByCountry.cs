/*
 * Keeps this GameObject active only while the current language is in AllowLang. It checks once in
 * Awake and again on each OnChangeLang event until OnDestroy cancels the subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UISelfHideByCountry : MonoBehaviour
{
    public List<eLang> AllowLang;
    Action canceler;
    void Awake()
    {
        Action<eLang> applyLang = delegate (eLang lang)
        {
            for (int i = 0; i < AllowLang.Count; i++)
            {
                if (lang == AllowLang[i])
                {
                    gameObject.SetActive(true);
                    return;
                }
            }

            // An empty AllowLang hides the object for every language.
            gameObject.SetActive(false);
        };

        canceler = App.Instance.OnChangeLang.Subscribe(applyLang);
        applyLang(App.Instance.Lang.Current);
    }

    void OnDestroy()
    {
        canceler();
    }
}
