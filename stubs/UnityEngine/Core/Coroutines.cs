// Stand-in for Unity coroutines (Unity engine): YieldInstruction, Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, AsyncOperation, and the runner the frame loop steps.
// A coroutine runs at once up to its first yield; yielding null (or anything unknown) resumes next
// frame, WaitForSeconds after that much scaled time, WaitForEndOfFrame after LateUpdate of the same
// frame, an AsyncOperation or Coroutine once it is done, an IEnumerator runs nested and the caller
// goes on as soon as it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal double _resumeAt;
        internal int _lastFrame;
        internal bool _done;
        internal Exception _error;

        internal Coroutine()
        {
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public partial class WaitForSecondsRealtime : YieldInstruction
    {
        /// <summary>
        /// Unity derives WaitForSecondsRealtime from CustomYieldInstruction; here it is a plain
        /// YieldInstruction, so the runner reads waitTime once, when the instruction is yielded, to
        /// set the resume time.
        /// </summary>
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Completes at the end of the frame after the one it was made in (see Engine.Step), then runs its
    // completion action (e.g. building a scene). With allowSceneActivation false it stays at 0.9.
    public partial class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> s_pending = new List<AsyncOperation>();

        readonly Action _onComplete;
        readonly int _createdFrame;
        bool _done;
        Action<AsyncOperation> _completed;

        internal AsyncOperation(Action onComplete = null)
        {
            _onComplete = onComplete;
            _createdFrame = Time.frameCount;
            allowSceneActivation = true;
            s_pending.Add(this);
        }

        public bool isDone { get { return _done; } }

        /// <summary>
        /// This stub has no load progress, so the value is fixed at 0.9 until the operation is done
        /// and 1 after; in Unity it rises from 0 as loading goes on.
        /// </summary>
        public float progress { get { return _done ? 1f : 0.9f; } }

        public bool allowSceneActivation { get; set; }

        /// <summary>
        /// This stub stores priority and ignores it, and operations complete in the order of
        /// s_pending; in Unity priority orders pending asynchronous operations.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_done) value(this);
                else _completed += value;
            }
            remove { _completed -= value; }
        }

        internal static void CompletePending()
        {
            foreach (var op in s_pending.ToArray())
            {
                if (Time.frameCount <= op._createdFrame || !op.allowSceneActivation) continue;
                s_pending.Remove(op);
                try
                {
                    op._onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                op._done = true;
                try
                {
                    op._completed?.Invoke(op);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            s_pending.Clear();
        }
    }

    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();
        static readonly object s_endOfFrame = new object();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _owner = owner, _routine = routine };
            co._stack.Push(routine);
            s_running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            co._done = true;
            s_running.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_running.ToArray())
            {
                if (co._owner == owner && co._routine == routine) Stop(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            for (int i = s_running.Count - 1; i >= 0; i--)
            {
                var co = s_running[i];
                if (ReferenceEquals(co._owner, owner))
                {
                    co._done = true;
                    s_running.RemoveAt(i);
                }
            }
        }

        // Frame step 7: resumes the coroutines whose wait is over.
        internal static void Step()
        {
            foreach (var co in s_running.ToArray())
            {
                if (!co._done && co._wait != s_endOfFrame && Ready(co)) Advance(co);
            }
        }

        // After LateUpdate: resumes the coroutines that yielded WaitForEndOfFrame.
        internal static void EndOfFrame()
        {
            foreach (var co in s_running.ToArray())
            {
                if (!co._done && co._wait == s_endOfFrame) Advance(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co._wait)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= co._resumeAt;
                case WaitForSecondsRealtime _: return Time.unscaledTimeAsDouble >= co._resumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other._done;
                default: return Time.frameCount > co._lastFrame;
            }
        }

        static void Advance(Coroutine co)
        {
            co._lastFrame = Time.frameCount;
            while (!co._done)
            {
                var top = co._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    co._error = e;
                    Debug.LogException(e, co._owner);
                    Stop(co);
                    return;
                }
                if (co._done) return;
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) Stop(co);
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._wait = current is WaitForEndOfFrame ? s_endOfFrame : current;
                if (current is WaitForSeconds w) co._resumeAt = Time.timeAsDouble + w._seconds;
                if (current is WaitForSecondsRealtime r) co._resumeAt = Time.unscaledTimeAsDouble + r.waitTime;
                return;
            }
        }

        internal static void Reset()
        {
            foreach (var co in s_running) co._done = true;
            s_running.Clear();
        }
    }
}
