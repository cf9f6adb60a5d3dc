using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.UI;
using WELLAVIO.Net;
using Xunit;

/// <summary>
/// A NetBehaviour of the tests: an RPC from a client to the server, one from the server to the
/// clients, and a value its owner writes.
/// </summary>
public class NetTestProbe : NetBehaviour
{
    [NetSend(-1, NetSendOwner.OWNER, NetSendFlags.NONE)]
    public NetVar<int> count = new NetVar<int>(0);

    /// <summary>The RPCs run here, as "argument from sender-ID".</summary>
    public readonly List<string> received = new List<string>();
    public NetPlayer lastSender;

    [NetRPC(false, NetRPCSecurity.OWNER, NetRPCSecurity.SERVER)]
    private void RPCToServer(NetPlayer sender, string text)
    {
        lastSender = sender;
        received.Add(text + " from " + sender.ID);
    }

    [NetRPC(false, NetRPCSecurity.SERVER, NetRPCSecurity.ALL)]
    private void RPCToClients(NetPlayer sender, int value)
    {
        lastSender = sender;
        received.Add(value + " from " + sender.ID);
    }
}

/// <summary>
/// The other machine of a network test, in this process: second copies of the game's assembly and
/// of the tests' in a collectible AssemblyLoadContext, so that it has its own NetSystem and
/// NetUnityRelay. The stand-ins (Stubs) are shared: one Runtime.Run steps both machines, and the
/// relay stand-in's allocations and drivers, which live in the stand-in's statics, serve both.
/// Its calls are NetTests' machine calls, run on its copy.
/// </summary>
internal sealed class OtherMachine : IDisposable
{
    private sealed class Context : AssemblyLoadContext
    {
        public Context() : base("OtherMachine", true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            foreach (Assembly own in new[] { typeof(Init).Assembly, typeof(NetTests).Assembly })
            {
                if (name.Name == own.GetName().Name)
                {
                    return LoadFromAssemblyPath(own.Location);
                }
            }
            return null;
        }
    }

    private readonly Context m_context = new Context();
    private readonly Type m_calls;

    public OtherMachine()
    {
        m_calls = m_context.LoadFromAssemblyName(typeof(NetTests).Assembly.GetName()).GetType(typeof(NetTests).FullName);
        Call(nameof(NetTests.Listen));
    }

    public object Call(string method, params object[] args)
    {
        return m_calls.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
    }

    public void Dispose()
    {
        Call(nameof(NetTests.Leave), "Test over");
        NetTests.Leave("Test over");
        m_context.Unload();
    }
}

public class NetTests
{
    // ----- The calls a machine makes, on this one or (by OtherMachine) on the other -----

    /// <summary>What the network told this machine, in order.</summary>
    private static readonly List<string> s_events = new List<string>();

    internal static void Listen()
    {
        s_events.Clear();
        NetSystem.OnPlayerConnected -= Connected;
        NetSystem.OnPlayerConnected += Connected;
        NetSystem.OnPlayerDisconnected -= Disconnected;
        NetSystem.OnPlayerDisconnected += Disconnected;
        NetSystem.OnDisconnected -= Left;
        NetSystem.OnDisconnected += Left;
    }

    private static void Connected(NetPlayer player) => s_events.Add("connected " + player.ID);

    private static void Disconnected(NetPlayer player) => s_events.Add("disconnected " + player.ID);

    private static void Left(string reason) => s_events.Add("left: " + reason);

    internal static string Events() => string.Join(", ", s_events);

    internal static string Join() => NetSystem.Join();

    internal static int PlayerCount() => NetSystem.PlayerCount;

    /// <summary>The probe, owned by the machine with the ID.</summary>
    internal static void AddProbe(int ownerID)
    {
        new GameObject("NetProbe").AddComponent<NetTestProbe>().Owner = NetSystem.GetPlayer((ushort)ownerID);
    }

    internal static void SendToServer(string text)
    {
        UnityEngine.Object.FindObjectOfType<NetTestProbe>().SendRPC("RPCToServer", NetRPCDelivery.RELIABLE_ORDERED, text);
    }

    internal static string Received() => string.Join(", ", UnityEngine.Object.FindObjectOfType<NetTestProbe>().received);

