/*
 * Shows a notice and a link button chosen by the device's system language. A language with no
 * matching InfoSet leaves the texts and the button unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

// NOTE: 앱 하단에 뜨는 추가 정보 설명 관련 텍스트
// NOTE: 캔디 관련
public class UIChangeInfoByCountry : MonoBehaviour
{
	public Text InfoText;
	public Text InfoBttnText;
	public Button InfoButton;

	public List<InfoSet> SetList = new List<InfoSet>()
	{
		new InfoSet()
		{
			Lang = SystemLanguage.Korean,
			Text = "구매 후 7일이 경과되었거나 우편함에서 상품 수령,\n혹은 사용 시 청약철회가 불가능한 상품입니다.",
			BttnText = "상세정보",
			BttnAction = () => {
				Application.OpenURL("http://www.publisher.example/refundkr.html");
			}
		},
	};
	
	// Use this for initialization
	void Start ()
	{
		var systemLang = Application.systemLanguage;
		for(int i=0; i<SetList.Count; i++) {
			if (SetList[i].Lang == systemLang) {
				InfoText.text = SetList[i].Text;
				InfoBttnText.text = SetList[i].BttnText;
				// The break leaves i at the matched index, so the captured loop variable still
				// selects this entry when the button is clicked.
				InfoButton.onClick.AddListener(()=>{
					SetList[i].BttnAction();
				});
				break;
			}
		}
	}

	public class InfoSet
	{
		public SystemLanguage Lang;
		public string Text;
		public string BttnText;
		public Action BttnAction;
	}
}
