/*
 * Measures time from construction until Stop and logs it in milliseconds.
 */
using System.Diagnostics;
using UnityEngine;

public class AVStopWatchProfiler
{
    private string m_Name;
    private Stopwatch m_StopWatch = new Stopwatch();

    public AVStopWatchProfiler(string name)
    {
        m_Name = name;
        m_StopWatch.Start();
    }

    public void Stop()
    {
        m_StopWatch.Stop();
        // Ticks are 100 ns each, so 25000 ticks / 10000 logs 2.5 ms.
        UnityEngine.Debug.Log("Profiler Stopping [" + m_Name + "]: " + ((float) m_StopWatch.Elapsed.Ticks / 10000.0f).ToString() + " ms");
    }
}