    internal static void SetCount(int value)
    {
        UnityEngine.Object.FindObjectOfType<NetTestProbe>().count.Value = value;
    }

    /// <summary>Hosts through the relay as the relay test screen's host button does.</summary>
    internal static void HostRelay()
    {
        new GameObject("RelayTestUI").AddComponent<UnityRelayTestUI>().UI_StartRelayServer();
    }

    internal static void EndGame(string reason) => NetSystem.OnDisconnect(reason);

    internal static string JoinCode() => NetUnityRelay.Instance != null ? NetUnityRelay.Instance.GetJoinCode() : "";

    /// <summary>Leaves the session, closes the relay and stops listening.</summary>
    internal static void Leave(string reason)
    {
        if (NetSystem.Status != NetSystemStatus.Disconnected)
        {
            NetSystem.OnDisconnect(reason);
        }
        NetUnityRelay.Destroy();
        NetSystem.OnPlayerConnected -= Connected;
        NetSystem.OnPlayerDisconnected -= Disconnected;
        NetSystem.OnDisconnected -= Left;
    }

    // ----- Helpers -----

    /// <summary>
    /// Runs frames until done, given the log so far, is true (packets take real time), at most
    /// five seconds; returns the log.
    /// </summary>
    private static string RunUntil(Func<string, bool> done)
    {
        string log = "";
        Stopwatch clock = Stopwatch.StartNew();
        while (!done(log) && clock.Elapsed.TotalSeconds < 5)
        {
            log += ModDataTests.Run(1);
        }
        Assert.True(done(log), log);
        return log;
    }

    private static string RunUntil(Func<bool> done) => RunUntil(log => done());

    /// <summary>
    /// Starts the game, points the server settings at this machine (a free port), hosts, and lets
    /// the other machine join; both have the probe, owned by the client.
    /// </summary>
    private static OtherMachine HostAndJoin()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        int port;
        using (UdpClient free = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            port = ((IPEndPoint)free.Client.LocalEndPoint).Port;
        }
        PlayerPrefs.SetString(NetSystem.SETTING_ADDRESS, "127.0.0.1");
        PlayerPrefs.SetInt(NetSystem.SETTING_PORT, port);
        Listen();
        Assert.Equal("", NetSystem.Host());

