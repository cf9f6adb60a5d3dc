using UnityEngine;

/// <summary>
/// Tells when an interval of game time has passed. The interval is picked at random between a
/// minimum and a maximum each time the timer starts again.
/// </summary>
public class ActionTimer
{
    private readonly float m_minInterval;
    private readonly float m_maxInterval;
    private float m_nextTime;

    public ActionTimer(float interval) : this(interval, interval)
    {
    }

    public ActionTimer(float minInterval, float maxInterval)
    {
        m_minInterval = minInterval;
        m_maxInterval = maxInterval;
        Start();
    }

    /// <summary>Starts a new interval from now.</summary>
    public void Start()
    {
        m_nextTime = Time.time + Random.Range(m_minInterval, m_maxInterval);
    }

    /// <summary>
    /// True once the interval has passed; with reset a new interval then starts.
    /// </summary>
    public bool Elapsed(bool reset = true)
    {
        if (Time.time < m_nextTime)
        {
            return false;
        }
        if (reset)
        {
            Start();
        }
        return true;
    }
}
