using System;
using System.Collections;

/// <summary>One step of loading a bundle; receivers run in order, each on the path the previous one passed on.</summary>
public interface IBundleReceiver
{
    BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }

    IEnumerator Receive(string path, Action<string> setPath);
}
