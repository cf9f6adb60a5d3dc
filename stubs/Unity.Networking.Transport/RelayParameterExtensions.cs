// Stand-in for Unity.Networking.Transport.Relay.RelayParameterExtensions (Unity Transport is not here).
namespace Unity.Networking.Transport.Relay
{
    public static partial class RelayParameterExtensions
    {
        /// <summary>
        /// relayConnectionTimeMS is ignored here, unlike Unity Transport, which uses it as the
        /// relay connection timeout.
        /// </summary>
        public static ref NetworkSettings WithRelayParameters(ref this NetworkSettings settings, ref RelayServerData serverData, int relayConnectionTimeMS = 9000)
        {
            settings.m_HasRelay = true;
            settings.m_Relay = serverData;
            return ref settings;
        }
    }
}
