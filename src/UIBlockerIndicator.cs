/*
 * Turns a loading indicator while enabled, rotating it minus 30 degrees around z each time more
 * than 0.05 seconds have accumulated.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public class UIBlockerIndicator : MonoBehaviour
{
	public RectTransform Indicator;

	IDisposable canceler;

	void OnEnable()
	{
		Indicator.localRotation = Quaternion.Euler(Vector3.zero);
		var elapsed = 0f;
		canceler = this.UpdateAsObservable()
			.Subscribe(_=>
			{
				elapsed += Time.deltaTime;
				if (elapsed > 0.05f)
				{
					var quaternion = Indicator.localRotation;
					var evarz = quaternion.eulerAngles;
					evarz.z -= 30f;
					Indicator.localRotation = Quaternion.Euler(evarz);
					elapsed = 0f;
				}
			});
	}

	void OnDisable()
	{
		// Disposing the per-frame subscription stops rotation; OnEnable starts a new one from zero
		// rotation.
		canceler.Dispose();
	}
}
