/*
 * Fades a UI window out and then hides it. UIPlayFadeOut, run as a coroutine, records every child
 * Image and Text color at that moment, builds alpha-zero copies as targets, broadcasts
 * StartCloseUI and eases toward those targets each frame. When the images are nearly transparent
 * it restores the recorded colors, broadcasts FinishCloseUI and deactivates the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeOutWindow
{
    GameObject fadeOutWindow;

    float fadeOutSpeed = 16.0f;

    public FadeOutWindow(GameObject window, float speed = 16.0f)
    {
        fadeOutWindow = window;
        fadeOutSpeed = speed;
    }

    public IEnumerator UIPlayFadeOut()
    {
        Image[] images = fadeOutWindow.GetComponentsInChildren<Image>();
        Text[] texts = fadeOutWindow.GetComponentsInChildren<Text>();

        Dictionary<Image, Color> oriImgColorDic = new Dictionary<Image, Color>();
        Dictionary<Text, Color> oriTxtColorDic = new Dictionary<Text, Color>();

        foreach (Image img in images)
        {
            oriImgColorDic.Add(img, img.color);
        }

        foreach (Text txt in texts)
        {
            oriTxtColorDic.Add(txt, txt.color);
        }

        // Copies of the recorded colors; Color is a struct, so zeroing alpha here leaves the
        // originals intact for the restore at the end.
        Dictionary<Image, Color> finalImgColorDic = new Dictionary<Image, Color>(oriImgColorDic);
        Dictionary<Text, Color> finalTxtColorDic = new Dictionary<Text, Color>(oriTxtColorDic);

        // 투명한 상태로 초기화.
        foreach (Image img in images)
        {
            Color initColor = finalImgColorDic[img];
            initColor.a = 0.0f;
            finalImgColorDic[img] = initColor;
            img.gameObject.BroadcastMessage("StartCloseUI", SendMessageOptions.DontRequireReceiver);
        }

        foreach (Text txt in texts)
        {
            Color initColor = finalTxtColorDic[txt];
            initColor.a = 0.0f;
            finalTxtColorDic[txt] = initColor;
            txt.gameObject.BroadcastMessage("StartCloseUI", SendMessageOptions.DontRequireReceiver);
        }

        bool isAllColorChanged = false;

        while (!isAllColorChanged)
        {
            // At speed 16 and 0.016 s frames each step removes 25.6% of the remaining alpha, so a
            // fully opaque image drops below the deltaTime threshold in about 14 frames. Texts
            // follow the same curve but do not affect completion.
            bool complete = true;

            foreach (Image img in images)
            {
                img.color = Color.Lerp(img.color, finalImgColorDic[img], Time.deltaTime * fadeOutSpeed);
                if(img.color.a - finalImgColorDic[img].a > Time.deltaTime)
                {
                    complete = false;
                }
            }
            foreach (Text txt in texts)
            {
                txt.color = Color.Lerp(txt.color, finalTxtColorDic[txt], Time.deltaTime * fadeOutSpeed);
            }

            isAllColorChanged = complete;
            yield return null;
        }

        // Restoring full colors and deactivating happen in the same frame with no yield between,
        // so the opaque state is never drawn, and the window reopens with its own colors.
        foreach (Image img in images)
        {
            img.color = oriImgColorDic[img];
            img.gameObject.BroadcastMessage("FinishCloseUI", SendMessageOptions.DontRequireReceiver);
        }

        foreach (Text txt in texts)
        {
            txt.color = oriTxtColorDic[txt];
            txt.gameObject.BroadcastMessage("FinishCloseUI", SendMessageOptions.DontRequireReceiver);
        }

        fadeOutWindow.SetActive(false);
        fadeOutWindow = null;
    }
}
