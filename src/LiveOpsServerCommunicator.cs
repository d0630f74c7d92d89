using System;
using Norbevex.Foundation.Base;

/// <summary>
/// Asks whether live ops are on. onSuccess gets the flag and the live-ops end date.
/// </summary>
public interface LiveOpsServerCommunicator : Service
{
    void CheckAvailability(Action<bool, DateTime> onSuccess, Action onFailure);
}
