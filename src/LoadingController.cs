/*
 * Runs the loading scene. It plays a chain of splash screens while it loads the asset bundles and
 * one randomly chosen scene bundle, then switches to the first scene in that bundle. Start and
 * ShowSplash run as separate coroutines that meet through SplashIndex: Start waits until the last
 * splash has begun before moving on. OnSkip cuts the current splash's hold time short. The new
 * scene is loaded additively and the loading scene is unloaded afterward, with the loading scene's
 * event system turned off first.
 */
using CustomAttributes;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LoadingController : MonoBehaviour
{
    [System.Serializable]
    private struct SplashInfo
    {
        public CanvasGroup canvasGroup;
        public float fadingDuration;
        public float durration;
    }

    [SerializeField, Expand(false, false, "canvasGroup", "fadingDuration", "durration", "tryFinishLoading")]
    private List<SplashInfo> splashScreens;

	[SerializeField]
	private AssetBundleSettings assetsBundles;
	[SerializeField]
	private AssetBundleSettings scenesBundles;

	IEnumerator Start()
    {
		StartCoroutine(ShowSplash(0));

		AssetBundle sceneBundle = null;
		IBundleReceiver fileFolderReceiver = null;
		IBundleReceiver assetsReceiver = null;
		IBundleReceiver sceneReceiver = null;

		fileFolderReceiver = new BundleFolderReceiverFromFile();

		assetsReceiver = new BundleReceiverFromFile();

		sceneReceiver = new BundleSceneReceiverFromFile();
		// The callback captures the loaded bundle into sceneBundle, which later supplies the scene
		// paths.
		sceneReceiver.OnLoadBundleFinished = new BundleReceiverLoadFinishedDelegate((AssetBundle bundle, string path, AssetBundleTypes assetType) => { sceneBundle = bundle; });

		// The yields keep the order: all asset bundles finish loading through the folder and asset
		// receivers before the scene bundle starts.
		yield return AssetBundleTools.LoadBundles
		(
			assetsBundles.Infos,
			new IBundleReceiver[]
			{
				fileFolderReceiver,
				assetsReceiver,
			}
		);

		Debug.Log($"scenesBundles.Infos.Length={scenesBundles.Infos.Length} Path={scenesBundles.Infos[0].Path}");
		// Picks one scene bundle at random. The int overload of Random.Range excludes its maximum,
		// so with 3 infos the index is 0, 1 or 2.
		yield return AssetBundleTools.LoadBundle(scenesBundles.Infos[Random.Range(0, scenesBundles.Infos.Length)],
			new IBundleReceiver[]
			{
				fileFolderReceiver,
				sceneReceiver,
			}
		);

		// SplashIndex reaches Count - 1 when the last splash starts, not when it ends, so the
		// scene may load while the final splash is still showing. With 3 splashes this waits for
		// index 2.
		yield return new WaitUntil(() => SplashIndex >= splashScreens.Count - 1);

		// Disables and clears the loading scene's event system so that it is not active alongside
		// any event system in the scene loaded next.
		EventSystem.current.gameObject.SetActive(false);
		EventSystem.current = null;

		string[] scenePaths = sceneBundle.GetAllScenePaths();
		Debug.Log($"sceneBundle.isStreamedSceneAssetBundle={sceneBundle.isStreamedSceneAssetBundle} scenePaths.Length={scenePaths.Length}");
		for (int i = 0; i < scenePaths.Length; ++i)
		{
			Debug.Log($"scenePaths[{i}]='{scenePaths[i]}'");
		}

		// The scene is captured before the additive load so it can be unloaded once the new scene
		// is in.
		var activeScene = SceneManager.GetActiveScene();
		AsyncOperation load = SceneManager.LoadSceneAsync(scenePaths[0], LoadSceneMode.Additive);
		load.allowSceneActivation = true;
		yield return load;

		// Unloading after the additive load leaves the newly loaded scene in place.
		SceneManager.UnloadSceneAsync(activeScene);
	}
	
	/// <summary>
	/// OnSkip sets this flag, and each splash clears it as it starts, so one skip only affects the
	/// splash that is current.
	/// </summary>
	private bool SkipSplash
	{
		get;
        set;
	} = false;

	/// <summary>
	/// Stays -1 until the first splash starts; after that it holds the index of the splash started
	/// most recently.
	/// </summary>
	private int SplashIndex
	{
		get;
		set;
	} = -1;

	/// <summary>
	/// Fades the group in, holds it until its duration passes or a skip arrives, fades it out, then
	/// starts the next splash as a new coroutine. Both fades use fadingDuration, so with a fade of
	/// 0.5 and a duration of 2 an unskipped splash lasts about 3 seconds. A skip only shortens the
	/// hold; one that arrives during the fade-in ends the hold at once.
	/// </summary>
	private IEnumerator ShowSplash(int index)
    {
		SplashIndex = index;

		SkipSplash = false;

		SplashInfo splash = splashScreens[index];

		splash.canvasGroup.gameObject.SetActive(true);
		splash.canvasGroup.DOFade(1.0f, splash.fadingDuration);
		yield return new WaitForSeconds(splash.fadingDuration);

		float splashDuration = 0.0f;
		while (splashDuration < splash.durration && !SkipSplash)
        {
			splashDuration += Time.deltaTime;
			yield return null;
        }

		splash.canvasGroup.DOFade(0.0f, splash.fadingDuration);
		yield return new WaitForSeconds(splash.fadingDuration);
		splash.canvasGroup.gameObject.SetActive(false);

		if (index < splashScreens.Count - 1)
		{
			StartCoroutine(ShowSplash(index + 1));
		}
	}

	public void OnSkip()
	{
		SkipSplash = true;
	}
}
