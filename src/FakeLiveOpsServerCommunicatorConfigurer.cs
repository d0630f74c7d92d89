/*
 * Asset that registers under FakeLiveOpsServerCommunicator. In Configure it copies the
 * availability answer, the active flag, the end date and the delay onto that communicator.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

/// <summary>
/// Chooses the fake live-ops server (useFakeServer, read by Main) and sets what it answers.
/// </summary>
public class FakeLiveOpsServerCommunicatorConfigurer : ScriptableConfiguration, Configurer<FakeLiveOpsServerCommunicator>
{
    /// <summary>
    /// Configure does not copy this flag to the communicator, so it exists only on this asset.
    /// </summary>
    public bool useFakeServer;
    public FakeLiveOpsServerCommunicator.RequestResult availabilityRequestResult;
    public bool isLiveOpsActive;
    public UDateTime endOfLiveOpsDateTime;
    public float communicationDelay;

    public void Configure(FakeLiveOpsServerCommunicator entity)
    {
        entity.availabilityRequestResult = availabilityRequestResult;
        entity.isLiveOpsActive = isLiveOpsActive;
        entity.endOfLiveOpsDateTime = endOfLiveOpsDateTime;
        entity.communicationDelay = communicationDelay;
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<FakeLiveOpsServerCommunicator>(this);
    }
}
