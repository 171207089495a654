// Stand-in for MEC (More Effective Coroutines) Timing and CoroutineHandle: IEnumerator<float>
// coroutines stepped once per frame by the frame loop (UnityEngine.Engine, after Update).
// A coroutine runs at once up to its first yield. The yielded float is an absolute time on LocalTime
// (the scaled game clock): WaitForSeconds(t) returns LocalTime + t and the coroutine sleeps until then;
// a value not above LocalTime (WaitForOneFrame is -infinity, 0 works too) resumes it next frame.
// WaitUntilDone(handle) returns NaN after noting the handle: the coroutine that yields it sleeps until
// that one ends or is killed; if it ends during a frame's step, the waiter goes on in the same step.
// An exception inside a coroutine is logged and ends that coroutine.
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public partial struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int _id;

        internal CoroutineHandle(int id)
        {
            _id = id;
        }

        public bool IsValid { get { return _id != 0; } }

        public bool IsRunning { get { return Timing.IsRunning(this); } }

        public bool Equals(CoroutineHandle other) { return _id == other._id; }

        public override bool Equals(object other) { return other is CoroutineHandle h && Equals(h); }

        public override int GetHashCode() { return _id; }

        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) { return a._id == b._id; }

        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) { return a._id != b._id; }
    }

    public partial class Timing
    {
        public const float WaitForOneFrame = float.NegativeInfinity;

        sealed class Process
        {
            internal int Id;
            internal IEnumerator<float> Routine;
            internal string Tag;
            internal float ResumeAt = float.NegativeInfinity;
            internal Process WaitingOn;
            internal readonly List<Process> Waiters = new List<Process>();
            internal int LastFrame = -1;
            internal bool Done;
        }

        static readonly List<Process> s_processes = new List<Process>();
        static readonly Dictionary<int, Process> s_byId = new Dictionary<int, Process>();
        static int s_nextId;
        static bool s_stepping;
        // The handle named by the last WaitUntilDone call, taken by the coroutine that yields NaN.
        static Process s_pendingWait;

        public static float LocalTime { get { return Time.time; } }

        public static float DeltaTime { get { return Time.deltaTime; } }

        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return LocalTime + waitTime;
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return RunCoroutine(coroutine, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (coroutine == null) return new CoroutineHandle();
            var p = new Process { Id = ++s_nextId, Routine = coroutine, Tag = tag };
            s_processes.Add(p);
            s_byId[p.Id] = p;
            Advance(p);
            return new CoroutineHandle(p.Id);
        }

        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            if (!s_byId.TryGetValue(otherCoroutine._id, out var other) || other.Done) return 0f;
            s_pendingWait = other;
            return float.NaN;
        }

        public static CoroutineHandle CallDelayed(float delay, Action action)
        {
            return action == null ? new CoroutineHandle() : RunCoroutine(Delayed(delay, action));
        }

        static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }

        public static bool IsRunning(CoroutineHandle handle)
        {
            return s_byId.TryGetValue(handle._id, out var p) && !p.Done;
        }

        public static int KillCoroutines()
        {
            int count = 0;
            foreach (var p in s_processes.ToArray())
            {
                if (Kill(p)) count++;
            }
            return count;
        }

        public static int KillCoroutines(string tag)
        {
            int count = 0;
            foreach (var p in s_processes.ToArray())
            {
                if (p.Tag == tag && Kill(p)) count++;
            }
            return count;
        }

        public static int KillCoroutines(CoroutineHandle handle)
        {
            return s_byId.TryGetValue(handle._id, out var p) && Kill(p) ? 1 : 0;
        }

        static bool Kill(Process p)
        {
            if (p.Done) return false;
            Finish(p, false);
            return true;
        }

        // Frame step: runs every coroutine whose wait is over, in the order they were started.
        internal static void Step()
        {
            s_stepping = true;
            try
            {
                foreach (var p in s_processes.ToArray())
                {
                    if (!p.Done && p.WaitingOn == null && p.LastFrame != Time.frameCount && p.ResumeAt <= LocalTime) Advance(p);
                }
            }
            finally
            {
                s_stepping = false;
                s_processes.RemoveAll(p => p.Done);
            }
        }

        static void Advance(Process p)
        {
            p.LastFrame = Time.frameCount;
            bool more;
            try
            {
                more = p.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            var wait = s_pendingWait;
            s_pendingWait = null;
            if (p.Done) return;
            if (!more)
            {
                Finish(p, s_stepping);
                return;
            }
            float value = p.Routine.Current;
            if (float.IsNaN(value) && wait != null && !wait.Done && wait != p)
            {
                p.WaitingOn = wait;
                wait.Waiters.Add(p);
            }
            else
            {
                p.ResumeAt = float.IsNaN(value) ? float.NegativeInfinity : value;
            }
        }

        // Ends a coroutine and releases the ones waiting for it: inside the frame step they go on at
        // once, otherwise at the next chance.
        static void Finish(Process p, bool resumeWaitersNow)
        {
            p.Done = true;
            s_byId.Remove(p.Id);
            if (!s_stepping) s_processes.Remove(p);
            foreach (var w in p.Waiters.ToArray())
            {
                if (w.Done || w.WaitingOn != p) continue;
                w.WaitingOn = null;
                w.ResumeAt = float.NegativeInfinity;
                if (resumeWaitersNow) Advance(w);
            }
            p.Waiters.Clear();
        }

        internal static void ResetState()
        {
            foreach (var p in s_processes) p.Done = true;
            s_processes.Clear();
            s_byId.Clear();
            s_pendingWait = null;
        }
    }
}
