/*
 * Inspector references for an account level-up popup: close buttons, gold and gem amounts, an
 * optional bonus, extra info text, an ad prompt and a particle effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAccountLevelUp : MonoBehaviour
{
	public Button BackgroundBttn;
	public Button CloseBttn;

	public Text Gold;
	public Text Gem;

	public GameObject BonusObject;
	public Text BonusGold;
	public Text BonusGem;

	public GameObject AddInfoObject;
	public Text AddInfoText;

	public GameObject PlayADObj;
	public Button PlayADBttn;
	public Text PlayADTitle;
	public Text PlayADDescript;

	public ParticleSystem UIFX;
}
