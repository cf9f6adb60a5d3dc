/*
 * Connects a Lidgren-based game client or server to its peers through Unity Relay, using Unity
 * Transport drivers in place of direct UDP sockets. A single static instance lives on a persistent
 * GameObject and takes one of two roles. As host it allocates, binds, listens and publishes a join
 * code; as client it joins by code, binds, connects and waits for the Connect event. Each relay
 * connection is given a made-up loopback IPEndPoint, so the game layer can address peers by
 * endpoint while this class translates between endpoints and transport connections. Outgoing
 * packets wait in a send queue until Update flushes them, and incoming data is copied into a
 * receive queue that IsDataAvailable and ReadData drain. The expected order is Create, then
 * InitializeRelayInterface, then CreateRelayServer or ConnectWithJoinCode; Shutdown defers
 * teardown to the next Update.
 */
using UnityEngine;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;
using Unity.Networking.Transport;
using Unity.Networking.Transport.Relay;
using System.Net;
using Unity.Collections;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using Lidgren.Network;

public class NetUnityRelay : MonoBehaviour, INetRelay
{
    /// <summary>
    /// Completed by the Connect event in UpdateClient; ConnectWithJoinCode replaces it with a fresh
    /// source on each attempt, before the connect request is issued.
    /// </summary>
    System.Threading.Tasks.TaskCompletionSource<bool> m_isClientConnectedComplete = new System.Threading.Tasks.TaskCompletionSource<bool>();

    private static NetUnityRelay m_instance = null;
    public static NetUnityRelay Instance { get { return m_instance; } }
    /// <summary>
    /// Static, so the role survives re-creation of the instance; InternalCreate sets it, and
    /// Update, FlushSendQueue and InternalDestroy branch on it.
    /// </summary>
    private static bool m_isServer = false;

    /// <summary>
    /// Set by InternalCreate; until then Update pumps neither driver.
    /// </summary>
    private bool m_isInitialized = false;

    private bool m_isClientConnected = false;
    /// <summary>
    /// Blocks overlapping ConnectWithJoinCode calls; it is cleared only on the failure paths, so
    /// after a successful connect any later call on this instance reports Failure.
    /// </summary>
    private bool m_connectionInProgress = false;
    /// <summary>
    /// Set by Shutdown and acted on at the start of the next Update.
    /// </summary>
    private bool m_destroyQueued = false;
   
    private Allocation m_hostAllocation;
    private JoinAllocation m_clientAllocation;

    private NetworkDriver m_hostDriver;
    private NetworkDriver m_clientDriver;

    /// <summary>
    /// Keyed by the generated loopback endpoint; IPEndPoint compares by address and port, so an
    /// equal endpoint passed in by the game layer finds the entry.
    /// </summary>
    private Dictionary<System.Net.IPEndPoint, UnityRelayConnection> m_endPointMapping = new Dictionary<System.Net.IPEndPoint, UnityRelayConnection>();

    /// <summary>
    /// Entries whose connection has been reset to default are pruned at the start of the next
    /// UpdateHost.
    /// </summary>
    private List<UnityRelayConnection> m_hostConnections = new List<UnityRelayConnection>();
    private UnityRelayConnection m_clientConnection = new UnityRelayConnection();

   
    private string m_joinCode = "";

    /// <summary>
    /// On a client, the virtual endpoint that stands for the host; every packet received in
    /// UpdateClient is attributed to it.
    /// </summary>
    private IPEndPoint m_hostMappedEndpoint;
    public IPEndPoint GetHostMappedEndpoint()
    {
        return m_hostMappedEndpoint;
    }


    public string GetJoinCode()
    {
        return m_joinCode;
    }

