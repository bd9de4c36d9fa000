/*
 * A network service whose availability and Wi-Fi flags are fixed at construction; Update does
 * nothing and this class never raises OnNetworkStateChanged, so the reported state never changes.
 */
using System;

public class EmptyNetworkService : INetworkService
{
    public EmptyNetworkService(bool isNetworkAvailable, bool isNetworkWifi)
    {
        IsNetworkAvailable = isNetworkAvailable;
        IsNetworkWifi = isNetworkWifi;
    }

    #region INetworkService

    public bool IsNetworkAvailable { get; private set; }

    public bool IsNetworkWifi { get; private set; }

    public void Update(float deltaTime)
    {
    }

    #endregion

    public event Action<bool> OnNetworkStateChanged;
}
