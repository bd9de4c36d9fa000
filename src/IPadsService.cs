using System;

/// <summary>
/// Gamepads connected for the players.
/// </summary>
public interface IPadsService
{
    int PadsCount { get; }

    void DisconnectPad(int index);
    void RequestPads(int count, Action onFinish);
}