        OtherMachine client = new OtherMachine();
        try
        {
            Assert.Equal("", client.Call(nameof(Join)));
            RunUntil(() => NetSystem.PlayerCount == 2 && (int)client.Call(nameof(PlayerCount)) == 2);
        }
        catch
        {
            client.Dispose();
            throw;
        }
        AddProbe(1);
        client.Call(nameof(AddProbe), 1);
        return client;
    }

    // ----- Tests -----

    [Fact]
    public void AClientJoinsTheServerOverUdpAndBothSeeThePlayerConnect()
    {
        using (OtherMachine client = HostAndJoin())
        {
            Assert.Equal(NetSystemStatus.Hosting, NetSystem.Status);
            Assert.Equal(new IPEndPoint(IPAddress.Loopback, PlayerPrefs.GetInt(NetSystem.SETTING_PORT, 0)), NetGameServer.LocalEndPoint);
            Assert.Equal("connected 1", Events());
            Assert.Equal("connected 0", client.Call(nameof(Events)));
        }
    }

    [Fact]
    public void RPCsRunOnTheOtherSideWithTheirSender()
    {
        using (OtherMachine client = HostAndJoin())
        {
            NetTestProbe probe = UnityEngine.Object.FindObjectOfType<NetTestProbe>();
            client.Call(nameof(SendToServer), "hello");
            RunUntil(() => probe.received.Count == 1);
            Assert.Equal("hello from 1", probe.received[0]);
            Assert.Same(NetSystem.GetPlayer(1), probe.lastSender);

            probe.SendRPC("RPCToClients", NetRPCDelivery.RELIABLE_ORDERED, 42);
            RunUntil(() => (string)client.Call(nameof(Received)) == "42 from 0");
            Assert.Single(probe.received);
        }
    }

    [Fact]
    public void ANetVarSetByItsOwnerReachesTheServer()
    {
        using (OtherMachine client = HostAndJoin())
        {
            NetTestProbe probe = UnityEngine.Object.FindObjectOfType<NetTestProbe>();
            client.Call(nameof(SetCount), 7);
            RunUntil(() => probe.count.Value == 7);
        }
    }

    [Fact]
    public void TheServerRefusesRPCsAndValuesFromAClientThatDoesNotOwnTheObject()
    {
        using (OtherMachine client = HostAndJoin())
        {
            // The server takes the object back; the client has not heard of it yet.
            NetTestProbe probe = UnityEngine.Object.FindObjectOfType<NetTestProbe>();
            probe.Owner = null;
            client.Call(nameof(SendToServer), "hello");
            client.Call(nameof(SetCount), 7);
            RunUntil(log => log.Contains("may not send NetTestProbe.RPCToServer") && log.Contains("may not write NetTestProbe.count"));
            Assert.Empty(probe.received);
            Assert.Equal(0, probe.count.Value);
        }
    }

    [Fact]
    public void AClientThatLeavesRaisesTheDisconnectEvents()
    {
        using (OtherMachine client = HostAndJoin())
        {
            client.Call(nameof(Leave), "Left");
            RunUntil(() => Events() == "connected 1, disconnected 1");
            Assert.Equal(1, NetSystem.PlayerCount);
            Assert.Equal(NetSystemStatus.Hosting, NetSystem.Status);
            Assert.Equal("connected 0, disconnected 0, left: Left", client.Call(nameof(Events)));
        }
    }

    [Fact]
    public void AClientJoinsByTheRelaysJoinCodeOnTheRelayTestScreenAndLeavesWhenTheHostEndsTheGame()
    {
        StartTests.Start(Scenes.RelayTestScene, 2);
        using (OtherMachine host = new OtherMachine())
        {
            host.Call(nameof(HostRelay));
            string code = "";
            RunUntil(() => (code = (string)host.Call(nameof(JoinCode))) != "");

            Listen();
            GameObject.Find("JoinCodeInput").GetComponent<InputField>().text = code;
            UnityEngine.Object.FindObjectOfType<UnityRelayTestUI>().UI_JoinGameFromCode();
            string log = RunUntil(() => NetSystem.Status == NetSystemStatus.Connected && (string)host.Call(nameof(Events)) == "connected 1");
            Assert.Contains("JoinResult = True", log);
            Assert.DoesNotContain("Exception", log);
            Assert.Equal("connected 0", Events());
            Assert.Equal(2, NetSystem.PlayerCount);

            // The host's goodbye comes through the relay (the timeout would take 10 s and give
            // another reason); nothing goes over the client's socket to the host's loopback address.
            IPEndPoint hostEndPoint = NetUnityRelay.Instance.GetHostMappedEndpoint();
            Assert.True(IPAddress.IsLoopback(hostEndPoint.Address));
            using (UdpClient socket = new UdpClient(hostEndPoint))
            {
                host.Call(nameof(EndGame), "Host ended");
                RunUntil(() => Events() == "connected 0, disconnected 0, left: Host ended");
                Assert.Equal(0, socket.Available);
            }
        }
    }

    [Fact]
    public void AGameOfLocalAndAIPlayersIsItsOwnServerWithoutASocket()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        GameManager.ClearPlayers();
        GameManager.AddPlayer("Player 1", default(PlayerColor), false, true, BotDifficulty.Normal);
        GameManager.AddPlayer("AI 2", default(PlayerColor), true, true, BotDifficulty.Normal);
        GameManager.OpenScene("PirateMap_Scene");
        for (int i = 0; i < 100 && (GameManager.Board == null || GameManager.Board.BoardState != GameBoardState.PlayTurns); i++)
        {
            ModDataTests.Run(1);
        }

        Assert.Equal(GameBoardState.PlayTurns, GameManager.Board.BoardState);
        Assert.True(NetSystem.IsServer);
        Assert.False(NetSystem.IsConnected);
        Assert.True(NetGameServer.IsLocal);
        Assert.Null(NetGameServer.LocalEndPoint);
        Assert.Equal(1, NetSystem.PlayerCount);
        Assert.All(GameManager.Board.Players, p => Assert.Same(NetSystem.LocalPlayer, p.GamePlayer.NetOwner));
    }
}