    /// <summary>
    /// Joins the allocation, binds the client driver, issues the transport connect, then waits up
    /// to 20 seconds for UpdateClient to see the Connect event; each failing step clears the
    /// in-progress flag and reports Failure.
    /// </summary>
    public async Task ConnectWithJoinCode(string joinCode, UnityRelayResult callback)
    {
        if(m_connectionInProgress==false)
        {
            m_connectionInProgress = true;

            if (!await JoinGame(joinCode))
            {
                m_connectionInProgress = false;
                callback?.Invoke(UnityRelayResultType.Failure);
                return;
            }

            if (!BindPlayer())
            {
                m_connectionInProgress = false;
                callback?.Invoke(UnityRelayResultType.Failure);
                return;
            }

            // The timer starts, and the completion source is renewed, before the connect request,
            // so a Connect event from this attempt completes the source awaited below.
            Task timeout = Task.Delay(20000);
            m_isClientConnectedComplete = new System.Threading.Tasks.TaskCompletionSource<bool>();

            if (!ConnectPlayer())
            {
                m_connectionInProgress = false;
                callback?.Invoke(UnityRelayResultType.Failure);
                return;
            }

            Debug.LogError("Waiting for relay connect");
            // Either task may finish first; the flag check below separates a real connect from a
            // timeout, since only the Connect event sets the flag.
            await Task.WhenAny(m_isClientConnectedComplete.Task, timeout);

            if (m_isClientConnected==false)
            {
                m_connectionInProgress = false;
                callback?.Invoke(UnityRelayResultType.Failure);
                return;
            }

            // The callback runs before the endpoint mapping is created, so GetHostMappedEndpoint
            // called inside it still returns the previous value.
            callback?.Invoke(UnityRelayResultType.Success);

            WELLAVIO.Net.NetGameClient.SetRelayProvider(this);
            // Gives the host a virtual endpoint so FlushSendQueue can route the packets the game
            // addresses to it.
            m_hostMappedEndpoint = AddEndpointMapping(m_clientConnection);
        }
        else
        {
            // A connect already in progress is left untouched.
            callback?.Invoke(UnityRelayResultType.Failure);
        }

    }

    /// <summary>
    /// Called by Unity once per frame. A queued shutdown flushes pending sends before teardown;
    /// otherwise the driver for the current role is pumped.
    /// </summary>
    public void Update()
    {
         if(m_destroyQueued==true)
        {
            FlushSendQueue();
            Destroy();
            return;
        }

        if (m_isInitialized == true)
        {
            if (m_isServer == true)
                UpdateHost();
            else
                UpdateClient();
        }
    }

    /// <summary>
    /// Starts the game client on local port 14300, where an empty result string means success. It
    /// then maps the relay connection to a new virtual endpoint and points the game client's
    /// connect at that endpoint.
    /// </summary>
    public bool DoLidgrenConnect()
    {
        string res = WELLAVIO.Net.NetGameClient.Start(14300);
        if (res == "")
        {
            Debug.Log("DoGameConnect Success");
            WELLAVIO.Net.NetGameClient.SetRelayProvider(this);
            m_hostMappedEndpoint = AddEndpointMapping(m_clientConnection);
            if (!WELLAVIO.Net.NetGameClient.Connect(m_hostMappedEndpoint))
            {
                return false;
            }
        }
        else
        {
            Debug.Log("DoGameConnect Failure : " + res);
            return false;
        }
        return true;
    }


