/*
 * Loads an asset bundle from a file asynchronously and reports it, with its kind, through
 * OnLoadBundleFinished. A bundle that fails to load, or whose scene-or-asset kind does not match
 * BundleType, is logged and not reported.
 */
using System;
using System.Collections;
using UnityEngine;

public class BundleReceiverFromFile : IBundleReceiver
{
    public BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }

    protected virtual AssetBundleTypes BundleType => AssetBundleTypes.Assets;

    public IEnumerator Receive(string path, Action<string> setPath)
    {
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
        yield return request;

        AssetBundle bundle = request.assetBundle;
        if (bundle == null || bundle.isStreamedSceneAssetBundle != (BundleType == AssetBundleTypes.Scenes))
        {
            Debug.LogError($"Failed to load {BundleType} bundle '{path}'");
            yield break;
        }

        OnLoadBundleFinished?.Invoke(bundle, path, BundleType);
    }
}
