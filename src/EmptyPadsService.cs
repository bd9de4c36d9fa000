using System;

/// <summary>
/// Offline pads service: a request is granted at once and calls back; a disconnect lowers the
/// count.
/// </summary>
public sealed class EmptyPadsService : IPadsService
{
    public EmptyPadsService(int padsCount)
    {
        PadsCount = padsCount;
    }

    #region IPadsService

    public int PadsCount { get; private set; }

    /// <summary>
    /// An index outside the connected pads is ignored.
    /// </summary>
    public void DisconnectPad(int index)
    {
        if (index >= 0 && index < PadsCount)
        {
            PadsCount--;
        }
    }

    public void RequestPads(int count, Action onFinish)
    {
        PadsCount = count;
        onFinish?.Invoke();
    }

    #endregion
}
