/*
 * An account service that always holds an account named "Empty" and reports signed-in and network
 * flags fixed at construction. Its requests finish synchronously: RequestAccount calls its handler
 * at once, and RequestFriends passes null rather than an empty list, so callers must handle null.
 * This class declares the change events but never raises them.
 */
using System;
using System.Collections.Generic;

public sealed class EmptyAccountService : IAccountService
{
    public IAccount Account { get; private set; } = new DefaultAccount("Empty");

    public EmptyAccountService(bool isSignedIn, bool hasNetworkServices)
    {
        IsSignedIn = isSignedIn;
        HasNetworkServices = hasNetworkServices;
    }

    #region IAccountService

    public bool IsSignedIn { get; private set; }

    public bool HasNetworkServices { get; private set; }

    public void RequestAccount(bool networkServicesRequired, Action requestFinishHandler)
    {
        requestFinishHandler.Invoke();
    }

    public void RequestFriends(Action<IEnumerable<IAccount>> requestFinishHandler)
    {
        requestFinishHandler.Invoke(null);
    }

    public void Update(float deltaTime)
    {
    }

    #endregion

    public event Action<bool, bool> OnSignedInStateChanged;
    public event Action OnAccountChanged;
}
