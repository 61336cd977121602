/*
 * Blocks play behind two consent toggles. The final button is enabled only while both toggles are
 * on, and clicking it records agreement and destroys this object. Escape hides the window behind
 * the game-exit prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAgreement : MonoBehaviour
{
	public Button AgreeFinal;
	public Toggle CheckToggleA;
	public Toggle CheckToggleB;
	public CanvasScaler Scaler;
	public GameObject WindowObj;

	void Awake()
	{
		Scaler.matchWidthOrHeight = PhoneInfo.ScreenMatchValue;
	}

	// Use this for initialization
	void Start ()
	{
		// Enabled is switched directly, not interactable, so the disabled tint has to be applied
		// to the image by hand.
		AgreeFinal.enabled = false;
		AgreeFinal.image.color = AgreeFinal.colors.disabledColor;
		AgreeFinal.onClick.AddListener(() => {
			// Disabling first ignores further clicks before Destroy takes effect at the end of the
			// frame.
			AgreeFinal.enabled = false;
			App.Instance.IsAgreed = true;
			PhoneInfo.IsKRAgreementAccepted = true;
			gameObject.SetActive(false);
			Destroy(gameObject);
		});
	}

	// Update is called once per frame
	void Update ()
	{
		if (!AgreeFinal.enabled
		    && CheckToggleA.isOn && CheckToggleB.isOn)
		{
			AgreeFinal.enabled = true;
			AgreeFinal.image.color = AgreeFinal.colors.normalColor;
		} else
		if ((!CheckToggleA.isOn || !CheckToggleB.isOn))
		{
			if (AgreeFinal.enabled) {
				AgreeFinal.enabled = false;
				AgreeFinal.image.color = AgreeFinal.colors.disabledColor;
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (WindowObj.activeSelf)
			{
				WindowObj.SetActive(false);
				// The callback brings the window back when the exit prompt returns control.
				App.Instance.ShowGameExitWindow(()=>{ WindowObj.SetActive(true); }, false);
			}
			else
			{
				// With the window already hidden, Escape runs the most recently pushed back-key
				// action.
				App.Instance.BackKeyExecute.Pop().Invoke();
			}
		}
	}
}
