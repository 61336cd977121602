/*
 * Drives the lobby page's zombie upgrade list, its stage selection panel, its startup sequence and
 * its handling of the app waking up. Each zombie row is keyed by its level-up button in
 * zomFirmLvUpBttnDic. zombieLevelUpButtonRefresh hides rows above the player's highest unlocked
 * grade, calls firmingZombieUIRefresh to fill texts and the max-level flag, then sets button
 * states from gold and gems, while orderFirmingZombieUI stacks the same rows vertically.
 * initializeSelectBattleStage builds stage lines from a template and records each stage button in
 * stageBttnDic. initializeUIs must run first, because it assigns the bind and up fields that most
 * methods here read.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public partial class LobbyPage : App.Page
{
    #region OnApplicationFocus

    public override void OnApplicationFocusOut()
    {
    }

    /// <summary>
    /// On resume, if the time check has not settled (TimeErrorCode is still Unknown), zombie touch
    /// is disabled and the shared blocker is shown until the code changes to any other value.
    /// Otherwise the interstitial-ad timer is reset and, outside the editor, elapsed time is
    /// credited to the newbie stack.
    /// </summary>
    public override void OnApplicationWakeUp()
    {
        if (this.App.TimeErrorCode == eErrorTime.Unknown)
        {
            this.SetZombieDisableTouch();

            this.App.Blocker.SetActive(true);

            // ObserveEveryValueChanged checks App.Instance's TimeErrorCode each frame. The first
            // match does not end the subscription, so every later change to a non-Unknown value
            // re-runs the unblock until OnDisposed disposes it with the page.
            var subs = ObserveExtensions.ObserveEveryValueChanged(App.Instance, x => x.TimeErrorCode)
                .DistinctUntilChanged()
                .Where(e => e != eErrorTime.Unknown)
                .Subscribe(_ =>
                {
                    this.SetZombieEnableTouch();

                    this.App.Blocker.SetActive(false);
                });

            this.OnDisposed.SubscribeOnce(subs.Dispose);
        }
        else
        {
            // 광고 허용 시간을 3분 전으로
            App.Instance.LastSeenInterstitialADTime = App.Instance.CurrentTime - TimeSpan.FromMinutes(3);

            if (Application.isEditor == false)
            {
                // Elapsed time is measured from the user data's last saved time, e.g. a save two
                // hours before resume adds a two-hour span to the newbie stack. The lobby label is
                // then redrawn from up.
                var addTime = this.App.CurrentTime - this.App.UserProperty.LastSavedTime;

                this.App.UserProperty.AddNewbieStack(addTime);

                bind.CurrentStackText.text = string.Format("{0}", up.NewbieStackCount);
            }
        }
    }

    #endregion



    #region bridge to internal RefObject

    /// <summary>
    /// Brings every zombie row in line with current player state. Rows whose ID is above
    /// up.MaxGradeZombieID are hidden and skipped. Visible rows are refreshed, and their level-up
    /// button gets enableColor and is enabled only when gold covers the LevelUpCost stored at the
    /// current level; otherwise it is grayed and disabled.
    /// </summary>
    private void zombieLevelUpButtonRefresh()
    {
        // Keys are copied into a list so the loop indexes a fixed snapshot; the dictionary itself
        // is only read.
        List<Button> buttons = new List<Button>(this.zomFirmLvUpBttnDic.Keys);
        for (int i = 0; i < buttons.Count; i++)
        {
            Button bttn = buttons[i];
            UIFirmingZombieItem itemInfo = this.zomFirmLvUpBttnDic[bttn];

            int thisID = itemInfo.ID;

            if (thisID > up.MaxGradeZombieID)
            {
                itemInfo.gameObject.SetActive(false);
                continue;
            }

            itemInfo.gameObject.SetActive(true);

            // Must run before the IsMaxLevel check below, because firmingZombieUIRefresh is what
            // sets IsMaxLevel to true for a zombie at its last level entry. Max-level rows skip
            // the gold check entirely and keep whatever button state they had.
            this.firmingZombieUIRefresh(itemInfo);

            int thisLevel = this.up.ZombieLevelDic[thisID];

            if (itemInfo.IsMaxLevel == false)
            {
                long lvUpCost = this.App.GameData.ZombieDic[thisID].LevelProperty[thisLevel].LevelUpCost;
                if (up.Gold.Value >= lvUpCost)
                {
                    bttn.enabled = true;
                    bttn.image.color = this.enableColor;
                }
                else
                {
                    bttn.image.color = Color.gray;
                    bttn.enabled = false;
                }
            }

            // The trait section only appears past level 100;
            // orderFirmingZombieUI applies the same rule when it sizes the list.
            if (thisLevel > 100)
            {
                itemInfo.TraitObj.gameObject.SetActive(true);

                // Trait tier is the level divided by 100, truncated and capped at 10, so level 257
                // gives index 2 and level 1000 gives 10. The same index selects the gem cost here
                // and the trait factor in firmingZombieUIRefresh.
                int levelIndex = (int)(thisLevel * 0.01);
                // traitGemCost 목록 범위를 벗어나지 않게
                levelIndex = levelIndex > 10 ? 10 : levelIndex;

                int profileLevelUpGemCost = this.App.GameData.TraitGemCostDic[levelIndex].GemCost;

                // The button starts gray and disabled. Enough gems restores enableColor, but it
                // becomes clickable only when the zombie's trait is not locked in
                // up.ZombieTraitLockDic, so a locked trait shows the enabled color while staying
                // disabled.
                itemInfo.TraitChangeButton.image.color = Color.gray;
                itemInfo.TraitChangeButton.enabled = false;

                if (up.Gem.Value >= profileLevelUpGemCost)
                {
                    itemInfo.TraitChangeButton.image.color = this.enableColor;

                    if (up.ZombieTraitLockDic[thisID] == false)
                    {
                        itemInfo.TraitChangeButton.enabled = true;
                    }
                    else
                    {
                        itemInfo.TraitChangeButton.enabled = false;
                    }
                }
            }
            else
            {
                itemInfo.TraitObj.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills one row's icon, name, level, attack power and attack count from the GameData entry at
    /// the zombie's current level. It then decides whether the row is at max level and writes the
    /// level-up cost plus a preview text comparing the next level with the current one. For levels
    /// above 100 it also fills the trait name, description and gem cost.
    /// </summary>
    private void firmingZombieUIRefresh(UIFirmingZombieItem itemInfo)
    {
        GameData gameData = this.App.GameData;

        int thisID = itemInfo.ID;
        ZombieElements elements = this.App.ZomElements;

        int thisLevel = this.up.ZombieLevelDic[thisID];

        itemInfo.Icon.sprite = elements.GetIcon(thisID);
        itemInfo.Icon.preserveAspect = true;

        itemInfo.Level.text = thisLevel == 1000 ? "MAX" : thisLevel.ToString();

        itemInfo.Name.text = this.App.Lang.Word(thisID);

        float thisPower = gameData.ZombieDic[thisID].LevelProperty[thisLevel].AttackPower;
        int thisAttackCount = gameData.ZombieDic[thisID].LevelProperty[thisLevel].AttackCount;
        itemInfo.CurrentAttPower.text = this.App.Lang.Unit((long)thisPower);
        itemInfo.CurrentAttCount.text = thisAttackCount.ToString();

        // The last index of LevelProperty is the max level: with 1001 entries, level 1000 is max,
        // and only then is the level-up button hidden. IsMaxLevel is set to true here and is not
        // cleared in the else branch.
        if (gameData.ZombieDic[thisID].LevelProperty.Length == thisLevel + 1)
        {
            itemInfo.IsMaxLevel = true;
            itemInfo.MaxLevelMask.SetActive(true);
            itemInfo.LevelUpBttn.gameObject.SetActive(false);
        }
        else
        {
            itemInfo.MaxLevelMask.SetActive(false);
            itemInfo.LevelUpBttn.gameObject.SetActive(true);

            // Cost and next-level values are read at indexes thisLevel and thisLevel + 1, which
            // exist because the max-level case was handled above.
            long lvUpCost = gameData.ZombieDic[thisID].LevelProperty[thisLevel].LevelUpCost;
            itemInfo.LevelUpGold.text = this.App.Lang.Gold(lvUpCost, true);

            float nextPower = gameData.ZombieDic[thisID].LevelProperty[thisLevel + 1].AttackPower;
            // Power gain is the rounded difference, e.g. going from 150.4 to 163.0 gives 13.
            int levelUpPower = Mathf.RoundToInt(nextPower - thisPower);
            // Above level 100, each level step that lands on a multiple of 100 uses
            // a different preview text (100014) from ordinary steps (100011).
            if (thisLevel > 100 && thisLevel <= 1000)
            {
                if ((thisLevel + 1) % 100 != 0)
                {
                    itemInfo.LevelUpValue.text = String.Format(this.App.Lang.Word(100011), this.App.Lang.Unit(levelUpPower));
                }
                else
                {
                    itemInfo.LevelUpValue.text = String.Format(this.App.Lang.Word(100014), this.App.Lang.Unit(levelUpPower));
                }
            }
            else
            {
                // At or below level 100, the preview depends on attack count. Level 100 always
                // uses word 100013, and equal counts use 100011 with the power gain only. A higher
                // count uses 100012 with both the power gain and the count gain, e.g. counts 2 to
                // 3 pass 1. If the next count is lower, no branch matches and the text keeps its
                // previous value.
                int nextAttackCount = gameData.ZombieDic[thisID].LevelProperty[thisLevel + 1].AttackCount;
                if (thisLevel == 100)
                {
                    itemInfo.LevelUpValue.text = String.Format(this.App.Lang.Word(100013), this.App.Lang.Unit(levelUpPower));
                }
                else if (nextAttackCount == thisAttackCount)
                {
                    itemInfo.LevelUpValue.text = String.Format(this.App.Lang.Word(100011), this.App.Lang.Unit(levelUpPower));
                }
                else if (nextAttackCount > thisAttackCount)
                {
                    int levelUpCount = nextAttackCount - thisAttackCount;
                    itemInfo.LevelUpValue.text = String.Format(this.App.Lang.Word(100012), this.App.Lang.Unit(levelUpPower), levelUpCount);
                }
            }
        }

        if (thisLevel > 100)
        {
            // Word IDs for a trait come from its enum value. The value itself is the title, and
            // value + 1 is a format string that receives the tier's LevelFactor rate.
            var traitType = up.ZombieTraitDic[thisID];
            int traitTitleID = (int)traitType;
            itemInfo.TraitName.text = this.App.Lang.Word(traitTitleID);

            int levelIndex = (int)(thisLevel * 0.01);
            levelIndex = levelIndex > 10 ? 10 : levelIndex;
            float rate = this.App.GameData.TraitDic[traitType].LevelFactor[levelIndex];
            itemInfo.TraitDiscript.text = string.Format(this.App.Lang.Word(traitTitleID + 1), rate);

            int traitLevelUpGem = gameData.TraitGemCostDic[levelIndex].GemCost;
            itemInfo.TraitLevelUpGem.text = traitLevelUpGem.ToString();
        }
    }

    /// <summary>
    /// Stacks the rows downward from the template row's position, in the key order of
    /// zomFirmLvUpBttnDic. Each row sits below the previous one by 1.125 times the template height,
    /// plus the template trait box height when that earlier row's level is above 100. E.g. with
    /// template height 80 and trait box 40, rows at levels 50, 150 and 20 land at y0, y0 - 90 and
    /// y0 - 220.
    /// </summary>
    private void orderFirmingZombieUI()
    {
        GameObject copyItemBase = bind.FirmingZombieUI.Item.gameObject;

        RectTransform baseItemTrans = copyItemBase.GetComponent<RectTransform>();
        RectTransform baseItemTraitBox = bind.FirmingZombieUI.Item.TraitObj.GetComponent<RectTransform>();
        RectTransform baseContent = copyItemBase.transform.parent.GetComponent<RectTransform>();
        Vector3 basePos = baseItemTrans.anchoredPosition3D;
        float baseHeight = baseItemTrans.rect.height * 1.125f;

        float defaultContentDepth = 0f;
        float currentContentDepth = 0f;

        Vector3 currentPos = basePos;
        List<Button> buttons = new List<Button>(this.zomFirmLvUpBttnDic.Keys);
        for (int i = 0; i < buttons.Count; i++)
        {
            Button button = buttons[i];
            UIFirmingZombieItem item = this.zomFirmLvUpBttnDic[button];

            int id = item.ID;
            int level = up.ZombieLevelDic[id];

            // currentContentDepth holds the previous row's height, so the first row stays at
            // basePos and each later row moves by its predecessor's size.
            currentPos.y -= currentContentDepth;

            // Remembers the y of the last row whose zombie is unlocked. Rows after it still get
            // positions but do not extend the scroll area.
            if (id <= up.MaxGradeZombieID)
                defaultContentDepth = currentPos.y;

            if (level > 100)
            {
                item.TraitObj.gameObject.SetActive(true);
                currentContentDepth = baseHeight + baseItemTraitBox.rect.height;
            }
            else
            {
                item.TraitObj.gameObject.SetActive(false);
                currentContentDepth = baseHeight;
            }

            RectTransform rt = item.gameObject.GetComponent<RectTransform>();
            rt.anchoredPosition3D = currentPos;
        }

        // The content's bottom edge is set below that last unlocked row by half a row plus a trait
        // box. E.g. y -220 with row height 90 and box 40 gives an offsetMin.y of -305.
        baseContent.offsetMin = new Vector2(baseContent.offsetMin.x, (defaultContentDepth - (baseHeight * 0.5f + baseItemTraitBox.rect.height)));
    }

    /// <summary>
    /// Nudges a row's icon by a fixed per-ID offset in local units. The offset is added to the
    /// current position, so calling this twice on the same row doubles the shift. IDs not listed
    /// keep their position.
    /// </summary>
    private void adjustIconPosition(UIFirmingZombieItem itemInfo)
    {
        int itemID = itemInfo.ID;

        if (itemID == 101)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.2f, -1.6f);
        }
        else if (itemID == 102)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.8f, -1.8f);
        }
        else if (itemID == 103)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.8f, -2.4f);
        }
        else if (itemID == 104)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.9f, -2.2f);
        }
        else if (itemID == 105)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.1f, -2);
        }
        else if (itemID == 106)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2.5f, -0.1f);
        }
        else if (itemID == 107)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.6f, -1.8f);
        }
        else if (itemID == 108)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-0.7f, 0.5f);
        }
        else if (itemID == 109)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2f, -1.1f);
        }
        else if (itemID == 110)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.6f, -0.5f);
        }
        else if (itemID == 111)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.7f, -0.4f);
        }
        else if (itemID == 112)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.7f, -0.7f);
        }
        else if (itemID == 113)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2.8f, 0.1f);
        }
        else if (itemID == 114)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.7f, -1.5f);
        }
        else if (itemID == 115)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2.1f, -0.2f);
        }
        else if (itemID == 116)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2f, 0.2f);
        }
        else if (itemID == 117)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.1f, -0.5f);
        }
        else if (itemID == 118)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-0.7f, 0.9f);
        }
        else if (itemID == 119)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.7f, -0.2f);
        }
        else if (itemID == 120)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.5f, -0.2f);
        }
        else if (itemID == 121)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.2f, -0.1f);
        }
        else if (itemID == 122)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2.3f, 0.0f);
        }
        else if (itemID == 123)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.4f, -2.0f);
        }
        else if (itemID == 124)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.4f, -1.4f);
        }
        else if (itemID == 125)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.1f, -1.1f);
        }
        else if (itemID == 126)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-0.8f, 1.1f);
        }
        else if (itemID == 127)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2f, 0);
        }
        else if (itemID == 128)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2.3f, -0.3f);
        }
        else if (itemID == 129)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.4f, -0.6f);
        }
        else if (itemID == 130)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-0.6f, 0.3f);
        }
        else if (itemID == 131)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-2f, 0.8f);
        }
        else if (itemID == 132)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.7f, 0f);
        }
        else if (itemID == 133)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.4f, -0.6f);
        }
        else if (itemID == 134)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-1.4f, -1.1f);
        }
        else if (itemID == 135)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(-0.5f, 0f);
        }
        else if (itemID == 136)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0, 1.1f);
        }
        else if (itemID == 138)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0, 0.6f);
        }
        else if (itemID == 139)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0.3f, 0.6f);
        }
        else if (itemID == 140)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.6f);
        }
        else if (itemID == 141)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 1.1f);
        }
        else if (itemID == 142)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.6f);
        }
        else if (itemID == 145)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.8f);
        }
        else if (itemID == 146)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.8f);
        }
        else if (itemID == 147)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.3f);
        }
        else if (itemID == 148)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.3f);
        }
        else if (itemID == 149)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.3f);
        }
        else if (itemID == 150)
        {
            var icon = itemInfo.Icon.rectTransform;
            icon.localPosition += new Vector3(0f, 0.3f);
        }
    }

    /// <summary>
    /// Builds the stage selection panel from its template line, one line per 50 cleared stages
    /// rounded up: 120 cleared stages gives (120 + 49) / 50 = 3 lines, and 0 gives none. Each
    /// button goes into stageBttnDic with its stage number and into stageBttnLockIconDic with its
    /// lock icon. Dictionary.Add throws on a repeated key, so this runs once per page.
    /// </summary>
    private void initializeSelectBattleStage()
    {
        var stageLineBase = this.bind.StageSelectUI.RefLine;

        RectTransform content = stageLineBase.transform.parent.GetComponent<RectTransform>();
        Transform stageLineRoot = stageLineBase.transform.parent;

        RectTransform refLineRect = stageLineBase.GetComponent<RectTransform>();
        Vector3 lineOriginPos = refLineRect.anchoredPosition3D;

        Gradient buttonColor = this.bind.StageSelectUI.OverlayColor;

        // Stage n samples the button gradient at n / MaxNormalStage, so colors shift along the
        // gradient as stage numbers rise.
        float valueInterval = 1 / (float)App.Instance.GameData.MaxNormalStage;

        int maxClearedStage = this.App.UserProperty.MaxClearedStage;
        int currentMaxLine = (maxClearedStage + 50 - 1) / 50;

        int currentStageInt = 1;
        for (int lineIndex = 0; lineIndex < currentMaxLine; lineIndex++)
        {
            StageSelectorLine thisLine = null;

            // 생성
            if (lineIndex > 0)
            {
                var copyLineObj = GameObject.Instantiate(stageLineBase.gameObject);
                copyLineObj.name = $"Line ({lineIndex + 2})";

                copyLineObj.transform.SetParent(stageLineRoot);
                copyLineObj.transform.localScale = Vector3.one;

                thisLine = copyLineObj.GetComponent<StageSelectorLine>();
            }
            // 초기상태 작성
            else
            {
                StageSelectorItem stageItemBase = stageLineBase.Items[0];
                thisLine = stageLineBase;

                Transform itemRoot = stageItemBase.transform.parent;

                // 4개의 아이템 생성
                for (int itemIndex = 1; itemIndex < 5; itemIndex++)
                {
                    var copyItemObj = GameObject.Instantiate(stageItemBase.gameObject);
                    copyItemObj.name = $"Item ({itemIndex + 1})";
                    copyItemObj.transform.SetParent(itemRoot);
                    copyItemObj.transform.localScale = Vector3.one;

                    var copyItem = copyItemObj.GetComponent<StageSelectorItem>();

                    stageLineBase.Items.Add(copyItem);
                }
            }

            // Title word ID grows by 50 per line and stops growing at 900, so line index 0 reads
            // 10000050 and every line from index 17 onward shares 10000900.
            int titleID = Mathf.Min(900, (lineIndex + 1) * 50) + 10000000;
            thisLine.SetTitle.text = this.App.Lang.Word(titleID);

            // The title is re-read on every language change through App.OnChangeLang, and each
            // line's subscription is disposed with the page.
            Action applyWord = () => thisLine.SetTitle.text = this.App.Lang.Word(titleID);
            var subs = this.App.OnChangeLang.Subscribe((lang) =>
            {
                applyWord();
            });
            this.OnDisposed.SubscribeOnce(subs);

            for (int i = 0; i < thisLine.Items.Count; i++)
            {
                var item = thisLine.Items[i];
                var valueID = currentStageInt;
                this.stageBttnDic.Add(item.SelectButton, valueID);
                this.stageBttnLockIconDic.Add(item.SelectButton, item.LockIcon);

                item.StageText.text = currentStageInt.ToString();
                item.SelectButton.image.color = buttonColor.Evaluate(valueInterval * currentStageInt);

                currentStageInt += 10;
            }
        }

        // Scroll content is placed at local y 2000 before the panel is hidden, so the panel next
        // opens from that offset.
        var curPos = content.localPosition;
        curPos.y = 2000.0f;
        content.localPosition = curPos;

        bind.StageSelectUI.gameObject.SetActive(false);
    }

    #endregion


    /// <summary>
    /// Runs page startup. Game time is set back to normal speed, the bind and up fields are
    /// assigned, the UI canvas is tied to the main camera and the floor is widened for 4:3 screens.
    /// The blocker is shown and ads initialized before binding, then the lobbyLoading coroutine
    /// starts, and its completion switches to the lobby music and notifies the app. Screen setup, a
    /// quest completion check and the play-info event wait for the loading curtain's effect to
    /// finish.
    /// </summary>
    private void initializeUIs()
    {
        Time.timeScale = 1f;

        this.bind = this.mainAsset.Bind;

        this.up = this.App.UserProperty;

        this.bind.UICanvas.worldCamera = this.App.MainCamera;

        this.App.SetUIRatio();

        // 4:3
        var scale = PhoneInfo.ScreenType == eScreenType.Wide3_4 ? 1.16f : 1f;
        // A 4:3 screen scales the floor's x by 1.16, so 10 becomes 11.6; other screens keep a
        // scale of 1 and skip this.
        if (scale > 1f)
        {
            var floorScale = bind.LobbyFloor.localScale;
            floorScale.x = floorScale.x * scale;            
            bind.LobbyFloor.localScale = floorScale;
        }

        this.App.Blocker.SetActive(true);
        this.App.ADs.Initialize();

        // Binding
        this.bindMainGUI();
        this.setButtonEvents();

        // 진입
        var subs = Observable.FromCoroutine(lobbyLoading)
            .Subscribe(_ =>
            {
                this.App.Sound.Bgm.Change("Lobby");
                this.App.OnLobbyPageStarted();
            });
        this.OnDisposed.SubscribeOnce(subs.Dispose);

        // Runs when the curtain's load effect finishes. screenSetup runs only when Tutorial is
        // above 0, and the quest check only when at least one quest is current.
        this.App.LoadingCurtain.OnLoadFXComplete += () =>
        {
            if (this.App.UserProperty.Tutorial > 0)
            {
                var subsSetup = Observable.FromMicroCoroutine(screenSetup)
                    .Subscribe();
                this.OnDisposed.SubscribeOnce(subsSetup.Dispose);
            }

            if (0 < this.App.UserProperty.CurrentQuest.Count)
            {
                this.bind.QuestUI.CheckQuestComplete();
            }

            this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.InGameMain);
        };
    }

    /// <summary>
    /// Waits out cross promotion, then sets up the banner ad. If the more-games promotion is loaded
    /// it yields one frame first, then yields each frame while a promotion is showing. The banner
    /// is initialized only when the player allows banners, it is not yet initialized and the
    /// network is up, and it is shown only if loading succeeded.
    /// </summary>
    private IEnumerator screenSetup()
    {
        // Cross promotion 대기
        if (this.App.IsLoadedCrossPromotion_MoreGame)
        {
            yield return null;
        }
        while (this.App.IsShowingCrossPromotion)
        {
            yield return null;
        }

        // AD Banner
        if (this.up.AllowADBanner && this.App.ADs.IsBannerInitialized == false && PhoneInfo.IsEnableNetwork)
        {
            // The banner's load result is checked once the initialization coroutine completes, and
            // the subscription is disposed with the page.
            var subs = Observable.FromMicroCoroutine(this.App.ADs.InitializeBannerAd)
                .Subscribe((_) =>
                {
                    var isLoaded = this.App.ADs.IsBannerLoaded;
                    if (isLoaded)
                    {
                        this.App.ADs.Banner.Show();
                    }
                });
            this.OnDisposed.SubscribeOnce(subs.Dispose);
        }
    }
}
