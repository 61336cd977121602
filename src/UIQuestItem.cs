/*
 * Shows one quest row. SetQuestID picks the title, the optional description and the reward text
 * for the fixed quest IDs 901 to 910. The two button methods switch the row between its claimable
 * and unclaimable look.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestItem : MonoBehaviour
{
    public Text Title;
    public Text Descript;
    public Text ProcessCount;
    public Slider ProcessGauge;
    public Button GetButton;
    public Text Reward;
    public GameObject FinishMask;
    public GameObject UIFX;

    public int QuestID { get; set; }

    public void SetQuestID(int id)
    {
        QuestID = id;
        App app = App.Instance;

        // The description is hidden and the reward is reset to 100 first. So only 902, 907 and 909
        // show a description, only 910 changes the reward (to 200), and any other ID leaves the
        // title as it was.
        Descript.gameObject.SetActive(false);
        Reward.text = "100";

        if (id == 901)
        {
            // Passes a second localized word as argument 0 and the target count as argument 1. The
            // formats used with only a count get that count as argument 0.
            Title.text = string.Format(app.Lang.Word(98000111), app.Lang.Word(102) , 4);
        }
        else if (id == 902)
        {
            Title.text = string.Format(app.Lang.Word(98000121), app.Lang.Word(102) , 25);
            Descript.text = app.Lang.Word(98000122);
            Descript.gameObject.SetActive(true);
        }
        else if (id == 903)
        {
            Title.text = string.Format(app.Lang.Word(98000131),  25);
        }
        else if (id == 904)
        {
            Title.text = string.Format(app.Lang.Word(98000141), 7);
        }
        else if (id == 905)
        {
            Title.text = string.Format(app.Lang.Word(98000111),  app.Lang.Word(103) , 5);
        }
        else if (id == 906)
        {
            Title.text = string.Format(app.Lang.Word(98000131), 40);
        }
        else if (id == 907)
        {
            Title.text = string.Format(app.Lang.Word(98000121), app.Lang.Word(103) , 50);
            Descript.text = app.Lang.Word(98000122);
            Descript.gameObject.SetActive(true);
        }
        else if (id == 908)
        {
            Title.text = string.Format(app.Lang.Word(98000151), 20000);
        }
        else if (id == 909)
        {
            Title.text = app.Lang.Word(98000161);
            Descript.text = app.Lang.Word(98000162);
            Descript.gameObject.SetActive(true);
        }
        else if (id == 910)
        {
            Title.text = string.Format(app.Lang.Word(98000131), 51);
            Reward.text = "200";
        }
    }
    public void SetButtonEnable()
    {
        // Enabling tints the button with its ColorBlock normal color and shows FinishMask and UIFX
        // together. Disabling reverses all four settings.
        GetButton.enabled = true;
        GetButton.image.color = GetButton.colors.normalColor;
        FinishMask.SetActive(true);
        UIFX.SetActive(true);
    }
    public void SetButtonDisable()
    {
        GetButton.enabled = false;
        GetButton.image.color = GetButton.colors.disabledColor;
        FinishMask.SetActive(false);
        UIFX.SetActive(false);
    }
}
