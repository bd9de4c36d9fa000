/*
 * Counts, requests and disconnects pads; RequestPads calls onFinish when it is done.
 */
using System;

public interface IPadsService
{
    int PadsCount { get; }

    void DisconnectPad(int index);
    void RequestPads(int count, Action onFinish);
}
