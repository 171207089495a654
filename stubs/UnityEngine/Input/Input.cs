// Stand-in for UnityEngine.Input (Unity engine): touches, mouse, keys and axes as set by whoever drives the game.
//
// Driving API (host and tests). Every call takes effect at the start of the next Engine.Step (Engine.BeforeFrame);
// calls for the same finger queue up and are applied one per frame:
//   Input.BeginTouch(fingerId, pos)  - next frame the finger is down: phase Began.
//   Input.MoveTouch(fingerId, pos)   - a later frame: phase Moved, deltaPosition = pos - previous position.
//   Input.EndTouch(fingerId)         - a later frame: phase Ended; the frame after, the touch is gone.
//   Input.Tap(pos)                   - a free finger: Began next frame, Ended the frame after, then gone.
//   A live finger with nothing queued for a frame is Stationary (deltaPosition zero).
//   Input.SetTouches(params Touch[]) - replaces all touches with exactly these, kept as given every frame until
//                                      the next SetTouches / BeginTouch / Tap (SetTouches() with none clears them).
//   Input.SetPointerOverUI(pointerId, bool) - what EventSystem.IsPointerOverGameObject(pointerId) answers
//                                      (touch: its fingerId; mouse: -1); cleared when the finger's touch is gone.
//   Input.SetMousePosition(pos); Input.PressMouseButton(button) - down next frame, released the frame after;
//   Input.SetMouseButton(button, held) - press or release applied next frame (GetMouseButtonDown true that frame).
//   Input.PressKey(key) - down next frame, released the frame after; Input.SetKey(key, held) likewise for holds.
//   Input.SetAxis(name, value) - GetAxis(name) returns it until changed (unset axes read 0).
// Engine.Reset clears everything.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Input
    {
        // A finger driven by BeginTouch/MoveTouch/EndTouch/Tap.
        sealed class Finger
        {
            public int Id;
            public Vector2 Position;
            public TouchPhase Phase;
            public bool Visible;
            public readonly Queue<Action<Finger>> Pending = new Queue<Action<Finger>>();
        }

        static readonly List<Finger> s_Fingers = new List<Finger>();
        static Touch[] s_RawTouches;
        static Touch[] s_Touches = new Touch[0];
        static readonly HashSet<int> s_OverUI = new HashSet<int>();

        static readonly Queue<Action> s_Pending = new Queue<Action>();
        static readonly HashSet<int> s_MouseHeld = new HashSet<int>();
        static readonly HashSet<int> s_MouseDown = new HashSet<int>();
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        static Input()
        {
            Engine.BeforeFrame += AdvanceFrame;
            Engine.OnReset += Clear;
        }

        // ---- what the game reads ----

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) { return s_MouseDown.Contains(button); }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        internal static bool IsPointerOverUI(int pointerId)
        {
            return s_OverUI.Contains(pointerId);
        }

        // ---- driving API ----

        public static void BeginTouch(int fingerId, Vector2 position)
        {
            s_RawTouches = null;
            var f = s_Fingers.FirstOrDefault(x => x.Id == fingerId);
            if (f == null)
            {
                f = new Finger { Id = fingerId };
                s_Fingers.Add(f);
            }
            f.Pending.Enqueue(x =>
            {
                x.Position = position;
                x.Phase = TouchPhase.Began;
                x.Visible = true;
            });
        }

        public static void MoveTouch(int fingerId, Vector2 position)
        {
            FingerFor(fingerId).Pending.Enqueue(x =>
            {
                x.Position = position;
                x.Phase = TouchPhase.Moved;
            });
        }

        public static void EndTouch(int fingerId)
        {
            FingerFor(fingerId).Pending.Enqueue(x => x.Phase = TouchPhase.Ended);
        }

        // Returns the finger id used.
        public static int Tap(Vector2 position)
        {
            int id = 0;
            while (s_Fingers.Any(f => f.Id == id)) id++;
            BeginTouch(id, position);
            EndTouch(id);
            return id;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Fingers.Clear();
            s_RawTouches = (Touch[])touches.Clone();
        }

        public static void SetPointerOverUI(int pointerId, bool overUI)
        {
            if (overUI) s_OverUI.Add(pointerId);
            else s_OverUI.Remove(pointerId);
        }

        public static void SetMousePosition(Vector2 position)
        {
            s_Pending.Enqueue(() => mousePosition = position);
        }

        public static void SetMouseButton(int button, bool held)
        {
            s_Pending.Enqueue(() => Change(s_MouseHeld, s_MouseDown, button, held));
        }

        public static void PressMouseButton(int button)
        {
            SetMouseButton(button, true);
            s_Pending.Enqueue(null);
            SetMouseButton(button, false);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            s_Pending.Enqueue(() => Change(s_KeysHeld, s_KeysDown, key, held));
        }

        public static void PressKey(KeyCode key)
        {
            SetKey(key, true);
            s_Pending.Enqueue(null);
            SetKey(key, false);
        }

        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        // ---- frame step ----

        static Finger FingerFor(int fingerId)
        {
            var f = s_Fingers.FirstOrDefault(x => x.Id == fingerId);
            if (f == null) throw new InvalidOperationException("Input: finger " + fingerId + " has no touch; call BeginTouch first.");
            return f;
        }

        static void Change<T>(HashSet<T> held, HashSet<T> down, T item, bool pressed)
        {
            if (pressed && held.Add(item)) down.Add(item);
            if (!pressed) held.Remove(item);
        }

        static void AdvanceFrame()
        {
            s_MouseDown.Clear();
            s_KeysDown.Clear();
            // Queued mouse/key changes up to the next frame marker (null) apply to this frame.
            while (s_Pending.Count > 0)
            {
                var change = s_Pending.Dequeue();
                if (change == null) break;
                change();
            }

            if (s_RawTouches != null)
            {
                s_Touches = s_RawTouches;
                return;
            }

            var current = new List<Touch>();
            foreach (var f in s_Fingers.ToList())
            {
                if (f.Visible && f.Phase == TouchPhase.Ended)
                {
                    // Ended last frame: gone now (a touch queued again for the same finger begins anew).
                    f.Visible = false;
                    s_OverUI.Remove(f.Id);
                }

                Vector2 previous = f.Position;
                if (f.Pending.Count > 0) f.Pending.Dequeue()(f);
                else if (f.Visible) f.Phase = TouchPhase.Stationary;
                if (!f.Visible)
                {
                    if (f.Pending.Count == 0) s_Fingers.Remove(f);
                    continue;
                }

                current.Add(new Touch
                {
                    fingerId = f.Id,
                    position = f.Position,
                    deltaPosition = f.Phase == TouchPhase.Moved ? f.Position - previous : Vector2.zero,
                    phase = f.Phase
                });
            }
            s_Touches = current.ToArray();
        }

        static void Clear()
        {
            s_Fingers.Clear();
            s_RawTouches = null;
            s_Touches = new Touch[0];
            s_OverUI.Clear();
            s_Pending.Clear();
            s_MouseHeld.Clear();
            s_MouseDown.Clear();
            s_KeysHeld.Clear();
            s_KeysDown.Clear();
            s_Axes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
