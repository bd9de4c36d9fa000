using System;
using System.Collections;

/// <summary>
/// One step of loading a bundle. Receivers run in order; each gets the path the previous one
/// passed on.
/// </summary>
public interface IBundleReceiver
{
    BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }

    /// <summary>
    /// Coroutine of this step; may call setPath to change the path the next receiver gets.
    /// </summary>
    IEnumerator Receive(string path, Action<string> setPath);
}
