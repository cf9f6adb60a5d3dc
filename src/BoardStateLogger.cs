/*
 * Records board state-machine events as immutable snapshots and hands them to one shared generic
 * event logger. Each BoardStateEventLog captures the frame number and local clock time at
 * construction, along with the board state, action type, player index and state, and free text.
 * GetLogColor maps its log type to a display colour. BoardStateLogger.AddLog builds an entry and
 * passes it to the lazily created logger's TryAddLog.
 */
using UnityEngine;
using System;

public readonly struct BoardStateEventLog
{
    private readonly GameBoardState m_boardState;
    private readonly BoardActionType m_boardActionType;
    private readonly SimpleBoardAction m_simpleActionType;
    private readonly int m_currentPlayerIndex;
    private readonly BoardPlayerState m_currentPlayerState;
    private readonly DateTime m_time;
    private readonly int m_frameNumber;
    private readonly string m_extraInfo;
    private readonly BoardStateEventLogType m_logType;

    /// <summary>
    /// Full form, used by BoardStateLogger.AddLog. Frame and time are taken here, so each entry
    /// reflects the moment it is constructed, not when it is later displayed.
    /// </summary>
    public BoardStateEventLog(BoardStateEventLogType logType,
      GameBoardState currentBoardState, BoardActionType boardActionType,
      SimpleBoardAction simpleActionType, int currentPlayerIndex, BoardPlayerState currentPlayerState
      , string extraInfo)
    {
        m_frameNumber = Time.frameCount;
        m_time = DateTime.Now;
        m_logType = logType;
        m_boardState = currentBoardState;
        m_boardActionType = boardActionType;
        m_simpleActionType = simpleActionType;
        m_currentPlayerIndex = currentPlayerIndex;
        m_currentPlayerState = currentPlayerState;
        m_extraInfo = extraInfo;
    }

    /// <summary>
    /// Short form for events with no player involved. A struct constructor must assign every field,
    /// so the simple action becomes Other, the player index -1 and the player state Idle.
    /// </summary>
    public BoardStateEventLog(BoardStateEventLogType logType,
      GameBoardState currentBoardState, BoardActionType boardActionType,
      string extraInfo)
    {
        m_frameNumber = Time.frameCount;
        m_time = DateTime.Now;
        m_logType = logType;
        m_boardState = currentBoardState;
        m_boardActionType = boardActionType;
        m_simpleActionType = SimpleBoardAction.Other;
        m_currentPlayerIndex = -1;
        m_currentPlayerState = BoardPlayerState.Idle;
        m_extraInfo = extraInfo;
    }

    public Color GetLogColor()
    {
        // SetPlayerState and ClearCurrentAction are opaque (alpha 255), while the running,
        // queueing and error colours are half-transparent (alpha 128). Any other log type falls
        // through to white.
        switch (m_logType)
        {
            case BoardStateEventLogType.SetPlayerState: return new Color32(111, 108, 166, 255);
            case BoardStateEventLogType.ClearCurrentAction: return new Color32(126, 86, 037, 255);
            case BoardStateEventLogType.RunningBoardAction: return new Color32(85, 140, 49, 128);
            case BoardStateEventLogType.QueueingBoardAction: return new Color32(153, 178, 70, 128);
            case BoardStateEventLogType.Error: return new Color32(168, 0, 57, 128);
        }
        return Color.white;
    }

    public BoardStateEventLogType LogType { get { return m_logType; } }

    public int FrameNumber
    {
        get
        {
            return m_frameNumber;
        }
    }

    public string LogTime
    {
        get
        {
            // Long time string, then a space, then the three-digit millisecond part, so 7 ms past
            // a whole second ends in "007".
            return string.Format("{0} {1:fff}", m_time.ToLongTimeString(), m_time);
        }
    }

    public GameBoardState BoardState
    {
        get
        {
            return m_boardState;
        }
    }

    public BoardActionType BoardActionType
    {
        get
        {
            return m_boardActionType;
        }
    }

    public SimpleBoardAction SimpleActionType
    {
        get
        {
            return m_simpleActionType;
        }
    }

    public int CurrentPlayerIndex
    {
        get
        {
            return m_currentPlayerIndex;
        }
    }

    public BoardPlayerState CurrentPlayerState
    {
        get
        {
            return m_currentPlayerState;
        }
    }

    public string ExtraInformation
    {
        get
        {
            return m_extraInfo;
        }
    }
}

public static class BoardStateLogger
{
    private static PummelEventLogger<BoardStateEventLog> m_logger;
    public static PummelEventLogger<BoardStateEventLog> Logger
    {
        get
        {
            // Created on first access and then shared by every caller of AddLog and every reader
            // of Logger.
            if (m_logger == null) m_logger = new PummelEventLogger<BoardStateEventLog>();
            return m_logger;
        }
    }

    public static void AddLog(BoardStateEventLogType logType,
      GameBoardState currentBoardState, BoardActionType boardActionType,
      SimpleBoardAction simpleActionType, int curPlayerIndex, BoardPlayerState curPlayerState,
      string extraInfo= "")
    {
        // Every entry built here goes through the full constructor, carrying the caller's player
        // index and state.
        Logger.TryAddLog(new BoardStateEventLog(logType, currentBoardState, boardActionType, simpleActionType,
          curPlayerIndex, curPlayerState, extraInfo));
    }
}
