/// <summary>
/// A remaining round time at which the timer ticks.
/// </summary>
public abstract class TimerInterval
{
    /// <summary>
    /// Whether the remaining time, counting down from before to now (in milliseconds), has just reached this interval.
    /// </summary>
    public abstract bool IsReached(float beforeMilliseconds, float nowMilliseconds);
}

/// <summary>
/// One moment of remaining time.
/// </summary>
public class TimerIntervalValue : TimerInterval
{
    private readonly int _Milliseconds;

    public TimerIntervalValue(int milliseconds)
    {
        _Milliseconds = milliseconds;
    }

    public override bool IsReached(float beforeMilliseconds, float nowMilliseconds)
    {
        return beforeMilliseconds > _Milliseconds && nowMilliseconds <= _Milliseconds;
    }
}

/// <summary>
/// Each whole second of remaining time from one value to another.
/// </summary>
public class TimerIntervalRange : TimerInterval
{
    private readonly int _From;
    private readonly int _To;
    private readonly bool _IncludeEnds;

    public TimerIntervalRange(int from, int to, bool includeEnds)
    {
        _From = from;
        _To = to;
        _IncludeEnds = includeEnds;
    }

    public override bool IsReached(float beforeMilliseconds, float nowMilliseconds)
    {
        for (int second = _From; second <= _To; second += 1000)
        {
            bool isEnd = second == _From || second == _To;
            if ((_IncludeEnds || !isEnd) && beforeMilliseconds > second && nowMilliseconds <= second)
            {
                return true;
            }
        }

        return false;
    }
}
