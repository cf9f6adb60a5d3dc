// Stand-in for the Lidgren.Network fork's NetRelaySendType, how a packet handed to a relay is to be sent (Lidgren is not here).
namespace Lidgren.Network
{
    public enum NetRelaySendType
    {
        Unreliable = 0,
        Reliable = 1,
    }
}
