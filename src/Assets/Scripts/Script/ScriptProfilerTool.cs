/*
 * Times named code sections with one stopwatch per string key, alongside a stopwatch started at
 * construction that measures the tool's whole lifetime. Start and Pause resume and halt a
 * section's watch, so repeated Start/Pause pairs add up. The integer overloads turn index n into
 * the key "Code"+n, sharing the same dictionary. StopAll freezes every section, records its
 * milliseconds and clears the sections, so a later Start on the same key counts from zero.
 * ToString reports the last StopAll snapshot against the lifetime total.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

// 性能计时器
public class ScriptProfilerTool {
    private Dictionary<string, double> LastResult {
        get {
            return m_lastResult;
        }
    }

    private Dictionary<string, Stopwatch> m_watchs = new Dictionary<string, Stopwatch>();
    private Dictionary<string, double> m_lastResult;
    System.Diagnostics.Stopwatch m_startWatch;

    public ScriptProfilerTool() {
        m_startWatch = new System.Diagnostics.Stopwatch();
        m_startWatch.Start();

    }

    public void Start(string key="default") {
        if (!m_watchs.ContainsKey(key)) {
            m_watchs[key] = new Stopwatch();
        }
        if (!m_watchs[key].IsRunning) {
            m_watchs[key].Start();
        }
    }

    public void Start(int index=0) {
        Start("Code"+index);
    }

    public void Pause(string key = "default") {
        if (m_watchs.ContainsKey(key) && m_watchs[key].IsRunning) {
            m_watchs[key].Stop();
        }
    }

    public void Pause(int index=0) {
        Pause("Code" + index);
    }

    public Dictionary<string, double> StopAll() {
        m_lastResult = new Dictionary<string, double>();
        foreach (var key in m_watchs.Keys) {
            if (m_watchs[key].IsRunning) {
                m_watchs[key].Stop();
            }
            // ElapsedMilliseconds is a whole number, so results are stored as doubles but never
            // have a fractional part.
            m_lastResult[key] = m_watchs[key].ElapsedMilliseconds;
        }

        m_watchs.Clear();
        return m_lastResult;
    }

    public override string ToString() {
        if(m_lastResult==null)
            return string.Empty;
        // The lifetime watch keeps running after StopAll, so shares shrink the later ToString is
        // called; for example, a 50 ms section printed when the total is 200 ms shows 25.0%.
        long all = m_startWatch.ElapsedMilliseconds;
        StringBuilder sb = new StringBuilder();
        sb.Append("[All:" + all + "ms]");
        foreach (var key in m_lastResult.Keys) {
            var item = m_lastResult[key];
            sb.AppendFormat("[{0}-{1:f1}ms {2:f1}%] ", key, item, 100.0 * item / all);
        }
        return sb.ToString();
    }

    public static ScriptProfilerTool StartProfiler(string key) {
        ScriptProfilerTool tool = new ScriptProfilerTool();
        tool.Start(key);
        return tool;
    }

    public static ScriptProfilerTool StartProfiler(int index) {
        ScriptProfilerTool tool = new ScriptProfilerTool();
        tool.Start(index);
        return tool;
    }
}
