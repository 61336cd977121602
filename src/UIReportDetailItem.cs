/*
 * Shows one report line. Setting ReportType writes the title, and Refresh reads the matching
 * figure from UserProperty or GameData and writes it, formatted, into Value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIReportDetailItem : MonoBehaviour
{
    eReport reportType;
    public eReport ReportType
    {
        get { return reportType; }
        set
        {
            reportType = value;

            // The enum's integer value is used as the word ID for the title, so each eReport
            // number is looked up directly in Lang.
            string wordStr = App.Instance.Lang.Word((int)value);
            Title.text = wordStr;
        }
    }
    public Text Title;
    public Text Value;

    public void Refresh()
    {
        App app = App.Instance;
        UserProperty up = app.UserProperty;

        // A ReportType that matches no case below leaves Value empty.
        string valueStr = string.Empty;
        switch (ReportType)
        {
            case eReport.AccountLevel:
                valueStr = up.AccountLevel.ToString();
                break;
            case eReport.HighestGradeZombie:
                {
                    // The zombie's ID is also used as the word ID for its name. For example, a
                    // level 7 zombie shows as its name followed by " (Lv.7)".
                    int id = up.MaxGradeZombieID;
                    int lv = up.ZombieLevelDic[id];
                    valueStr = string.Format("{0} (Lv.{1})", app.Lang.Word(id), lv);
                }
                break;
            case eReport.AddAttackSum:
                {
                    // Status values are stored as fractions and shown as percentages through word
                    // 300062, so 0.25 becomes 25. These cases pass the float unrounded, and the
                    // format string decides how a value like 25.5 appears.
                    float attackSum = app.GameData.BattleStatusDic[eBattleStatus.AtkPower] * 100;
                    valueStr = string.Format(app.Lang.Word(300062), attackSum);
                }
                break;
            case eReport.AddGoldSum:
                {
                    float goldSum = app.GameData.BattleStatusDic[eBattleStatus.GoldReward] * 100;
                    valueStr = string.Format(app.Lang.Word(300062), goldSum);
                }
                break;
            case eReport.CriChanceSum:
                {
                    float criChanceSum = app.GameData.BattleStatusDic[eBattleStatus.CriChance] * 100;
                    valueStr = string.Format(app.Lang.Word(300062), criChanceSum);
                }
                break;
            case eReport.CriPowerSum:
                {
                    float criPowerSum = app.GameData.BattleStatusDic[eBattleStatus.CriRatio] * 100;
                    valueStr = string.Format(app.Lang.Word(300062), criPowerSum);
                }
                break;
            case eReport.AddMoveSum:
                {
                    float moveSum = app.GameData.BattleStatusDic[eBattleStatus.MoveSpeed] * 100;
                    valueStr = string.Format(app.Lang.Word(300062), moveSum);
                }
                break;
            case eReport.UpgradeChanceSum:
                {
                    float upgradeChanceSum = app.GameData.LobbyStatusDic[eLobbyStatus.CompUpgradeChance] * 100;
                    valueStr = string.Format(app.Lang.Word(300062), upgradeChanceSum);
                }
                break;
            case eReport.NewbieProductTime:
                {
                    // Product and composite times go through word 300052 as stored, with no unit
                    // conversion here.
                    valueStr = string.Format(app.Lang.Word(300052), app.GameData.NewbieProductTime);
                }
                break;
            case eReport.AutoProductTime:
                {
                    valueStr = string.Format(app.Lang.Word(300052), app.GameData.AutoProductTime);
                }
                break;
            case eReport.AutoCompTime:
                {
                    valueStr = string.Format(app.Lang.Word(300052), app.GameData.AutoCompositeTime);
                }
                break;
            case eReport.DiscountComp:
                {
                    float discount = app.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite];
                    // Shown as the complement. For example, a stored 0.85 gives (1 - 0.85) * 100 =
                    // 15 after rounding to an int.
                    discount = (1 - discount) * 100;
                    valueStr = string.Format(app.Lang.Word(300062), Mathf.RoundToInt(discount));
                }
                break;
            case eReport.AddAccountLvReward:
                {
                    // Unlike the battle cases, these two are rounded to whole percentages before
                    // formatting. For example, 0.125 gives RoundToInt(12.5) = 12, because
                    // Mathf.RoundToInt rounds halves to even.
                    valueStr = string.Format(app.Lang.Word(300062), Mathf.RoundToInt(app.GameData.LobbyStatusDic[eLobbyStatus.AddAccountLvReward] * 100));
                }
                break;
            case eReport.AddAccountLvExp:
                {
                    valueStr = string.Format(app.Lang.Word(300062), Mathf.RoundToInt(app.GameData.LobbyStatusDic[eLobbyStatus.AddAccountLvExp] * 100));
                }
                break;
            case eReport.HighestReward:
                {
                    // "#,##0" adds the current culture's group separators and no decimals, so
                    // 1234567 shows as 1,234,567 under an English culture.
                    valueStr = string.Format("{0:#,##0}", app.UserProperty.HighestBattleReward);
                }
                break;
            case eReport.CompCount:
                {
                    valueStr = string.Format("{0:#,##0}", app.UserProperty.CompositeCount);
                }
                break;
        }

        Value.text = valueStr;
    }
}
