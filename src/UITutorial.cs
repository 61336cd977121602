/*
 * Runs a step-by-step tutorial overlay as Unity coroutines, with App.UserProperty.Tutorial as a
 * saved progress stage. RunTutorial does one-time setup and starts TutorialCoroutine, which reads
 * the stage and the current scene and runs the remaining parts in order; each part writes the next
 * stage value when it finishes, so a later session resumes from there. All parts share the Back
 * dim image, the Text label, the Arrow and Bind, and they rely on TutorialElement links whose
 * PrepareDummy callbacks set local flags that the coroutine polls each frame. Stages 110 and 120
 * start nothing at once: they subscribe once to OnUserLevelUp and start LevelUp or Dispatch when a
 * level-up happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour
{
    /// <summary>
    /// Full-screen dim layer. Intro fades its alpha up and Outro fades it down; several parts also
    /// zero its alpha instantly but leave it active.
    /// </summary>
    public Image Back;
    public Text Text;
    public GameObject Arrow;
    public Canvas Canvas;
    /// <summary>
    /// GuideCircle, TouchSlider and SliderFill are used only by LockZombie, to show the hold time
    /// and the drag colour on the touched zombie.
    /// </summary>
    public Image GuideCircle;
    public Slider TouchSlider;
    public Image SliderFill;
    /// <summary>
    /// CorrectColor and FailedColor are the endpoints LockZombie lerps between by drag rate;
    /// FailedColor alone is shown once the drag passes the zombie's threshold.
    /// </summary>
    public Color CorrectColor;
    public Color FailedColor;
    public GameObject FailedObj;

    App App;

    /// <summary>
    /// Fetched again at the start of TutorialCoroutine, LevelUp and Dispatch, so each run uses the
    /// TutorialElement that is in the scene at that moment.
    /// </summary>
    TutorialElement Bind;

    bool isInitialized;

    #region Processing

    /// <summary>
    /// Caches App.Instance and hides every overlay piece, so the first part starts from a blank
    /// screen. Runs once, guarded by isInitialized.
    /// </summary>
    void Initialize()
    {
        App = App.Instance;

        Back.gameObject.SetActive(false);
        Text.gameObject.SetActive(false);
        GuideCircle.gameObject.SetActive(false);
        FailedObj.SetActive(false);
        Arrow.SetActive(false);

        App.SetUIRatio();

        isInitialized = true;
    }

    /// <summary>
    /// Each call starts a new TutorialCoroutine. The stage-120 level-up handler calls this again to
    /// subscribe for the next level-up.
    /// </summary>
    public void RunTutorial()
    {
        if (!isInitialized)
            Initialize();

        StartCoroutine(TutorialCoroutine());
    }

    System.Collections.IEnumerator TutorialCoroutine()
    {
        // Raises the back-key wait counter and blocks zombie touch for the whole run; both are
        // undone at the end of this method. For stages 110 and 120 the method only subscribes, so
        // they are undone at once, and LevelUp and Dispatch do their own raise and lower.
        App.RequestWaitBackkey++;
        App.SetZombieDisableTouch();
        Bind = FindObjectOfType<TutorialElement>();
        Text.text = string.Empty;

        App.CloseQuitGameWindow();

        // Below stage 40 the research and stage-select buttons are hidden, so they cannot be used
        // before Research and GoAttack guide the player to them; Research turns its button back on
        // itself.
        if (App.UserProperty.Tutorial < 40 && App.CurrentScene == eScene.Lobby) {
            Bind.ResearchButton.Origin.gameObject.SetActive(false);
            Bind.SelectStageButton.Origin.gameObject.SetActive(false);
        }

        // Each branch skips the parts already done, since every part stores the next stage when it
        // ends: Opening→10, CreateNewbie→20, LockZombie→30, Research→40, GoAttack→100, Battle→110,
        // LevelUp→120, Dispatch→210. For example, a stored 20 resumes at LockZombie. A stage value
        // not listed here, or a scene that does not match the branch, runs nothing.
        if (App.UserProperty.Tutorial == -1)
        {
            if (App.CurrentScene == eScene.Lobby)
            {
                yield return Opening();
                // Runs after Opening has set the stage to 10.
                App.UserProperty.SaveAllData(false);
                yield return CreateNewbie();
                yield return LockZombie();
                yield return Research();
                yield return GoAttack();
            }
        }
        else if (App.UserProperty.Tutorial == 10)
        {
            if (App.CurrentScene == eScene.Lobby)
            {
                yield return CreateNewbie();
                yield return LockZombie();
                yield return Research();
                yield return GoAttack();
            }
        }
        else if (App.UserProperty.Tutorial == 20)
        {
            if (App.CurrentScene == eScene.Lobby)
            {
                yield return LockZombie();
                yield return Research();
                yield return GoAttack();
            }
        }
        else if (App.UserProperty.Tutorial == 30)
        {
            if (App.CurrentScene == eScene.Lobby)
            {
                yield return Research();
                yield return GoAttack();
            }
        }
        else if (App.UserProperty.Tutorial == 40)
        {
            if (App.CurrentScene == eScene.Lobby)
            {
                yield return GoAttack();
            }
        }
        else if (App.UserProperty.Tutorial == 100)
        {
            if (App.CurrentScene == eScene.Battle)
            {
                yield return Battle();
            }
        }
        else if (App.UserProperty.Tutorial == 110)
        {
            if (App.CurrentScene == eScene.Lobby)
            {
                // The handler fires on the next user level-up only. It restores the camera far
                // clip and then runs the LevelUp part.
                App.OnUserLevelUp.SubscribeOnce(lv =>
                {
                    App.SetCameraFarClipRestore();
                    StartCoroutine(LevelUp());
                });
            }
        }
        else if (App.UserProperty.Tutorial == 120)
        {
            if (App.CurrentScene == eScene.Lobby)
            {
                App.OnUserLevelUp.SubscribeOnce(lv =>
                {
                    // Dispatch needs level 10 or higher. A lower level re-runs RunTutorial, which
                    // subscribes again; for example, a level-up to 7 waits again, and a later
                    // level-up to 10 starts Dispatch.
                    if (lv >= 10)
                    {
                        App.SetCameraFarClipRestore();
                        StartCoroutine(Dispatch());
                    }
                    else
                    {
                        RunTutorial();
                    }
                });
            }
        }

        App.RequestWaitBackkey--;
        App.SetZombieEnableTouch();
    }

    #endregion

    #region Tutorial Parts

    /// <summary>
    /// Resets the text to opaque white and the dim layer to fully transparent, then shows both. A
    /// backAlpha above 0 fades the layer up at 2 alpha per second; for example, 0.5 takes about
    /// 0.25 s. Intro(0f) just resets the overlay without dimming.
    /// </summary>
    System.Collections.IEnumerator Intro(float backAlpha = 1f)
    {
        Arrow.SetActive(false);

        Text.color = new Color(1f, 1f, 1f, 1f);
        Text.gameObject.SetActive(true);

        Color backColor = new Color(0f, 0f, 0f, 0f);
        Back.color = backColor;
        Back.gameObject.SetActive(true);

        if (backAlpha > 0f)
        {
            // The loop can overshoot by one frame's step, so the alpha is then set to exactly
            // backAlpha; a step from 0.48 to 0.52 ends at 0.5.
            while (Back.color.a < backAlpha)
            {
                yield return null;
                backColor.a += Time.deltaTime * 2f;
                Back.color = backColor;
            }

            backColor.a = backAlpha;
            Back.color = backColor;

            yield break;
        }
    }

    /// <summary>
    /// Fades the text out, then the dim layer, each at 4 alpha per second until below 0.01, then
    /// sets each to exactly 0. It clears the text and hides the layer, the text and the arrow, so
    /// the next part starts from nothing.
    /// </summary>
    System.Collections.IEnumerator Outro()
    {
        Color txtColor = Text.color;
        while (Text.color.a > 0.01f)
        {
            yield return null;
            txtColor.a -= Time.deltaTime * 4f;
            Text.color = txtColor;
        }

        txtColor.a = 0f;
        Text.color = txtColor;

        Text.text = string.Empty;

        Color backColor = Back.color;
        while (Back.color.a > 0.01f)
        {
            yield return null;
            backColor.a -= Time.deltaTime * 4f;
            Back.color = backColor;
        }

        backColor.a = 0f;
        Back.color = backColor;

        Back.gameObject.SetActive(false);
        Text.gameObject.SetActive(false);
        Arrow.SetActive(false);
    }

    /// <summary>
    /// The dim layer appears fully opaque at once, with no fade. The dummy's callback always
    /// returns false, the value the other parts' callbacks return once a click has already been
    /// taken, and its Target is disabled. The dummy is shown and its "Pressed" animation is played
    /// as a demonstration only.
    /// </summary>
    System.Collections.IEnumerator Opening()
    {
        Color backColor = new Color(0f, 0f, 0f, 1f);
        Back.color = backColor;
        Back.gameObject.SetActive(true);

        TutorialElement.Link machine = Bind.NewbieButton;
        machine.PrepareDummy(transform, () => false);
        machine.Target.enabled = false;

        Text.gameObject.SetActive(true);
        yield return WaitForTouchOrSecond(1f);

        // Font size 8 and text height 0 set here carry over to the later ChangeText calls that
        // pass no size or height.
        yield return ChangeText(App.Lang.Word(70000100), 8, 0f);

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000101));

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000102));

        machine.ShowDummy();
        machine.Target.animator.SetTrigger("Pressed");

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000103));

        yield return WaitForTouchOrSecond(2f);

        yield return Outro();

        machine.ClearDummy();

        App.UserProperty.Tutorial = 10;
    }

    /// <summary>
    /// The player presses the machine dummy three times. The callback takes a press only while
    /// isReady is set and clears it again, so each press counts once. For example, count goes 0→1,
    /// then the code shows text and re-arms isReady; count goes 1→2, and then 2→3 on the same
    /// pattern. After that, the player is guided to combine zombies and the new-zombie popup is
    /// closed.
    /// </summary>
    System.Collections.IEnumerator CreateNewbie()
    {
        TutorialElement.Link machineButton = Bind.NewbieButtonDummy;

        int count = 0;

        bool isReady = false;

        machineButton.PrepareDummy(transform, () =>
            {
                if (!isReady)
                    return false;

                ++count;
                isReady = false;

                return true;
            });

        // The popup button's parent object; its active state tells whether the new-zombie popup is
        // showing.
        GameObject popup = Bind.NewZombiePopup.Origin.transform.parent.gameObject;

        yield return Intro(0f);

        yield return ChangeText(App.Lang.Word(70000200), 8, 20f);

        Vector2 pos = machineButton.ShowDummy();
        pos.y += 1.5f;
        SetArrowPos(pos);
        Arrow.SetActive(true);

        isReady = true;
        while (count < 1)
            yield return null;

        machineButton.Origin.animator.SetTrigger("Pressed");
        // Zombie touch is blocked again after each accepted press, before the next message is
        // shown.
        App.SetZombieDisableTouch();

        yield return ChangeText(App.Lang.Word(70000201));

        isReady = true;
        while (count < 2)
            yield return null;

        machineButton.Origin.animator.SetTrigger("Pressed");
        App.SetZombieDisableTouch();

        yield return ChangeText(App.Lang.Word(70000201));

        isReady = true;
        while (count < 3)
            yield return null;

        machineButton.Origin.animator.SetTrigger("Pressed");
        App.SetZombieDisableTouch();

        machineButton.ClearDummy();
        Arrow.SetActive(false);
        App.AdbrixMgr.SendPlayInfo(eAdbrixType.TutoZombieProduct);

        yield return ChangeText(App.Lang.Word(70000202));

        yield return WaitForTouchOrSecond(1f);

        yield return new WaitForSeconds(0.33f);

        yield return ChangeText(App.Lang.Word(70000203));

        var currentZombies = App.GetCurrentZombies();
        // Needs at least one current zombie. The arrow points down (rotated 180°) from 0.75 units
        // below the first zombie.
        var zomPos = currentZombies[0].transform.position;
        zomPos.y -= 0.75f;
        SetArrowPos(zomPos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        Arrow.SetActive(true);

        App.SetZombieEnableTouch();
        bool isComped = false;
        App.OnZombieComposite.SubscribeOnce(z => {
            isComped = true;
            Arrow.SetActive(false);
            App.SetZombieDisableTouch();
            });

        // Kept on while the player composites zombies and cleared only after the popup closes.
        App.RequestDontLockZombie = true;

        // Each frame the arrow follows the first zombie. It hides while the mouse button goes down
        // and comes back on release until OnZombieComposite sets isComped.
        while (!isComped) {
            if (Arrow.activeSelf) {
                if (Input.GetMouseButtonDown(0)) {
                    Arrow.SetActive(false);
                }

                zomPos = currentZombies[0].transform.position;
                zomPos.y -= 0.75f;
                SetArrowPos(zomPos);
            }
            else {
                if (Input.GetMouseButtonUp(0) && !isComped) {
                    Arrow.SetActive(true);
                }
            }

            yield return null;
        }

        App.AdbrixMgr.SendPlayInfo(eAdbrixType.TutoZombieCombine);

        // A single space fades the previous text out and leaves an empty-looking label.
        yield return ChangeText(" ");

        while (!popup.activeSelf) {
            yield return null;
        }

        // The back-key counter is lowered while the popup is open and raised again after it
        // closes.
        App.RequestWaitBackkey--;

        float elapsed = 0f;

        // The popup is closed through its own onClick, either on a tap or after 7 seconds; only
        // the timeout breaks the loop, and a tap ends it once the popup becomes inactive.
        while (popup.activeSelf) {
            yield return null;

            elapsed += Time.deltaTime;
            if (elapsed > 7f) {
                Bind.NewZombiePopup.Origin.onClick.Invoke();
                break;
            }

            if (Input.GetMouseButtonDown(0)) {
                Bind.NewZombiePopup.Origin.onClick.Invoke();
            }
        }

        App.RequestWaitBackkey++;

        App.RequestDontLockZombie = false;

        App.UserProperty.Tutorial = 20;

        yield return ChangeText(App.Lang.Word(70000204));

        yield return WaitForTouchOrSecond(2f);
    }

    /// <summary>
    /// Two phases. The player first holds a zombie until it locks; the stage is then set to 30 and
    /// the player holds a locked zombie until it unlocks. Both phases poll every zombie each frame
    /// and follow the touched one inside an inner loop, which suspends the foreach on that zombie
    /// while it is held.
    /// </summary>
    System.Collections.IEnumerator LockZombie()
    {
        App.RequestDontLockZombie = false;

        yield return Intro(0f);

        yield return ChangeText(App.Lang.Word(70000205), 8, 20f);

        App.SetZombieEnableTouch();

        var currentZombies = App.GetCurrentZombies();
        var zomPos = currentZombies[0].transform.position;

        SliderFill.color = CorrectColor;
        GuideCircle.color = CorrectColor;
        TouchSlider.value = 0f;
        // The guide circle is placed on the first zombie here but is shown only when some zombie
        // is touched.
        GuideCircle.gameObject.transform.position = zomPos;
        zomPos.y -= 0.75f;
        SetArrowPos(zomPos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        Arrow.SetActive(true);
        bool isLock = false;
        while (!isLock)
        {
            yield return null;

            foreach (var z in currentZombies)
            {
                if (z.IsOnTouched)
                {
                    GuideCircle.gameObject.transform.position = z.transform.position;
                    GuideCircle.gameObject.SetActive(true);
                }

                // dragRate = DragedDist / LockDragThreshold. With a threshold of 2, a drag of 0.5
                // gives 0.25 and a colour 25% of the way to FailedColor; a drag of 3 gives 1.5,
                // which shows FailedObj and the full FailedColor.
                while (z.IsOnTouched && z.LobbyData.IsLock == false)
                {
                    float distMax = z.LockDragThreshold;
                    float dragedDist = z.DragedDist;
                    float dragRate = dragedDist / distMax;

                    if (dragRate <= 1f)
                    {
                        FailedObj.SetActive(false);

                        TouchSlider.value = z.TouchTime;
                        var cd = Color.Lerp(CorrectColor, FailedColor, dragRate);
                        SliderFill.color = cd;
                        GuideCircle.color = cd;
                    }
                    else
                    {
                        FailedObj.SetActive(true);

                        SliderFill.color = FailedColor;
                        GuideCircle.color = FailedColor;
                    }

                    zomPos = z.transform.position;
                    zomPos.y -= 0.75f;
                    SetArrowPos(zomPos);

                    yield return null;
                }

                GuideCircle.gameObject.SetActive(false);

                if (z.LobbyData.IsLock)
                {
                    isLock = true;
                    // Sends OnMouseUp to the zombie so it ends its own touch handling once the
                    // lock is reached.
                    z.SendMessage("OnMouseUp");
                    Arrow.SetActive(false);
                    GuideCircle.gameObject.SetActive(false);
                    break;
                }
            }

            if (isLock)
                break;
        }

        App.SetZombieDisableTouch();

        App.UserProperty.Tutorial = 30;

        yield return new WaitForSeconds(1f);

        yield return ChangeText(App.Lang.Word(70000206));

        yield return WaitForTouchOrSecond(1f);

        yield return new WaitForSeconds(0.33f);

        yield return ChangeText(App.Lang.Word(70000207));

        App.SetZombieEnableTouch();

        zomPos = currentZombies[0].transform.position;
        zomPos.y -= 0.75f;
        SetArrowPos(zomPos);
        Arrow.SetActive(true);

        // isLock is recomputed each frame as whether any zombie is still locked. The phase ends
        // when a held zombie unlocks, or when no zombie is locked at all.
        while (isLock)
        {            
            yield return null;
            
            isLock = false;

            foreach (var z in currentZombies)
            {
                if (z.LobbyData.IsLock)
                {
                    isLock = true;

                    if (z.IsOnTouched)
                    {
                        GuideCircle.gameObject.transform.position = z.transform.position;
                        GuideCircle.gameObject.SetActive(true);
                    }

                    while (z.IsOnTouched && z.LobbyData.IsLock)
                    {
                        float distMax = z.LockDragThreshold;
                        float dragedDist = z.DragedDist;
                        float dragRate = dragedDist / distMax;

                        if (dragRate <= 1f)
                        {
                            FailedObj.SetActive(false);

                            TouchSlider.value = z.TouchTime;
                            var cd = Color.Lerp(CorrectColor, FailedColor, dragRate);
                            SliderFill.color = cd;
                            GuideCircle.color = cd;
                        }
                        else
                        {
                            FailedObj.SetActive(true);

                            SliderFill.color = FailedColor;
                            GuideCircle.color = FailedColor;
                        }

                        zomPos = z.transform.position;
                        zomPos.y -= 0.75f;
                        SetArrowPos(zomPos);

                        yield return null;
                    }

                    GuideCircle.gameObject.SetActive(false);

                    if (z.LobbyData.IsLock == false)
                    {
                        z.SendMessage("OnMouseUp");
                        Arrow.SetActive(false);
                        isLock = false;
                        App.SetZombieDisableTouch();
                        break;
                    }
                }
            }
        }

        yield return ChangeText(" ");
    }

    /// <summary>
    /// Guides the player through the research button, up to three presses of the level-up button,
    /// and then the research window's back button. Each link's callback accepts clicks only until
    /// its own flag or count stops it.
    /// </summary>
    System.Collections.IEnumerator Research()
    {
        TutorialElement.Link research = Bind.ResearchButton;

        bool isClicked = false;
        research.PrepareDummy(transform, () =>
            {
                if (isClicked)
                    return false;

                isClicked = true;

                return true;
            });

        yield return Intro(0f);

        yield return WaitForTouchOrSecond(.3f);

        yield return ChangeText(App.Lang.Word(70000300), 8, 0f);

        yield return WaitForTouchOrSecond(.5f);

        // Intro resets the label to opaque and the dim layer to 0, then dims the layer to half.
        yield return Intro(0.5f);

        research.Origin.gameObject.SetActive(true);
        Vector2 pos = research.ShowDummy();
        pos.x += 0.9f;
        pos.y += 2f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        Arrow.SetActive(true);

        while (!isClicked)
            yield return null;

        Arrow.SetActive(false);

        // The dim layer is made transparent at once but stays active; the next Intro fades it
        // again.
        Color backColor = Back.color;
        backColor.a = 0f;
        Back.color = backColor;
        
        research.ClearDummy();

        TutorialElement.Link lvUp = Bind.LevelUpButton;
        bool isLvUp = false;
        int lvUpCount = 0;
        // Up to three presses are accepted. The code waits for the first press and then for a
        // second one, and a third is still counted until ClearDummy.
        lvUp.PrepareDummy(transform, () =>
            {
                if (lvUpCount >= 3)
                    return false;

                ++lvUpCount;
                isLvUp = true;
                return true;
            });

        TutorialElement.Link close = Bind.ResearchBackButton;
        bool isClosed = false;
        close.PrepareDummy(transform, () =>
        {
            if (isClosed)
                return false;

            isClosed = true;
            return true;
        });

        yield return new WaitForSeconds(.4f);

        yield return Intro(0.5f);

        yield return ChangeText(App.Lang.Word(70000301));

        pos = lvUp.ShowDummy();
        pos.x -= 1f;
        pos.y -= 1f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        Arrow.SetActive(true);

        while (!isLvUp)
            yield return null;

        Arrow.SetActive(false);

        yield return ChangeText(App.Lang.Word(70000201));

        Arrow.SetActive(true);

        while (lvUpCount < 2)
            yield return null;

        Arrow.SetActive(false);

        yield return ChangeText(" ");
        lvUp.ClearDummy();

        yield return ChangeText(App.Lang.Word(70000302));

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000303));

        pos = close.ShowDummy();
        pos.x += 1.25f;
        pos.y -= 0.5f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
        Arrow.SetActive(true);

        while (!isClosed)
        {
            yield return null;

            // Escape also presses the back button's target, so the device back key finishes this
            // step.
            if (Input.GetKeyDown(KeyCode.Escape))
                close.Target.onClick.Invoke();
        }

        Arrow.SetActive(false);

        backColor = Back.color;
        backColor.a = 0f;
        Back.color = backColor;

        close.ClearDummy();

        App.SetZombieDisableTouch();

        App.UserProperty.Tutorial = 40;

        yield return Outro();
        App.AdbrixMgr.SendPlayInfo(eAdbrixType.TutoZombieLevelUp);
    }

    /// <summary>
    /// Fills the zombie inventory if it has room, then guides the player to select stage 1. remain
    /// = MaxZombieInvenCount − current zombie count; for example, 12 − 3 gives 9 guided presses,
    /// and a full inventory skips straight to stage selection.
    /// </summary>
    System.Collections.IEnumerator GoAttack()
    {
        App.SetZombieDisableTouch();

        int zomCount = App.GetCurrentZombies().Count;
        var lvRoom = App.UserProperty.ProductLevelDic[eProductFirmType.MaxZombieInven];
        var maxRoom = App.GameData.MaxZombieInvenCount;
        int remain = maxRoom - zomCount;

        if (remain > 0)
        {
            yield return Intro(0f);

            TutorialElement.Link machineButton = Bind.NewbieButtonDummy;
            bool isReady = false;

            // isReady is never cleared inside the callback, so every press while armed lowers
            // remain. The loop ends when remain reaches 0 or below.
            machineButton.PrepareDummy(transform, () =>
                {
                    if (!isReady)
                        return false;

                    --remain;
                    App.SetZombieDisableTouch();

                    return true;
                });

            yield return ChangeText(App.Lang.Word(70000304), 8, 0f);

            Vector2 posArrow = machineButton.ShowDummy();
            posArrow.y += 1.5f;
            Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            SetArrowPos(posArrow);
            Arrow.SetActive(true);

            isReady = true;
            while (remain > 0)
                yield return null;

            App.SetZombieDisableTouch();
            isReady = false;
            Arrow.SetActive(false);

            machineButton.ClearDummy();

            yield return ChangeText(App.Lang.Word(70000305));

            yield return WaitForTouchOrSecond(1f);
            yield return ChangeText(" ");
        }

        TutorialElement.Link selStage = Bind.SelectStageButton;
        bool isClicked = false;
        selStage.PrepareDummy(transform, () =>
            {
                if (isClicked)
                    return false;

                isClicked = true;

                return true;
            });

        TutorialElement.Link stage1 = Bind.Stage1Button;
        bool isSelect = false;
        stage1.PrepareDummy(transform, () =>
            {
                if (isSelect)
                    return false;

                isSelect = true;
                return true;
            });

        yield return new WaitForSeconds(0.33f);

        yield return Intro(0.5f);

        var pos = selStage.ShowDummy();
        pos.y += 1f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        Arrow.SetActive(true);

        while (!isClicked)
            yield return null;

        Arrow.SetActive(false);

        var backColor = Back.color;
        backColor.a = 0f;
        Back.color = backColor;
        
        selStage.ClearDummy();

        // The stage becomes 100 as soon as stage selection is opened, before stage 1 is chosen, so
        // the battle part is what runs next.
        App.UserProperty.Tutorial = 100;

        yield return Intro(0.5f);

        yield return new WaitForSeconds(0.33f);

        yield return ChangeText(App.Lang.Word(70000306), 8, -20f);

        pos = stage1.ShowDummy();
        pos.x += 0.6f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
        Arrow.SetActive(true);

        while (!isSelect)
            yield return null;

        Arrow.SetActive(false);

        stage1.ClearDummy();

        yield return Outro();
    }

    /// <summary>
    /// If the account level is 0, grants 2 EXP and 2 stacked EXP. The battle exit button is hidden
    /// and touch is blocked in battle while five messages are shown, each for up to 3 s or until a
    /// tap. The back-key counter is raised on top of TutorialCoroutine's raise and lowered only
    /// after Outro.
    /// </summary>
    System.Collections.IEnumerator Battle()
    {
        if (App.UserProperty.AccountLevel == 0)
        {
            App.UserProperty.EXP += 2d;
            App.UserProperty.StackedEXP += 2d;
        }

        Button exitButton = Bind.GameExit.Origin;
        exitButton.gameObject.SetActive(false);

        App.TouchBlockInBattle = true;
        App.RequestWaitBackkey++;

        yield return Intro(0f);

        yield return new WaitForSeconds(0.5f);

        yield return WaitForTouchOrSecond(.5f);

        yield return Intro(0.5f);

        yield return ChangeText(App.Lang.Word(70000400), 8, 0f);

        yield return WaitForTouchOrSecond(3f);

        yield return ChangeText(App.Lang.Word(70000401));

        yield return WaitForTouchOrSecond(3f);

        yield return ChangeText(App.Lang.Word(70000402));

        yield return WaitForTouchOrSecond(3f);

        yield return ChangeText(App.Lang.Word(70000403));

        yield return WaitForTouchOrSecond(3f);

        yield return ChangeText(App.Lang.Word(70000404));

        yield return WaitForTouchOrSecond(3f);

        App.TouchBlockInBattle = false;

        App.UserProperty.Tutorial = 110;

        yield return Outro();

        App.RequestWaitBackkey--;
    }

    /// <summary>
    /// Started from the level-up handler rather than the stage chain, so it does its own counter,
    /// touch and Bind setup. It waits one frame, then lowers the back-key counter while the account
    /// level-up window stays open, and resumes once that window closes.
    /// </summary>
    System.Collections.IEnumerator LevelUp()
    {
        App.RequestWaitBackkey++;
        App.SetZombieDisableTouch();
        Bind = FindObjectOfType<TutorialElement>();
        Text.text = string.Empty;

        TutorialElement.Link research = Bind.ResearchButton;

        bool isClicked = false;
        research.PrepareDummy(transform, () =>
            {
                if (isClicked)
                    return false;

                isClicked = true;

                return true;
            });

        TutorialElement.Link productTab = Bind.ProductTab;
        bool isShowProductTab = false;
        productTab.PrepareDummy(transform, () =>
            {
                if (isShowProductTab)
                    return false;

                isShowProductTab = true;
                return true;
            });

        yield return null;

        GameObject lvUpWindow = Bind.AccountLvUpWindow.Origin.transform.parent.gameObject;
        App.RequestWaitBackkey--;
        while (lvUpWindow.activeSelf)
            yield return null;

        App.RequestWaitBackkey++;

        yield return Intro(0.5f);

        yield return ChangeText(App.Lang.Word(70000600), 7, 0f);

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000601));

        Vector2 pos = research.ShowDummy();
        pos.x += 0.9f;
        pos.y += 2f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        Arrow.SetActive(true);

        while (!isClicked)
            yield return null;

        Color backColor = Back.color;
        backColor.a = 0f;
        Back.color = backColor;

        research.ClearDummy();
        Arrow.SetActive(false);

        yield return Intro(0.5f);

        // Positions the arrow from ShowDummyWithSize instead of ShowDummy.
        pos = productTab.ShowDummyWithSize();
        pos.y += 2f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        Arrow.SetActive(true);

        while (!isShowProductTab)
            yield return null;

        productTab.ClearDummy();
        Arrow.SetActive(false);

        yield return ChangeText(App.Lang.Word(70000602));

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000603));

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000604));

        yield return WaitForTouchOrSecond(2f);

        App.UserProperty.Tutorial = 120;

        yield return Outro();

        App.RequestWaitBackkey--;
        App.SetZombieEnableTouch();

        App.AdbrixMgr.SendPlayInfo(eAdbrixType.TutoProductResearch);
    }

    /// <summary>
    /// Guides the player to the dispatch button, which needs a real click. The later steps for
    /// selecting a zombie, the slider and the send button are timed: each shows for 3 s or until a
    /// tap, with no action required. Sets the final stage 210 and logs TutorialComplete before the
    /// closing fade.
    /// </summary>
    System.Collections.IEnumerator Dispatch()
    {
        App.RequestWaitBackkey++;
        App.SetZombieDisableTouch();
        Bind = FindObjectOfType<TutorialElement>();
        Text.text = string.Empty;

        // The current page is cast to LobbyPage so firmingUIClear can be called before the guide
        // starts.
        var currPage = (LobbyPage)App.CurrentPage;
        currPage.firmingUIClear();

        TutorialElement.Link dispatchButton = Bind.DispatchButton;

        bool isClicked = false;
        dispatchButton.PrepareDummy(transform, () =>
            {
                if (isClicked)
                    return false;

                isClicked = true;

                return true;
            });

        TutorialElement.Link sliderGuide = Bind.DispatchSlider;
        // No click callback is given; this dummy is only shown for pointing and cleared
        // afterwards.
        sliderGuide.PrepareDummy(transform, null);

        Button sendButton = Bind.DispatchSendButton.Origin;

        yield return Intro(0.5f);

        yield return ChangeText(App.Lang.Word(70000700), 7, 0f);

        Vector2 pos = dispatchButton.ShowDummy();
        pos.x += 0.9f;
        pos.y += 2f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        Arrow.SetActive(true);

        while (!isClicked)
            yield return null;

        dispatchButton.ClearDummy();
        Arrow.SetActive(false);

        Color backColor = Back.color;
        backColor.a = 0f;
        Back.color = backColor;

        yield return ChangeText(App.Lang.Word(70000701), 7, -50f);

        yield return Intro(0.3f);

        yield return WaitForTouchOrSecond(2f);

        yield return ChangeText(App.Lang.Word(70000702));

        // The arrow points at the select-zombie dummy's world position, 2 units below it and
        // rotated 180°.
        Vector3 selectGuide = Bind.DispatchSelectZombie.Dummy.transform.position;
        pos = selectGuide;
        pos.y -= 2f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        Arrow.SetActive(true);

        yield return WaitForTouchOrSecond(3f);
        Arrow.SetActive(false);

        yield return ChangeText(App.Lang.Word(70000703));

        pos = sliderGuide.ShowDummy();
        pos.y += 1f;
        SetArrowPos(pos);
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        Arrow.SetActive(true);

        yield return WaitForTouchOrSecond(3f);
        sliderGuide.ClearDummy();
        Arrow.SetActive(false);

        yield return ChangeText(App.Lang.Word(70000704));

        pos = sendButton.transform.position;
        pos.x -= 1.15f;
        pos.y += 1.5f;
        SetArrowPos(pos); 
        Arrow.SetActive(true);

        yield return WaitForTouchOrSecond(3f);
        Arrow.SetActive(false);
        yield return ChangeText(App.Lang.Word(70000705), 7, -30f);

        yield return WaitForTouchOrSecond(3f);

        yield return ChangeText(App.Lang.Word(70000706));

        yield return WaitForTouchOrSecond(3f);

        yield return ChangeText(App.Lang.Word(70000707));

        yield return WaitForTouchOrSecond(3f);

        App.UserProperty.Tutorial = 210;

        App.FBAppEventMgr.LogAppEvent(FBAppEventManager.EventName.TutorialComplete);

        yield return Outro();

        App.RequestWaitBackkey--;

        App.SetZombieEnableTouch();
    }

    #endregion Tutorial Parts

    #region Private Methods

    /// <summary>
    /// Ends after waitTime seconds of frame time or on a mouse release or Escape, whichever comes
    /// first. It always yields before checking, so a release in the frame it was called is not
    /// counted.
    /// </summary>
    System.Collections.IEnumerator WaitForTouchOrSecond(float waitTime)
    {
        float elapsed = 0f;

        while (true)
        {
            yield return null;

            elapsed += Time.deltaTime;

            if (elapsed >= waitTime)
                break;

            if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape))
                break;
        }
    }

    /// <summary>
    /// A size of 0 keeps the current font size. Any height above −1000 sets the label's local y,
    /// and the default −9999 leaves it alone; for example, (msg, 7, −50) gives size 7 at y −50. The
    /// text fades out fully before the new message types in.
    /// </summary>
    System.Collections.IEnumerator ChangeText(string msg, int size = 0, float height = -9999f)
    {
        yield return FadeoutText(); if (size != 0)
        {
            Text.fontSize = size;
            Text.resizeTextMaxSize = size;
        }

        if (height > -1000f)
        {
            Vector3 pos = Text.transform.localPosition;
            pos.y = height;
            Text.transform.localPosition = pos;
        }

        yield return FadeinText(msg);
    }

    /// <summary>
    /// Starts from the current alpha at 4 per second, so fading from 1 takes about 0.25 s. An alpha
    /// already at or below 0.01 just snaps to 0 without waiting a frame.
    /// </summary>
    System.Collections.IEnumerator FadeoutText()
    {
        Color txtColor = Text.color;
        while (txtColor.a > 0.01f)
        {
            yield return null;
            txtColor.a -= Time.deltaTime * 4f;
            Text.color = txtColor;
        }

        txtColor.a = 0f;
        Text.color = txtColor;
    }

    /// <summary>
    /// Typewriter reveal. After each character it inserts an opening transparent colour tag, and
    /// the closing tag is appended once, so the hidden rest of the message still takes its place in
    /// the layout. For "Hi", step 0 gives "H&lt;color=#00000000&gt;i&lt;/color&gt;" and step 1
    /// gives "Hi&lt;color=#00000000&gt;&lt;/color&gt;".
    /// </summary>
    System.Collections.IEnumerator FadeinText(string sentence)
    {
        Text.color = new Color(1f, 1f, 1f, 1f);

        int length = sentence.Length;

        string pre = "<color=#00000000>";
        string last = "</color>";

        sentence += last;

        bool boost = false;

        for (int i = 0; i < length; ++i)
        {
            if (!boost)
            {
                if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape))
                    boost = true;
            }

            Text.text = sentence.Insert(i + 1, pre);

            // Each character waits 0.02 s when PhoneInfo.Language is KR and 0.01 s otherwise.
            // After a tap or Escape, the rest goes at one character per frame.
            if (!boost)
            {
                float waitTime = PhoneInfo.Language == eLang.KR ? 0.02f : 0.01f;
                yield return new WaitForSeconds(waitTime);
            }
            else
            {
                yield return null;
            }
        }

        yield break;
    }

    /// <summary>
    /// The input has only x and y, so any z the caller had is dropped; the arrow's world z is
    /// always set to −9.
    /// </summary>
    void SetArrowPos(Vector2 _pos)
    {
        Arrow.transform.position = new Vector3(_pos.x, _pos.y, -9f);
    }

    #endregion Private Methods
}
