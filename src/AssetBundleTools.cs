/*
 * Loads bundles one after another by passing each path through every receiver in order. A receiver
 * may replace the path through the callback, and the next receiver gets the new value.
 */
using System.Collections;

public static class AssetBundleTools
{
    public static IEnumerator LoadBundles(AssetBundleSettings.BundleInfo[] infos, IBundleReceiver[] receivers)
    {
        foreach (AssetBundleSettings.BundleInfo info in infos)
        {
            yield return LoadBundle(info, receivers);
        }
    }

    public static IEnumerator LoadBundle(AssetBundleSettings.BundleInfo info, IBundleReceiver[] receivers)
    {
        string path = info.Path;
        foreach (IBundleReceiver receiver in receivers)
        {
            yield return receiver.Receive(path, x => path = x);
        }
    }
}
