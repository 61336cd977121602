using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

/// <summary>
/// One scene loaded beside the App scene, with its binder component. Unloading runs the loading
/// curtain in first, and leaves it loading until the next page raises its process to 1.
/// </summary>
public class SceneAsset<T> where T : Component
{
	string sceneName;

	public T Bind { get; private set; }

	public SceneAsset(string sceneName)
	{
		this.sceneName = sceneName;
	}

	public IObservable<Unit> GetLoadObservable()
	{
		return Observable.FromCoroutine(load);
	}

	public IObservable<Unit> GetUnloadObservable()
	{
		return Observable.FromCoroutine(unload);
	}

	IEnumerator load()
	{
		yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		Bind = UnityEngine.Object.FindObjectOfType<T>();
	}

	IEnumerator unload()
	{
		App app = App.Instance;
		yield return app.StartCoroutine(app.LoadingCurtain.LoadScreenFadeIn());

		yield return SceneManager.UnloadSceneAsync(sceneName);
		Bind = null;

		app.StartCoroutine(app.LoadingCurtain.Loading());
	}
}
