using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

namespace Norbevex.Foundation.Base.SplitTesting
{
    /// <summary>
    /// Chooses the fake split-test server (useFakeServer, read by Main) and sets what it answers.
    /// </summary>
    public class FakeServerCommunicationManagerConfigurer : ScriptableConfiguration, Configurer<FakeSplitTestServerCommunicator>
    {
        public bool useFakeServer;
        public bool isServerAvailable;
        public int cohortId;

        public void Configure(FakeSplitTestServerCommunicator entity)
        {
            entity.isServerAvailable = isServerAvailable;
            entity.cohortId = cohortId;
        }

        public override void RegisterSelf(ConfigurationManager manager)
        {
            manager.Register<FakeSplitTestServerCommunicator>(this);
        }
    }
}
