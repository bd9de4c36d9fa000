using System;
using UnityEngine;

/// <summary>
/// A list of bundle files, with paths relative to the streaming assets folder.
/// </summary>
[CreateAssetMenu(fileName = "AssetBundleSettings", menuName = "Settings/AssetBundleSettings")]
public class AssetBundleSettings : ScriptableObject
{
    [Serializable]
    public class BundleInfo
    {
        [SerializeField]
        private string path;

        public string Path => path;
    }

    [SerializeField]
    private BundleInfo[] infos;

    public BundleInfo[] Infos => infos;
}
