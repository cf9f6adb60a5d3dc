// Stand-in for Unity.Networking.Transport.NetworkEvent (Unity Transport is not here).
namespace Unity.Networking.Transport
{
    public partial struct NetworkEvent
    {
        public enum Type : short
        {
            Empty = 0,
            Data,
            Connect,
            Disconnect,
        }
    }
}
