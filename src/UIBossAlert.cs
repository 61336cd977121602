/*
 * Plays the boss warning sequence: sliding banner texts, a "Warning" then "Boss" fade, a camera
 * zoom toward the boss, the boss name typed letter by letter, and a zoom back out. SetBossId must
 * be called before a caller runs PlayAlertText as a coroutine, because the id picks the display
 * name and the zoom settings from two tables. OnZoomOut listeners are told once the camera is
 * back, just before the object hides itself. The banner slide runs as a per-frame subscription
 * that stops, and restores the text positions, when the sequence clears isPossibleTextSlide.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

public class UIBossAlert : MonoBehaviour
{
    public float TextSlideSpeed = 1.5f;
    /// <summary>
    /// Kept private so only this class calls Say; outside code only gets the broadcaster to listen
    /// on.
    /// </summary>
    private Broadcaster.MIC onZoomOutMIC = new Broadcaster.MIC();

    public Broadcaster OnZoomOut { get { return onZoomOutMIC.Broadcaster; } }

    public GameObject borderObj;
    public GameObject AlertTextObj;
    public GameObject AlertTopTextObj;
    public GameObject AlertBottomTextObj;

    private Image borderImage;
    private Text alertBossText;
    private Text alertTopText;
    private Text alertBottomText;

    private Vector2 alertTopTextOriPos;
    private Vector2 alertBottomTextOriPos;
    /// <summary>
    /// Duration of each fade and the loop bound of both camera moves.
    /// </summary>
    private const float timeLimit = 0.7f;
    private bool isPossibleTextSlide = true;

    private int bossId;
    private float backupedCameraSize;

    /// <summary>
    /// Keys must match camZoomInfoList; an id missing from either table throws KeyNotFoundException
    /// when the sequence reaches its lookup.
    /// </summary>
    private Dictionary<int, string> bossNames = new Dictionary<int, string>
    {
        { MonsterDetail.ESCORT_GALLEON, "MOTHER\nSHIP" },
        { MonsterDetail.KING_LOBSTER, "HEAD\nHUNTER" },
        { MonsterDetail.KING_GHOST, "PHANTOM\nSHIP" },
        { MonsterDetail.Ice_KING, "Dr.Chicken" },
        { MonsterDetail.FIRE_QUEEN, "REDHOOD" },
        { MonsterDetail.GREEN_KING, "RADIOWAVE" },
        { MonsterDetail.SOIL_KING, "NIGHTMARE" },
        { MonsterDetail.MAGIC_KING, "SEIMEI" },
        { MonsterDetail.SUN_KING, "PRINCE" },
        { MonsterDetail.MOON_KING, "DUST\nFLOWER" },
    };
    private Dictionary<int, CameraZoomInfo> camZoomInfoList = new Dictionary<int, CameraZoomInfo>
    {
        { MonsterDetail.ESCORT_GALLEON, new CameraZoomInfo(2, 2.4f) },
        { MonsterDetail.KING_LOBSTER, new CameraZoomInfo(0.5f, 2.4f) },
        { MonsterDetail.KING_GHOST, new CameraZoomInfo(1f, 2.4f) },
        { MonsterDetail.Ice_KING, new CameraZoomInfo(0f, 2.4f) },
        { MonsterDetail.FIRE_QUEEN, new CameraZoomInfo(0.5f, 2.4f) },
        { MonsterDetail.GREEN_KING, new CameraZoomInfo(1f, 2.4f) },
        { MonsterDetail.SOIL_KING, new CameraZoomInfo(0.4f, 2.4f) },
        { MonsterDetail.MAGIC_KING, new CameraZoomInfo(0.6f, 2.4f) },
        { MonsterDetail.SUN_KING, new CameraZoomInfo(0, 2.4f) },
        { MonsterDetail.MOON_KING, new CameraZoomInfo(1, 2.4f) },
    };

    private void Awake()
    {
        alertBossText = AlertTextObj.GetComponent<Text>();
        alertTopText = AlertTopTextObj.GetComponent<Text>();
        alertBottomText = AlertBottomTextObj.GetComponent<Text>();
        borderImage = borderObj.GetComponent<Image>();

        // World positions captured once; the slide's completion handler puts the texts back here.
        alertTopTextOriPos = AlertTopTextObj.transform.position;
        alertBottomTextOriPos = AlertBottomTextObj.transform.position;
    }

    private void OnDisable()
    {
    }

    public void SetBossId(int bossId)
    {
        this.bossId = bossId;
    }

    public IEnumerator PlayAlertText()
    {
        gameObject.SetActive(true);

        isPossibleTextSlide = true;
        MoveAlertText();

        yield return setAlertText("Warning", 1.5f);
        // The boss text fades to transparent, is swapped to "Boss" with no wait, then fades back
        // in.
        yield return ColorTransfer.TransfromColorLerp(timeLimit, alertBossText, new Color(1f, 1f, 1f, 0f));
        yield return setAlertText("Boss", 0f);
        yield return ColorTransfer.TransfromColorLerp(timeLimit, alertBossText, new Color(1, 1, 1, 1f));

        yield return new WaitForSeconds(0.5f);

        Text[] colorTransformList = new Text[3]
        {
            alertBossText, alertTopText, alertBottomText
        };

        yield return ColorTransfer.TransformColorLerpToList(timeLimit, colorTransformList, new Color(1, 1, 1, 0));
        // The group fade left the boss text transparent; it is made opaque again so the typed name
        // shows.
        ColorTransfer.SetColor(alertBossText, new Color(1, 1, 1, 1));

        borderImage.enabled = false;
        AlertTopTextObj.SetActive(false);
        AlertBottomTextObj.SetActive(false);

        yield return setAlertText(string.Empty, 0.1f);

        alertBossText.fontSize = 83;
        // Saved from App.Instance.MainCamera before zooming so CameraZoomOut can return to it.
        backupedCameraSize = App.Instance.MainCamera.orthographicSize;
        yield return CameraZoomIn();

        yield return new WaitForSeconds(0.5f);

        string bossName = bossNames[this.bossId];
        // Spreads about one second over the whole name: "PRINCE" waits 1/6 s per letter, and
        // "MOTHER\nSHIP" counts its line break as one of 11 steps.
        float duration = 1f / bossName.Length;
        StringBuilder builder = new StringBuilder(bossName.Length);
        for (int i = 0; i < bossName.Length; i++)
        {
            builder.Append(bossName[i]);
            yield return setAlertText(builder.ToString(), duration);
        }
        ColorTransfer.SetColor(alertBossText, new Color32(201, 60, 60, 255));

        yield return new WaitForSeconds(0.5f);

        yield return CameraZoomOut();

        // Listeners hear this after the camera is back at its saved size and resting position,
        // before the object deactivates.
        onZoomOutMIC.Say();
        gameObject.SetActive(false);

        AlertTopTextObj.SetActive(true);
        AlertBottomTextObj.SetActive(true);
        borderImage.enabled = true;

        // Stops the slide; the update subscription then completes and puts the texts back.
        isPossibleTextSlide = false;

        // Returns to the font size used outside the name reveal.
        alertBossText.fontSize = 80;
    }

    IEnumerator CameraZoomIn()
    {
        float elapsedTime = 0;
        float startCamSize = Camera.main.orthographicSize;

        float targetCamSize = camZoomInfoList[bossId].ZoomInCamSize;
        float camZoomOffsetY = camZoomInfoList[bossId].ZoomInPosOffsetY;

        // The zoom always starts from the fixed resting camera position, not the current one.
        Vector3 startCamPos = new Vector3(0, 8, -10);
        Vector3 targetCamPos = new Vector3(startCamPos.x, startCamPos.y + camZoomOffsetY, startCamPos.z);

        float accel = 0f;

        while (elapsedTime <= timeLimit)
        {
            elapsedTime += Time.deltaTime;
            // Position uses 0.6 s while the loop runs to timeLimit (0.7 s); Vector3.Lerp clamps
            // the factor at 1, so the camera holds the target for the last 0.1 s.
            float curTime = elapsedTime / 0.6f;

            Camera.main.transform.position = Vector3.Lerp(startCamPos, targetCamPos, curTime);

            // Size shrinks by a step that grows each frame: at 60 fps the first step is about
            // 0.017 and each later one about 0.0067 larger, clamped so it never passes the target.
            startCamSize -= Time.deltaTime + accel;
            accel += Time.deltaTime * 0.4f;

            if (startCamSize <= targetCamSize)
            {
                startCamSize = targetCamSize;
            }

            Camera.main.orthographicSize = startCamSize;

            yield return null;
        }

        // Snaps to the exact target in case the loop ended before the size or the position
        // arrived.
        Camera.main.transform.position = targetCamPos;
        Camera.main.orthographicSize = targetCamSize;
    }

    IEnumerator CameraZoomOut()
    {
        float elapsedTime = 0;
        float startCamSize = Camera.main.orthographicSize;

        float targetCamSize = backupedCameraSize;

        Vector3 startCamPos = Camera.main.transform.position;
        // Mirror of CameraZoomIn: moves from wherever the zoom left the camera back to the fixed
        // resting position while growing the size up to the saved value.
        Vector3 targetCamPos = new Vector3(0, 8, -10);

        float accel = 0f;

        while (elapsedTime <= timeLimit)
        {
            elapsedTime += Time.deltaTime;
            float curTime = elapsedTime / 0.6f;

            Camera.main.transform.position = Vector3.Lerp(startCamPos, targetCamPos, curTime);

            startCamSize += Time.deltaTime + accel;
            accel += Time.deltaTime * 0.4f;

            if (startCamSize >= targetCamSize)
            {
                startCamSize = targetCamSize;
            }

            Camera.main.orthographicSize = startCamSize;

            yield return null;
        }

        Camera.main.transform.position = targetCamPos;
        Camera.main.orthographicSize = targetCamSize;
    }

    void MoveAlertText()
    {
        // Each call adds a new subscription; it completes, and its handler resets the positions,
        // on the first frame the slide is off, and it ends when this object is destroyed.
        Observable.EveryGameObjectUpdate()
            .TakeWhile(_=> isPossibleTextSlide)
            .Subscribe(_=>
            {
                AlertTopTextObj.transform.Translate(Vector3.left * (TextSlideSpeed) * Time.deltaTime);
                AlertBottomTextObj.transform.Translate(Vector3.right * (TextSlideSpeed) * Time.deltaTime);
            }, ()=>
            {
                AlertTopTextObj.transform.position = alertTopTextOriPos;
                AlertBottomTextObj.transform.position = alertBottomTextOriPos;
            }).AddTo(this);
    }

    /// <summary>
    /// With a non-positive duration the text changes and no WaitForSeconds is yielded.
    /// </summary>
    IEnumerator setAlertText(string text, float duration)
    {
        alertBossText.text = text;
        if (duration > 0)
        {
            yield return new WaitForSeconds(duration);
        }
    }

    class CameraZoomInfo
    {
        /// <summary>
        /// offsetY is added to the resting camera y during zoom-in; targetSize is the orthographic
        /// size it reaches.
        /// </summary>
        public CameraZoomInfo(float offsetY, float targetSize)
        {
            ZoomInPosOffsetY = offsetY;
            ZoomInCamSize = targetSize;
        }

        public float ZoomInPosOffsetY { get; private set; }
        public float ZoomInCamSize { get; private set; }
    }
}
