/*
 * Gives access to the account, sign-in state and friends. Requests report back through handlers,
 * and Update takes the frame's time step.
 */
using System;
using System.Collections.Generic;

public interface IAccountService
{
    IAccount Account { get; }
    bool IsSignedIn { get; }
    bool HasNetworkServices { get; }

    void RequestAccount(bool networkServicesRequired, Action requestFinishHandler);
    void RequestFriends(Action<IEnumerable<IAccount>> requestFinishHandler);
    void Update(float deltaTime);

    event Action<bool, bool> OnSignedInStateChanged;
    event Action OnAccountChanged;
}
