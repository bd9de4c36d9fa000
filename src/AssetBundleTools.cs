using System.Collections;

public static class AssetBundleTools
{
    /// <summary>
    /// Loads the bundles one after another.
    /// </summary>
    public static IEnumerator LoadBundles(AssetBundleSettings.BundleInfo[] infos, IBundleReceiver[] receivers)
    {
        foreach (AssetBundleSettings.BundleInfo info in infos)
        {
            yield return LoadBundle(info, receivers);
        }
    }

    /// <summary>
    /// Runs the receivers in order on the bundle's path.
    /// </summary>
    public static IEnumerator LoadBundle(AssetBundleSettings.BundleInfo info, IBundleReceiver[] receivers)
    {
        string path = info.Path;
        foreach (IBundleReceiver receiver in receivers)
        {
            yield return receiver.Receive(path, x => path = x);
        }
    }
}
