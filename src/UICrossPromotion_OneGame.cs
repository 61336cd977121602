/*
 * Shows a single cross-promotion image fetched from a web service and removes itself whenever it
 * cannot or should not be shown. Start checks for a network, then waits each frame until a country
 * code is known. It then requests a JSON list, downloads the first entry's image into
 * PromotionImage and wires the Close and GoToMarket buttons. After that it sets
 * App.IsLoadedCrossPromotion_OneGame. ShowAD later makes the hidden image visible. Per-frame
 * watchers, a pause and the Close button all end in SelfDestroy, which clears the App flags and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using UnityEngine.UI;
using System.Collections.Generic;

using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;

public class UICrossPromotion_OneGame : MonoBehaviour
{
	public CanvasScaler SelfCanvasScaler;

	public GameObject ImgParent;
	public Image PromotionImage;
	public Button Close;
	public Button GoToMarket;

	const string requestURL = "http://crosspromo.example/ExtNotify/ExtNotify.aspx?";
	UICrossPromotion_MoreGame moreGameUI;

	IEnumerator Start()
	{
		//인터넷 연결만 되어 있으면 체크
		if (!PhoneInfo.IsEnableNetwork)
		{
			// Without a network connection the object removes itself before any flag is touched or
			// any request is made.
			SelfDestroy();
			yield break;
		}

		App app = App.Instance;
		// The loaded flag stays false until the sprite and buttons are ready, and the first Lobby
		// watcher below reads it.
		app.IsLoadedCrossPromotion_OneGame = false;
		// The image stays hidden until ShowAD activates ImgParent.
		ImgParent.SetActive(false);

		string os = Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "aos";
		string id = Application.platform == RuntimePlatform.IPhonePlayer ? "APP_STORE_ID_PLACEHOLDER" : "com.example.zombie";
		string country = app.GetNativeInfo.CountryISOCode;

		// Polls once per frame until the native layer reports a country code; while it stays
		// empty, no request is sent.
		while (string.IsNullOrEmpty(country))
		{
			yield return null;
			country = app.GetNativeInfo.CountryISOCode;
		}

		try
		{
			string osPara = string.Format("os={0}&", os);
			string idPara = string.Format("id={0}&", id);
			string countryPara = string.Format("country={0}&", country);
			string screenPara = "screen=col";
			// The query string looks like requestURL followed by
			// os=aos&id=…&country=US&screen=col.
			string requestStr = requestURL + osPara + idPara + countryPara + screenPara;


			int notilistcnt = 0;
			string gotoID = string.Empty;
			string imgURL = string.Empty;
			// The response callback runs after Start has moved on, so the watchers below are
			// already active while the request is pending.
			ObservableWWW.Get(requestStr).
				Subscribe(www =>
			{
				object notilist = Json.Deserialize(www);
				Dictionary<string, object> notilistDic = notilist as Dictionary<string, object>;
				// A count of zero means there is nothing to promote, so the object is removed and
				// no image is fetched.
				notilistcnt = System.Convert.ToInt32(notilistDic["notilistcnt"]);
				if (notilistcnt == 0)
				{
					SelfDestroy();
					return;
				}

				IList<object> notilistArray = notilistDic["notilist"] as IList<object>;

				// Only the first entry is used: its id builds the store link, and its url with
				// .png appended is the image address.
				Dictionary<string, object> notilistZero = notilistArray[0] as Dictionary<string, object>;
				//실행스키마
				gotoID = (string)notilistZero["id"];
				//이미지 URL
				imgURL = (string)notilistZero["url"] + ".png";
				// The sprite is cut from a fixed 480x800 rectangle with a bottom-left pivot. If
				// the texture is smaller than that, Sprite.Create throws, and the error handler
				// below removes the promotion.
				ObservableWWW.GetWWW(imgURL).
						Select(img => Sprite.Create(img.texture, new Rect(0, 0, 480, 800), Vector2.zero)).
						Subscribe(spr =>
                {
					PromotionImage.sprite = spr;
					string gotoUrl = Application.platform == RuntimePlatform.IPhonePlayer ? string.Format("http://itunes.apple.com/app/id{0}?mt=8", gotoID) : string.Format("market://details?id={0}", gotoID);

					//Button 이벤트 잡아서 마켓으로 보내주피
					Close.OnClickAsObservable().First().Subscribe(_=>
						{
							//닫기 버튼
							SelfDestroy();
							return;
						});

					// Both handlers use First(), so each reacts to one click only. Close removes
					// the promotion, while GoToMarket just opens the link and leaves the object in
					// place.
					GoToMarket.OnClickAsObservable().First().Subscribe(_ =>
						{
							Application.OpenURL(gotoUrl);
						});
					// Set only after the sprite and both buttons are ready, which stops the first
					// Lobby watcher from removing the object.
					app.IsLoadedCrossPromotion_OneGame = true;

                }, e =>
                {
					//이미지 로드 실패
					SelfDestroy();
					return;
                }).AddTo(gameObject);
			}).AddTo(gameObject);//ObservableWWW.Get
		}
		catch (System.Exception)
		{
			// If building or starting the request throws, the promotion is removed.
			SelfDestroy();
		}
      
		
		// Once the Lobby scene is current, an unloaded promotion is removed, so loading must
		// finish before the Lobby becomes current.
		this.UpdateAsObservable().Where(_ => app.CurrentScene == eScene.Lobby). 
			Where(x=>app.IsLoadedCrossPromotion_OneGame==false).
			Subscribe(_ =>
		{
			SelfDestroy();
		});

		// In the Lobby, the promotion is removed while the player's Tutorial value is 200 or less.
		this.UpdateAsObservable().Where(_ => app.CurrentScene == eScene.Lobby).
			Where(x=> app.UserProperty.Tutorial <=200).
			Subscribe(_ =>
		{
			SelfDestroy();
		});

		// In the Lobby, the promotion is removed while the more-games window is open.
		this.UpdateAsObservable().Where(_ => app.CurrentScene == eScene.Lobby).
			Where(x => app.CrossPromotionMoreWindow.MoreGameWindow.activeSelf).
			Subscribe(_ =>
		{
			SelfDestroy();
		});
    }

	/// <summary>
	/// A value of 0 makes the canvas scale by width on 18:9 wide screens; 1 makes it scale by
	/// height everywhere else. Showing also sets IsShowingCrossPromotion, which SelfDestroy clears.
	/// </summary>
	public void ShowAD()
	{
		if (PhoneInfo.ScreenType == eScreenType.Wide18_9)
		{
			SelfCanvasScaler.matchWidthOrHeight = 0;
		}
		else
		{
			SelfCanvasScaler.matchWidthOrHeight = 1;
		}
		App.Instance.IsShowingCrossPromotion = true;
		ImgParent.SetActive(true);
	}

	/// <summary>
	/// Going to the background removes the promotion, so it is not shown again after resuming.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			SelfDestroy();
		}
	}

	/// <summary>
	/// Several watchers can call this in the same frame; a repeat call only resets the same flags
	/// and asks Destroy again.
	/// </summary>
	public void SelfDestroy()
	{
		// IsShowingCrossPromotion is cleared only if ShowAD had made the image visible.
		if (ImgParent.activeSelf)
		{
			App.Instance.IsShowingCrossPromotion = false;
		}
		// Destroy takes effect at the end of the frame, so the object is deactivated first to hide
		// it and stop its Update stream at once.
		gameObject.SetActive(false);
		App.Instance.IsLoadedCrossPromotion_OneGame = false;
		Destroy(gameObject);
	}
}
