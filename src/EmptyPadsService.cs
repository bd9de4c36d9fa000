using System;

/// <summary>Offline pads service: a request is granted at once; a disconnect of a connected pad lowers the count.</summary>
public sealed class EmptyPadsService : IPadsService
{
    public EmptyPadsService(int padsCount)
    {
        PadsCount = padsCount;
    }

    public int PadsCount { get; private set; }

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
}
