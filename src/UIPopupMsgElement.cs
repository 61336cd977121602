/*
 * Animates a UI Text popup. TextShowEvent returns a cold observable: each subscription turns on
 * the ContentSizeFitter and runs the sizePop pulse, then one move routine for LifeTime seconds,
 * then emits a single Unit and completes. Both stages are UniRx micro coroutines, chained so that
 * the move starts only when the pulse ends. Text, FontSize and FontColor write straight through to
 * PopText, and the pulse works by changing FontSize.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupMsgElement : MonoBehaviour
{
    public enum eMoveType
    {
        Stop,
        Up,
        Down
    }
    public Shadow Shadow;
    string text;
    public Text PopText;
    public ContentSizeFitter SizeFitter;
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            PopText.text = value;
            text = value;
            PopText.gameObject.SetActive(true);
        }
    }
    public int FontSize
    {
        get
        {
            return PopText.fontSize;
        }
        set
        {
            PopText.fontSize = value;
        }
    }
    public Color FontColor
    {
        get
        {
            return PopText.color;
        }
        set
        {
            PopText.color = value;
        }
    }
    public float MoveSpeed = 1f;
    public float LifeTime = 1f;

    public void SetDisable()
    {
        gameObject.SetActive(false);
    }
    public IObservable<Unit> TextShowEvent(eMoveType moveType)
    {
        return Observable.Create<Unit>((observer) => {
            SizeFitter.enabled = true;
            // Stays null until the pulse finishes, so disposing during the pulse cancels only
            // popCancel.
            IDisposable moveCancel = null;
            IDisposable popCancel = Observable.FromMicroCoroutine(sizePop).Subscribe((_) => {

                Func<IEnumerator> moveMethod = null;
                if (moveType == eMoveType.Stop)
                {
                    moveMethod = moveEventStop;
                }
                else if (moveType == eMoveType.Up)
                {
                    moveMethod = moveEventUp;
                }
                else
                {
                    moveMethod = moveEventDown;
                }
                moveCancel = Observable.FromMicroCoroutine(moveMethod).Subscribe((Unit) => {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
            });

            // Disposing the subscription stops whichever stage is running.
            return Disposable.Create(() => {
                popCancel.Dispose();
                if(moveCancel != null)
                    moveCancel.Dispose();
            });
        });
    }
    /// <summary>
    /// Grows the font for 0.1 s with an accelerating step, then shrinks it for 0.2 s, never below
    /// the starting size; time spent paused does not count. For example, size 40 with 0.02 s
    /// frames: sizeAdd 1.6 adds 1 (41), then 3.24 adds 3 (44).
    /// </summary>
    IEnumerator sizePop()
    {
        float elapsedTime = 0f;
        float sizeAdd = 0f;
        int originalFontSize = FontSize;
        while (elapsedTime < 0.1f)
        {
            while(App.Instance.IsPaused)
            {
                yield return null;
            }
            sizeAdd += FontSize * 2f * Time.deltaTime;
            FontSize += (int)sizeAdd;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        elapsedTime = 0f;
        while(elapsedTime < 0.2f)
        {
            while (App.Instance.IsPaused)
            {
                yield return null;
            }
            sizeAdd -= FontSize * 1f * Time.deltaTime;
            FontSize = Mathf.Max(FontSize - (int)sizeAdd, originalFontSize);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Keeps the rect fitted to the text only while the pulse is changing its size.
        SizeFitter.enabled = false;
    }

    /// <summary>
    /// The move routines count LifeTime without pause checks. Up and Down shift the world position
    /// by MoveSpeed units per second.
    /// </summary>
    IEnumerator moveEventStop()
    {
        float elapsedTime = 0f;
        while (elapsedTime < LifeTime)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator moveEventUp()
    {
        float elapsedTime = 0f;
        while (elapsedTime < LifeTime)
        {
            elapsedTime += Time.deltaTime;
            transform.position += Vector3.up * MoveSpeed * Time.deltaTime;
            yield return null;
        }
    }
    IEnumerator moveEventDown()
    {
        float elapsedTime = 0f;
        while (elapsedTime < LifeTime)
        {
            elapsedTime += Time.deltaTime;
            transform.position += Vector3.down * MoveSpeed * Time.deltaTime;
            yield return null;
        }
    }
}
