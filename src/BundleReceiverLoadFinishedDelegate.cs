using UnityEngine;

/// <summary>
/// Called by a bundle receiver when its step is done; bundle is null for a resolved path only.
/// </summary>
public delegate void BundleReceiverLoadFinishedDelegate(AssetBundle bundle, string path, AssetBundleTypes assetType);
