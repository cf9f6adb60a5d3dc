// Stand-in for the Lidgren.Network fork's INetRelay: a packet relay that a NetPeer sends through and
// reads from instead of its own socket (Lidgren is not here).
using System.Net;

namespace Lidgren.Network
{
    public interface INetRelay
    {
        /// <summary>Queues a packet for the peer mapped to target; returns the bytes taken.</summary>
        int SendData(byte[] data, int dataLen, IPEndPoint target, NetRelaySendType type);

        /// <summary>Size of the next received packet, or 0 when none is waiting.</summary>
        int IsDataAvailable();

        /// <summary>Takes the next received packet; sender is set to the endpoint it is mapped to.</summary>
        int ReadData(byte[] readBuffer, int readBufferSize, ref EndPoint sender);

        bool IsPeerUsingRelay(IPEndPoint sender);

        bool IsClient();

        void Shutdown();
    }
}
