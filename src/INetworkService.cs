/*
 * Network and Wi-Fi state, updated with a time step; a change raises an event.
 */
using System;

public interface INetworkService
{
    bool IsNetworkAvailable { get; }
    bool IsNetworkWifi { get; }

    void Update(float deltaTime);

    event Action<bool> OnNetworkStateChanged;
}
