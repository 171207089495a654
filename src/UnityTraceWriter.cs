/*
 * Sends Json.NET trace messages to the Unity console. LevelFilter is fixed by the constructor, and
 * Json.NET checks it before calling Trace. Trace logs each message it receives with its level and
 * exception, without filtering again.
 */
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class UnityTraceWriter : ITraceWriter 
{
    public UnityTraceWriter(System.Diagnostics.TraceLevel traceLevel)
    {
        LevelFilter = traceLevel;
    }

    public System.Diagnostics.TraceLevel LevelFilter { get; private set; }

    public void Trace(System.Diagnostics.TraceLevel level, string message, System.Exception ex)
    {
        Debug.LogFormat ("[{0}] {1} ({2})", level, message, ex);
    }
}
