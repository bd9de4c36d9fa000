/*
 * Callback shape for a finished bundle receive: the bundle, its path and its kind.
 */
using UnityEngine;

public delegate void BundleReceiverLoadFinishedDelegate(AssetBundle bundle, string path, AssetBundleTypes assetType);
