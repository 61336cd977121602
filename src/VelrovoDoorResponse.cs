/*
 * Posts a shortened device id to a reward service on Start and reports the parsed count through
 * one of three callbacks, then hides the blocker and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class VelrovoDoorResponse : MonoBehaviour
{
	App App;
	const int velrovoGameID = 1279;

	public System.Action OnResponseNotYet = delegate () { };
	public System.Action<int> OnResponseReward = delegate (int rewardNum) { };
	public System.Action OnResponseError = delegate () { };

	void Awake()
	{
		App = App.Instance;
	}

	void Start ()
	{
		var uid = PhoneInfo.UID;
		// Uses the last 12 characters, so UID must be at least 12 characters long.
		var shortUID = uid.Substring(uid.Length - 12, 12);
		shortUID = shortUID.ToUpper();

		WWWForm form = new WWWForm();
		form.AddField("idx", shortUID);
		form.AddField("gameid", velrovoGameID);
		var www = new WWW("http://rewards.example:33364/VelrovoGameData/GameReward.aspx", form);
		StartCoroutine(WaitForRequest(www));
	}

	IEnumerator WaitForRequest(WWW www)
	{
		yield return www;

		int remainCount;
		// An error or a non-numeric body reports an error; zero or less means no reward yet.
		if (www.error == null && int.TryParse(www.text, out remainCount)) {
			if (remainCount <= 0) {
				OnResponseNotYet.Invoke();
			} else {
				OnResponseReward.Invoke(remainCount);
			}
		} else {
			OnResponseError.Invoke();
		}
		www.Dispose();
	    // Runs after every outcome, so the blocker is always hidden once the request finishes.
	    App.Blocker.SetActive(false);
		Destroy(gameObject);
	}
}
