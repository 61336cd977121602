/*
 * Fades a UI window in by taking every child Image and Text from zero alpha to the color each had
 * when the object was built. The constructor caches those target colors and broadcasts
 * StartOpenUI. UIPlayFadeIn is then run as a coroutine: it eases all colors toward their targets
 * each frame and ends with ApplyFinalColor, which snaps the exact targets in and broadcasts
 * FinishOpenUI. ApplyFinalColor can also be called on its own to skip the fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeInWindow
{
    GameObject fadeInWindow;

    Image[] images;
    Text[] texts;

    Dictionary<Image, Color> finalImgColorDic;
    Dictionary<Text, Color> finalTxtColorDic;

    float fadeInSpeed = 8.0f;

    public FadeInWindow(GameObject window, float speed = 8.0f)
    {
        fadeInWindow = window;
        fadeInSpeed = speed;

        // Only components found here are faded, and their colors at this moment become the fade
        // targets, so the window must already show its final look when the object is built.
        images = fadeInWindow.GetComponentsInChildren<Image>();
        texts = fadeInWindow.GetComponentsInChildren<Text>();

        finalImgColorDic = new Dictionary<Image, Color>();
        finalTxtColorDic = new Dictionary<Text, Color>();

        foreach (Image img in images)
        {
            finalImgColorDic.Add(img, img.color);
            img.gameObject.BroadcastMessage("StartOpenUI", SendMessageOptions.DontRequireReceiver);
        }

        foreach (Text txt in texts)
        {
            finalTxtColorDic.Add(txt, txt.color);
            txt.gameObject.BroadcastMessage("StartOpenUI", SendMessageOptions.DontRequireReceiver);
        }
    }

    public IEnumerator UIPlayFadeIn()
    {
        fadeInWindow.SetActive(true);

        // 투명한 상태로 초기화.
        foreach (Image img in images)
        {
            Color initColor = finalImgColorDic[img];
            initColor.a = 0.0f;
            img.color = initColor;
        }

        foreach (Text txt in texts)
        {
            Color initColor = finalTxtColorDic[txt];
            initColor.a = 0.0f;
            txt.color = initColor;
        }

        bool isAllColorChanged = false;

        while (!isAllColorChanged)
        {
            // Each frame closes deltaTime*speed of the remaining gap, and Lerp clamps that to 1.
            // At speed 8 and 0.016 s frames that is 12.8%, so a full-alpha image needs about 31
            // frames. Only images decide completion, once each gap is within one frame's
            // deltaTime; texts are snapped by ApplyFinalColor.
            bool complete = true;

            foreach (Image img in images)
            {
                img.color = Color.Lerp(img.color, finalImgColorDic[img], Time.deltaTime * fadeInSpeed);
                if (finalImgColorDic[img].a - img.color.a > Time.deltaTime)
                {
                    complete = false;
                }
            }
            foreach (Text txt in texts)
            {
                txt.color = Color.Lerp(txt.color, finalTxtColorDic[txt], Time.deltaTime * fadeInSpeed);
            }
            
            isAllColorChanged = complete;
            yield return null;
        }

        ApplyFinalColor();

        fadeInWindow = null;
    }

    public void ApplyFinalColor()
    {
        foreach (Image img in images)
        {
            img.color = finalImgColorDic[img];
            img.gameObject.BroadcastMessage("FinishOpenUI", SendMessageOptions.DontRequireReceiver);
        }

        foreach (Text txt in texts)
        {
            txt.color = finalTxtColorDic[txt];
            txt.gameObject.BroadcastMessage("FinishOpenUI", SendMessageOptions.DontRequireReceiver);
        }
    }
}