    /// <summary>
    /// A null or empty code fails before any service call; only RelayServiceException is caught, so
    /// other exceptions reach the caller of ConnectWithJoinCode.
    /// </summary>
    private async Task<bool> JoinGame(string joinCode)
    {
        if (string.IsNullOrEmpty(joinCode))
        {
            Debug.LogError("Please input a join code.");
            return false;
        }

        Debug.Log("Player - Joining host allocation using join code. Upon success");
        try
        {
            m_clientAllocation = await RelayService.Instance.JoinAllocationAsync(joinCode);
            Debug.Log("Player Allocation ID: " + m_clientAllocation.AllocationId);
            return true;
        }
        catch (RelayServiceException e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Configures a driver with the join allocation's relay data over UDP and binds it, treating a
    /// nonzero Bind result as failure. JoinGame must have stored m_clientAllocation first.
    /// </summary>
    private bool BindPlayer()
    {
        Debug.Log("Player - Binding to the Relay server using UTP.");

        var relayServerData = new RelayServerData(m_clientAllocation, "udp");

        NetworkSettings settings = new NetworkSettings();
        settings.WithRelayParameters(ref relayServerData);

        m_clientDriver = NetworkDriver.Create(settings);

        if (m_clientDriver.Bind(NetworkEndPoint.AnyIpv4) != 0)
        {
            Debug.LogError("Player client failed to bind");
            return false;
        }

        Debug.Log("Player client bound to Relay server");
        return true;
    }

    /// <summary>
    /// Connect without an endpoint targets the relay server set up in BindPlayer. True here only
    /// means the request was issued; the outcome arrives later as a Connect or Disconnect event in
    /// UpdateClient.
    /// </summary>
    public bool ConnectPlayer()
    {
        Debug.Log("Player - Connecting to Host's client.");
        try
        {
            m_clientConnection.connection = m_clientDriver.Connect();
        }
        catch (RelayServiceException e)
        {
            Debug.LogException(e);
            return false;
        }
        catch (InvalidOperationException e)
        {
            Debug.LogException(e);
            return false;
        }

        Debug.Log("ConnectPlayer = true");
        return true;
    }

    /// <summary>
    /// Each frame it runs the driver update, prunes dead entries, accepts new connections, sends
    /// queued packets, then reads events connection by connection.
    /// </summary>
    private void UpdateHost()
    {
        if (!m_hostDriver.IsCreated || !m_hostDriver.Bound)
            return;

        // Completing the scheduled job at once makes the accepts and events from this update
        // visible to the code below.
        m_hostDriver.ScheduleUpdate().Complete();
        
        // Decrementing i after RemoveAt re-examines the element that shifted into the slot; with
        // three entries and index 1 removed, the old index 2 is checked as the new index 1.
        for (int i = 0; i < m_hostConnections.Count; i++)
        {
            if (!m_hostConnections[i].connection.IsCreated)
            {
                Debug.Log("Stale connection removed");
                RemoveEndpointMapping(m_hostConnections[i]);
                m_hostConnections.RemoveAt(i);
                --i;
            }
        }

        // Accept incoming connections

        NetworkConnection c;
        // Accept returns a default connection when nothing is pending; each accepted connection
        // gets its own virtual endpoint.
        while ((c = m_hostDriver.Accept()) != default(NetworkConnection))
        {
            Debug.LogError("Accepted an incoming connection.");
            UnityRelayConnection uc = new UnityRelayConnection(c);
            m_hostConnections.Add(uc);
            AddEndpointMapping(uc);
        }

        FlushSendQueue();

        for (int i = 0; i < m_hostConnections.Count; i++)
        {
            NetworkEvent.Type cmd;
            while ((cmd = m_hostDriver.PopEventForConnection(m_hostConnections[i].connection,out DataStreamReader stream)) != NetworkEvent.Type.Empty)
            {
                if (cmd == NetworkEvent.Type.Data)
                {
                    uint number = (uint)stream.Length;
                    NativeArray<byte> bytes = new NativeArray<byte>((int)number, Allocator.Temp);
                    stream.ReadBytes(bytes);

                    // Reverse lookup by transport InternalId across every mapping; if more than
                    // one matches, the last one visited is used.
                    System.Net.IPEndPoint sender = null;
                    foreach( var item in m_endPointMapping)
                    {
                        if(item.Value.connection.InternalId == m_hostConnections[i].connection.InternalId)
                        {
                            sender = item.Key;
                        }
                    }

                    if(sender==null)
                    { 
                        Debug.LogError(string.Format("Failed finding sender mapping for {0} bytes message", number));
                    }

                    // Zero-length payloads and packets with no mapped sender are not queued, but
                    // the temporary buffer is still released.
                    if (number > 0 && sender != null)
                    {
                        byte[] data = new byte[(int)number];
                        bytes.CopyTo(data);
                        QueuedPacket p = new QueuedPacket
                        {
                            data = data,
                            lengthInBytes = number,
                            target = sender
                        };

                        // IsDataAvailable and ReadData take the same lock on this queue.
                        lock (m_recieveQueue)
                        {
                            m_recieveQueue.Enqueue(p);
                        }
                    }
                    bytes.Dispose();
                }
                else if (cmd == NetworkEvent.Type.Disconnect)
                {
                    Debug.Log("Server received disconnect from client");
                    // The mapping is removed at once, and resetting the connection to default lets
                    // the prune loop of the next UpdateHost drop the list entry.
                    RemoveEndpointMapping(m_hostConnections[i]);
                    m_hostConnections[i].connection = default(NetworkConnection);
                }
            }
        }
    }


    /// <summary>
    /// Same pump as on the host side, but for the single connection to the host, which also
    /// delivers the Connect event that ends the wait in ConnectWithJoinCode.
    /// </summary>
    private void UpdateClient()
    {
        if (!m_clientDriver.IsCreated || !m_clientDriver.Bound)
            return;

        m_clientDriver.ScheduleUpdate().Complete();

        FlushSendQueue();

        NetworkEvent.Type cmd;
        while ((cmd = m_clientConnection.connection.PopEvent(m_clientDriver, out DataStreamReader stream)) != NetworkEvent.Type.Empty)
        {
            if (cmd == NetworkEvent.Type.Data)
            {
                uint number = (uint)stream.Length;
                NativeArray<byte> bytes = new NativeArray<byte>((int)number, Allocator.Temp);
                stream.ReadBytes(bytes);

                // This stays null until ConnectWithJoinCode or DoLidgrenConnect sets the host
                // endpoint, and data arriving before then is dropped by the check below.
                System.Net.IPEndPoint sender = m_hostMappedEndpoint;

                if (number > 0 && sender != null)
                {

                    byte[] data = new byte[(int)number];
                    bytes.CopyTo(data);
                    QueuedPacket p = new QueuedPacket
                    {
                        data = data,
                        lengthInBytes = number,
                        target = sender
                    };

                    lock (m_recieveQueue)
                    {
                        m_recieveQueue.Enqueue(p);
                    }
                }
                bytes.Dispose();
            }
            else if (cmd == NetworkEvent.Type.Connect)
            {
                // Sets the flag checked after the wait and completes the source awaited in
                // ConnectWithJoinCode.
                m_isClientConnected = true;
                m_isClientConnectedComplete.SetResult(true);
                Debug.Log("Player connected to the Host");
            }
            else if (cmd == NetworkEvent.Type.Disconnect)
            {                
                m_isClientConnected = false;
                Debug.Log("Player got disconnected from the Host");               
                // RemoveEndpointMapping keys on the stored virtual endpoint, so clearing the
                // transport connection first does not affect the removal.
                m_clientConnection.connection = default(NetworkConnection);
                RemoveEndpointMapping(m_clientConnection);
            }
        }
    }

    /// <summary>
    /// Returns a value in [min, max - 1]. For min 1 and max 0xFFFFFF the result, shifted past the low
    /// byte 127, is an address in 127.0.0.0/8 (on this machine) that IPEndPoint(long) accepts. The remainder
    /// is never long.MinValue, so Math.Abs cannot overflow.
    /// </summary>
    private long LongRandom(long min, long max)
    {
        byte[] buf = new byte[8];
        m_rand.NextBytes(buf);
        long longRand = BitConverter.ToInt64(buf, 0);
        return (Math.Abs(longRand % (max - min)) + min);
    }

    /// <summary>
    /// Builds the address from a random value in [1, 0xFFFFFE], shifted left one byte, with 127 in
    /// the low byte. For a random value of 0x000102 the long is 0x0001027F, which IPEndPoint reads
    /// low byte first as 127.2.1.0. The port is always 12345, so peers differ only by address.
    /// </summary>
    private IPEndPoint AddEndpointMapping(UnityRelayConnection mappedConnection)
    {
        Debug.Log("Adding endpoint mapping id = " + mappedConnection.connection.InternalId);
        IPEndPoint mappedPoint = new IPEndPoint(LongRandom(1, 0xFFFFFF) << 8 | 127, 12345);

        // Stored on the connection so RemoveEndpointMapping can find the key later.
        mappedConnection.virtualEndPoint = mappedPoint;
        Debug.Log("Generated endpoint = " + mappedPoint.ToString());

        // If the random address is already taken, the new connection replaces the earlier mapping.
        if (!m_endPointMapping.ContainsKey(mappedPoint))
        {
            m_endPointMapping.Add(mappedPoint, mappedConnection);
        }
        else
        {
            m_endPointMapping[mappedPoint] = mappedConnection;
        }

        return mappedPoint;
    }

    /// <summary>
    /// Does nothing when the connection's endpoint has no mapping.
    /// </summary>
    private void RemoveEndpointMapping(UnityRelayConnection mappedConnection)
    {
        Debug.Log("Removing endpoint mapping id = " + mappedConnection.virtualEndPoint);

        if (m_endPointMapping.ContainsKey(mappedConnection.virtualEndPoint))
        {
            m_endPointMapping.Remove(mappedConnection.virtualEndPoint);
        }
    }

    /// <summary>
    /// Any existing instance is torn down immediately, not through the Update queue, before a fresh
    /// persistent GameObject is created.
    /// </summary>
    public static void Create(bool server)
    {
        Debug.Log("Creating NetUnityRelay, server=" + server);
        if (m_instance != null)
        {
            Destroy();
        }

        GameObject go = new GameObject("NetUnityRelay");
        DontDestroyOnLoad(go);

        m_instance = go.AddComponent < NetUnityRelay >();
        m_instance.InternalCreate(server);
    }

   /// <summary>
   /// No driver exists yet at this point; the pumps in Update return early until a driver is
   /// created and bound.
   /// </summary>
   private void InternalCreate(bool server)
    {
        m_isServer = server;

        if (m_isInitialized == false)
        {
            m_isInitialized = true;
        }
    }

    public async Task InitializeRelayInterface(UnityRelayResult callback)
    {
        await SignInAnonymouslyAsync(callback);       
    }

    public async Task CreateRelayServer(UnityRelayResult callback)
    {
        if (m_isServer == false)
        {
            callback?.Invoke(UnityRelayResultType.Failure);
            return;
        }

        if (await AllocateRelayServer(callback))
        {
            if (BindHostToRelayServer())
            {
                if (await AcquireJoinCode())
                {
                    WELLAVIO.Net.NetGameServer.SetRelayProvider(this);
                    callback?.Invoke(UnityRelayResultType.Success);
                    return;
                }
            }
        }

        callback?.Invoke(UnityRelayResultType.Failure);
    }

   
    /// <summary>
    /// Sign-in is skipped when a session already exists, and both paths report Success; only
    /// authentication and request failures are caught and reported as Failure.
    /// </summary>
    private async Task SignInAnonymouslyAsync(UnityRelayResult callback)
    {
        try
        {
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                await AuthenticationService.Instance.SignInAnonymouslyAsync();
                Debug.Log("Sign in anonymously succeeded!");
            }
            else
            {
                Debug.Log("already signed in");
            }
            
            Debug.Log("PlayerID: " + AuthenticationService.Instance.PlayerId);

            callback?.Invoke(UnityRelayResultType.Success);
            return;
        }
        catch (AuthenticationException ex)
        {
            Debug.LogException(ex);
            callback?.Invoke(UnityRelayResultType.Failure);
            return;
        }
        catch (RequestFailedException ex)
        {
            Debug.LogException(ex);
            callback?.Invoke(UnityRelayResultType.Failure);
            return;
        }
    }

    /// <summary>
    /// Requests an allocation for up to eight peers in the default region. Any exception is logged
    /// and reported through the callback before false is returned.
    /// </summary>
    private async Task<bool> AllocateRelayServer(UnityRelayResult callback)
    {
        Debug.Log("Host - Creating an allocation. Upon success, I have 10 seconds to BIND to the Relay server that I've allocated.");

        // Important: Once the allocation is created, you have ten seconds to BIND, else the allocation times out.
        int maxConnections = 8;

        string region = null;         //Optional region parameter, null=default

        try
        {
            m_hostAllocation = await RelayService.Instance.CreateAllocationAsync(maxConnections, region);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            callback?.Invoke(UnityRelayResultType.Failure);
            return false;
        }

        Debug.Log($"Host Allocation ID: {m_hostAllocation.AllocationId}, region: {m_hostAllocation.Region}");

        // A new allocation starts with an empty connection list.
        m_hostConnections = new List<UnityRelayConnection>();
        return true;
    }

  

    /// <summary>
    /// Both Bind and Listen must return 0; CreateRelayServer calls this right after allocation to
    /// stay within the bind window.
    /// </summary>
    private bool BindHostToRelayServer()
    {
        Debug.Log("Host - Binding to the Relay server using UTP.");

        var relayServerData = new RelayServerData(m_hostAllocation, "udp");

        NetworkSettings settings = new NetworkSettings();
        settings.WithRelayParameters(ref relayServerData);

        m_hostDriver = NetworkDriver.Create(settings);

        if (m_hostDriver.Bind(NetworkEndPoint.AnyIpv4) != 0)
        {
            Debug.LogError("Host client failed to bind");
            return false;
        }
        if (m_hostDriver.Listen() != 0)
        {
            Debug.LogError("Host client failed to listen");
            return false;
        }

        Debug.Log("Host client bound to Relay server");
        return true;
    }

    /// <summary>
    /// Clients pass this join code to ConnectWithJoinCode; only RelayServiceException is caught
    /// here.
    /// </summary>
    private async Task<bool> AcquireJoinCode()
    {
        Debug.Log("Host - Getting a join code for my allocation");
        try
        {
            m_joinCode = await RelayService.Instance.GetJoinCodeAsync(m_hostAllocation.AllocationId);
            Debug.Log("Host - Got join code: " + m_joinCode);
            return true;

        }
        catch (RelayServiceException e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Immediate teardown; Shutdown is the deferred path that flushes pending sends first.
    /// </summary>
    public static void Destroy()
    {
        if(m_instance!=null)
        { 
            Debug.Log("NetUnityRelay : Destroy");
            m_instance.InternalDestroy();
            m_instance = null;
        }
    }

    /// <summary>
    /// The game client and server are detached first, so nothing routes through this instance while
    /// the role's connections close and its driver is disposed.
    /// </summary>
    private void InternalDestroy()
    {
        WELLAVIO.Net.NetGameClient.SetRelayProvider(null);
        WELLAVIO.Net.NetGameServer.SetRelayProvider(null);

        if (m_isServer == true)
        {
            DisconnectServer();
            m_hostDriver.Dispose();
        }
        else
        {
            DisconnectClient();
            m_clientDriver.Dispose();
        }

        // Unity destroys the GameObject at the end of the frame.
        Destroy(gameObject);
    }
   
    /// <summary>
    /// With no connections it returns before the driver check; otherwise each live connection is
    /// disconnected and every entry is reset to default.
    /// </summary>
    private void DisconnectServer()
    {
        if (m_hostConnections.Count == 0)
        {
            Debug.LogError("No players connected to disconnect.");
            return;
        }

        if (m_hostDriver.IsCreated == false)
            return;

        for (int i = 0; i < m_hostConnections.Count; i++)
        {
            if (m_hostConnections[i].connection.IsCreated)
            {
                m_hostDriver.Disconnect(m_hostConnections[i].connection);
            }
            m_hostConnections[i].connection = default(NetworkConnection);
        }
    }

    /// <summary>
    /// Closes the connection to the host if one exists and leaves it reset to default.
    /// </summary>
    public void DisconnectClient()
    {
        if (m_clientDriver.IsCreated == false)
            return;


        if (m_clientConnection.connection.IsCreated)
        {
            m_clientDriver.Disconnect(m_clientConnection.connection);
        }
        m_clientConnection.connection = default(NetworkConnection);
    }

    private readonly ulong mask = 0xFFFFFFFE;
    /// <summary>
    /// Random source for LongRandom.
    /// </summary>
    private System.Random m_rand = new System.Random();

    /// <summary>
    /// In the send queue, target is the destination endpoint; in the receive queue, it holds the
    /// sender's virtual endpoint.
    /// </summary>
    struct QueuedPacket
    {
        public byte[] data;
        public uint lengthInBytes;
        public IPEndPoint target;
    }


    Queue<QueuedPacket> m_sendQueue = new Queue<QueuedPacket>();
    Queue<QueuedPacket> m_recieveQueue = new Queue<QueuedPacket>();


    /// <summary>
    /// Copies the first dataLen bytes so the caller can reuse its buffer, queues them for the next
    /// flush, and returns dataLen without waiting for the send itself.
    /// </summary>
    public int SendData(byte[] data, int dataLen, IPEndPoint target, Lidgren.Network.NetRelaySendType type)
    {
         byte[] outData = new byte[dataLen];
         System.Array.Copy(data, outData, dataLen);

         QueuedPacket p = new QueuedPacket
        {
            data = outData,
            lengthInBytes = (uint)dataLen,
            target = target
        };

        lock (m_sendQueue)
        {
            m_sendQueue.Enqueue(p);
        }

        return dataLen;
    }

    /// <summary>
    /// Holds the send lock for the whole drain; a packet whose target has no mapping, or whose send
    /// fails, is logged and discarded without retry.
    /// </summary>
    private void FlushSendQueue()
    {
        lock (m_sendQueue)
        {
            while (m_sendQueue.Count > 0)
            {
                QueuedPacket p = m_sendQueue.Dequeue();

                UnityRelayConnection uc;
                if (m_endPointMapping.TryGetValue(p.target, out uc))
                {
                    bool res = false;
                    if (m_isServer)
                    {
                        res = SendDataInternal(uc, ref m_hostDriver, p.data, (int)p.lengthInBytes);
                    }
                    else
                    {
                        res = SendDataInternal(uc, ref m_clientDriver, p.data, (int)p.lengthInBytes);
                    }

                    if (res == false)
                    {
                        Debug.LogError("NetUnityRelay : SendData failure");
                    }
                }
                else
                {
                    Debug.LogError("no connection for net end point exists");
                }
            }
        }
    }

    /// <summary>
    /// Writes one packet between BeginSend and EndSend; returns false if the connection or driver
    /// is not ready, or if BeginSend reports an error.
    /// </summary>
    private bool SendDataInternal(UnityRelayConnection mappedConnection, ref NetworkDriver driver, byte[] data, int dataLen)
    {
        if (mappedConnection.connection.IsCreated == false)
        {
            Debug.LogError("FAIL connection not created?");
            return false;
        }

        if (driver.IsCreated && driver.Bound)
        {
            int err = driver.BeginSend(mappedConnection.connection, out DataStreamWriter writer);
            if (err == (int)Unity.Networking.Transport.Error.StatusCode.Success)
            {
                NativeArray<byte> a = new NativeArray<byte>(dataLen, Allocator.TempJob);
                ArraySegment<byte> bs = new ArraySegment<byte>(data,0,dataLen);

                // CopyFrom needs equal lengths, which holds because SendData allocates the packet
                // array with exactly dataLen bytes.
                a.CopyFrom(bs.Array);             
                writer.WriteBytes(a);

                driver.EndSend(writer);
                a.Dispose();
                return true;
            }
            else
            {
                Debug.LogError(string.Format("FAIL Begin {0}",err));
            }
        }
        else { 
            Debug.LogError("FAIL driver is not created or not bound");
        }
        return false;
    }

    /// <summary>
    /// Returns the byte length of the next queued packet, not the packet count; zero-length packets
    /// are never queued, so 0 always means the queue is empty.
    /// </summary>
    public int IsDataAvailable()
    {
        lock (m_recieveQueue)
        {
            if (m_recieveQueue.Count > 0)
            {
                QueuedPacket p = m_recieveQueue.Peek();
                return (int)p.lengthInBytes;
            }
        }

        return 0;
    }

    /// <summary>
    /// Dequeues one packet into readBuffer and sets sender to its virtual endpoint; readBuffer must
    /// hold at least the length IsDataAvailable reported, or Array.Copy throws.
    /// </summary>
    public int ReadData(byte[] readBuffer, int readBufferSize, ref System.Net.EndPoint sender)
    {
        lock (m_recieveQueue)
        {
            if (m_recieveQueue.Count > 0)
            {
                QueuedPacket p = m_recieveQueue.Dequeue();
                System.Array.Copy(p.data, readBuffer, p.lengthInBytes);
                sender = p.target;

                return (int)p.lengthInBytes;
            }
        }
        return 0;
    }

    /// <summary>
    /// True for any endpoint that currently maps to a relay connection.
    /// </summary>
    public bool IsPeerUsingRelay(IPEndPoint sender)
    {
        bool isKey = m_endPointMapping.ContainsKey(sender);
        return isKey;
    }

    public bool IsClient()
    {
        return !m_isServer;
    }

    /// <summary>
    /// Teardown waits for the next Update so that queued sends are flushed first.
    /// </summary>
    public void Shutdown()
    {
        m_destroyQueued = true;
        Debug.Log("NetUnityRelay shutdown called");
    }
}
