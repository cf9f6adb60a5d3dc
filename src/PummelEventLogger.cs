/*
 * Generic store for debug log entries. It holds a list, an enabled flag that callers can toggle, a
 * reported maximum of 150, and a way to clear the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PummelEventLogger<T>
{
    private bool m_isLoggingEnabled = true;

    private readonly int m_maxLogCount = 150;
    private readonly List<T> m_logs = new List<T>();
    public List<T> Logs
    {
        get { return m_logs; }
    }
    public int LogCount
    {
        get { return m_logs.Count; }
    }
    public int MaxLogCount
    {
        get { return m_maxLogCount; }
    }
    public bool IsLoggingEnabled
    {
        get { return m_isLoggingEnabled; }
    }

    public void SetLoggingEnabled(bool b)
    {
        m_isLoggingEnabled = b;
    }

    public void TryAddLog(T log)
    {
    }

    public void ClearLogs()
    {
        m_logs.Clear();
    }
}
