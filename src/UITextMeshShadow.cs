/*
 * Animates a world-space TextMesh label drawn twice: UpText in front, and ShadowText as a copy one
 * sorting step behind it. Text and FontSize write to both meshes, FontColor only to the front one,
 * and ActiveShadow shows or hides the copy. Start sets the layering once. TextShowEvent returns a
 * cold observable: each subscription plays the sizePop pulse, then one move routine for LifeTime
 * seconds, then emits one Unit and completes. Disposing cancels whichever stage is running.
 */
using System;
using UnityEngine;
using System.Collections;
using UniRx;

public class UITextMeshShadow : MonoBehaviour
{
    public enum eMoveType
    {
        Stop,
        Up,
        Down
    }
    string text;
    public TextMesh UpText;
    public TextMesh ShadowText;
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            UpText.text = value;
            ShadowText.text = value;
            text = value;
            UpText.gameObject.SetActive(true);
            // Brings the shadow's visibility back in line with the flag after the front label is
            // switched on.
            ActiveShadow = activeShadow;
        }
    }
    public int FontSize
    {
        get
        {
            return UpText.fontSize;
        }
        set
        {
            UpText.fontSize = value;
            ShadowText.fontSize = value;
        }
    }
    public Color FontColor
    {
        get
        {
            return UpText.color;
        }
        set
        {
            // Only the front colour changes; the shadow keeps its own.
            UpText.color = value;
        }
    }
    bool activeShadow = true;
    public bool ActiveShadow
    {
        get
        {
            return activeShadow;
        }
        set
        {
            activeShadow = value;
            if (activeShadow)
            {
                ShadowText.gameObject.SetActive(true);
            }
            else
            {
                ShadowText.gameObject.SetActive(false);
            }
        }
    }

    public float MoveSpeed = 1f;
    public float LifeTime = 1f;
    void Start()
    {
        // Applies the flag as set so far, so a shadow turned off before Start stays off.
        ActiveShadow = activeShadow;
        var upRenderer = UpText.GetComponent<MeshRenderer>();
        // Copies the size so both meshes start equal, even if they differ in the scene.
        ShadowText.fontSize = UpText.fontSize;
        var downRenderer = ShadowText.GetComponent<MeshRenderer>();
        upRenderer.sortingLayerName = "UI";
        downRenderer.sortingLayerName = "UI";
        var upOrder = upRenderer.sortingOrder;
        // The same UI layer with the shadow one order lower makes the shadow draw behind. For
        // example, front order 5 gives the shadow 4.
        downRenderer.sortingOrder = upOrder - 1;
    }
    public void SetDisable()
    {
        gameObject.SetActive(false);
    }
    public IObservable<Unit> TextShowEvent(eMoveType moveType)
    {
        return Observable.Create<Unit>((observer) => {
            // Null until the pulse finishes, hence the null check when disposing.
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

            return Disposable.Create(() => {
                popCancel.Dispose();
                if (moveCancel != null)
                    moveCancel.Dispose();             
            });
        });        
    }
    /// <summary>
    /// The same pulse as the UI popup at half the rates: it grows for 0.1 s, then shrinks for 0.2
    /// s, never below the start size, and waits while the app is paused. For example, size 40 with
    /// 0.02 s frames: sizeAdd 0.8 adds nothing, then 1.6 adds 1 (41). No fitter is involved.
    /// </summary>
    IEnumerator sizePop()
    {
        float elapsedTime = 0f;
        float sizeAdd = 0f;
        int originalFontSize = FontSize;
        while (elapsedTime < 0.1f)
        {
            while (App.Instance.IsPaused)
            {
                yield return null;
            }
            sizeAdd += FontSize * 1f * Time.deltaTime;
            FontSize += (int)sizeAdd;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        elapsedTime = 0f;
        while (elapsedTime < 0.2f)
        {
            while (App.Instance.IsPaused)
            {
                yield return null;
            }
            sizeAdd -= FontSize * 0.5f * Time.deltaTime;
            FontSize = Mathf.Max(FontSize - (int)sizeAdd, originalFontSize);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// The move routines ignore pause. Up and Down shift the world position by MoveSpeed units per
    /// second until LifeTime has passed.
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
