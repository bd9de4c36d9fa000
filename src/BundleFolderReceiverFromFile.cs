/*
 * Handles a folder rather than a bundle: resolves the path under StreamingAssets, reports it
 * through setPath and through the finish callback with a null bundle, and ends at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class BundleFolderReceiverFromFile : IBundleReceiver
{
    public BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }

    public IEnumerator Receive(string path, Action<string> setPath)
    {
        string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, path);
        setPath(filePath);
        OnLoadBundleFinished?.Invoke(null, filePath, AssetBundleTypes.Folder);
        yield break;
    }
}
