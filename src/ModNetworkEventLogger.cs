/*
 * Captures diagnostic snapshots of mod events as they are relayed, received, triggered and run,
 * for a debug log view. Each ModNetworkEventLog copies the event's type, seed and origin flag, and
 * at construction resolves readable names and network ids for the event's source and receiver. It
 * also stamps the frame and local time. ModNetworkEventLogger.AddLog builds such an entry and
 * hands it to a shared generic logger, but only in builds that define DEBUG_LOG_MOD.
 */
using UnityEngine;
using System;
using ModSystem.Logic;

public readonly struct ModNetworkEventLog
{
    private readonly ModEventType m_eventType;
    private readonly string m_source;
    private readonly string m_receiver;
    private readonly DateTime m_time;
    private readonly int m_seed;
    private readonly int m_triggerIndex;
    private readonly int m_actionIndex;
    private readonly string m_extraInfo;
    private readonly ModNetworkEventLogType m_logType;

    private readonly bool m_isOrigin;
    private readonly int m_sourceID;
    private readonly int m_receiverID;
    private readonly int m_frameNumber;

    public ModNetworkEventLog(ModEvent modEvent, int triggerIndex, int actionIndex, ModNetworkEventLogType logType, string extraInfo)
    {
        m_triggerIndex = triggerIndex;
        m_actionIndex = actionIndex;
        m_extraInfo = extraInfo;
        m_eventType = modEvent.EventType;
        // A struct constructor must assign every field before calling instance methods such as
        // FindSource, so these placeholders are set first and overwritten below.
        m_source = "";
        m_receiver = "";
        m_time = System.DateTime.Now;
        m_seed = modEvent.Seed;
        m_isOrigin = modEvent.IsOrigin;
        m_logType = logType;
        m_sourceID = -1;
        m_receiverID = -1;
        m_frameNumber = Time.frameCount;
        m_source = FindSource(modEvent);
        m_receiver = FindReceiver(modEvent);
        m_sourceID = FindNetID(modEvent.Source);
        m_receiverID = FindNetID(modEvent.Receiver);
    }

    public int GetFrameNumber()
    {
        return m_frameNumber;
    }

    public Color GetLogColor()
    {
        switch (m_logType)
        {
            case ModNetworkEventLogType.Relaying:
                // For relaying, receiving and running-trigger entries, an action index of 65535
                // gives the opaque colour (alpha 255) and any other index the half-transparent
                // one. The remaining types have fixed colours, and unknown types fall back to
                // white.
                if (m_actionIndex == 65535) return new Color32(29, 86, 131, 255);
                return new Color32(29, 86, 131, 128);
            case ModNetworkEventLogType.Receiving:
                if (m_actionIndex == 65535) return new Color32(111, 108, 166, 255);
                return new Color32(111, 108, 166, 128);
            case ModNetworkEventLogType.RunningTrigger:
                if (m_actionIndex == 65535) return new Color32(126, 86, 037, 255);
                return new Color32(126, 86, 037, 128);
            case ModNetworkEventLogType.RunningAction:
                return new Color32(85, 140, 49, 128);
            case ModNetworkEventLogType.QueueingAction:
                return new Color32(153, 178, 70, 128);
            case ModNetworkEventLogType.Error:
                return new Color32(168, 0, 57, 128);
            case ModNetworkEventLogType.StoppingEarly:
                return new Color32(108, 00, 57, 128);
        }
        return Color.white;
    }

    public int GetSourceID()
    {
        return m_sourceID;
    }

    public int GetReceiverID()
    {
        return m_receiverID;
    }

    public bool IsOrigin()
    {
        return m_isOrigin;
    }

    public ModNetworkEventLogType GetLogType()
    {
        return m_logType;
    }

    public string GetTime()
    {
        // Like the board log's time, but with a newline before the three-digit milliseconds, so 7
        // ms shows as "007" on its own line.
        return string.Format("{0}\n{1:fff}", m_time.ToLongTimeString(), m_time);
    }

    public int GetSeed()
    {
        return m_seed;
    }

    public string GetSource()
    {
        return m_source;
    }

    public string GetReceiver()
    {
        return m_receiver;
    }

    public ModEventType GetEventType()
    {
        return m_eventType;
    }

    public int GetTriggerIndex()
    {
        return m_triggerIndex;
    }

    public int GetActionIndex()
    {
        return m_actionIndex;
    }

    public string GetExtraInformation()
    {
        return m_extraInfo;
    }

    public string FindSource(ModEvent modEvent)
    {
        string s = "Null";
        Component source = modEvent.Source as Component;
        // ReferenceEquals tests the plain reference, while Unity's != also treats destroyed
        // objects as null. A destroyed component therefore reports the destroyed message, and a
        // source that is not a Component keeps "Null" on the first line but still shows its type
        // on the second.
        if (!ReferenceEquals(source, null))
        {
            s = source != null ? source.name : "Destroyed or missing object";
        }
        return string.Format("{0}\n<color=grey>{1}</color>", s, modEvent.Source?.GetType());
    }

    public string FindReceiver(ModEvent modEvent)
    {
        string s = "Null";
        Component receiver = modEvent.Receiver as Component;
        // Same resolution as FindSource, applied to the receiver.
        if (!ReferenceEquals(receiver, null))
        {
            s = receiver != null ? receiver.name : "Destroyed or missing object";
        }
        return string.Format("{0}\n<color=grey>{1}</color>", s, modEvent.Receiver?.GetType());
    }

    public int FindNetID(IEventReceiver eventReceiver)
    {
        // Anything not implementing INetID, including null, yields
        // GameBoardController.NULL_NET_ID.
        INetID netID = eventReceiver as INetID;
        if (netID != null)
        {
            return netID.GetNetID();
        }
        return GameBoardController.NULL_NET_ID;
    }
}

public static class ModNetworkEventLogger
{
    private static PummelEventLogger<ModNetworkEventLog> m_logger;
    public static PummelEventLogger<ModNetworkEventLog> Logger
    {
        get
        {
            if (m_logger == null) m_logger = new PummelEventLogger<ModNetworkEventLog>();
            return m_logger;
        }
    }

    /// <summary>
    /// Calls to AddLog, including evaluation of their arguments, are removed unless DEBUG_LOG_MOD
    /// is defined where the call is compiled.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG_MOD")]
    public static void AddLog(ModEvent modEvent, int triggerIndex, int actionIndex, ModNetworkEventLogType type
      , string extraInfo="")
    {
        Logger.TryAddLog(new ModNetworkEventLog(modEvent, triggerIndex, actionIndex, type, extraInfo));
    }
}
