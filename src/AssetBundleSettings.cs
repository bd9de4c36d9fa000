/*
 * A settings asset listing bundle paths in order, which AssetBundleTools.LoadBundles walks one
 * entry at a time.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "AssetBundleSettings", menuName = "Settings/AssetBundleSettings")]
public class AssetBundleSettings : ScriptableObject
{
    [Serializable]
    public class BundleInfo
    {
        [SerializeField] private string path;

        public string Path => path;
    }

    [SerializeField] private BundleInfo[] infos;

    public BundleInfo[] Infos => infos;
}
