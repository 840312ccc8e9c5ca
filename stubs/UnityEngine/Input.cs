// Stand-in for UnityEngine.Input (Unity is not here): the keys that the start's `key` command
// presses, and the mouse position. There is no touch screen: on-screen controls get pointer events.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();
        static readonly HashSet<int> mouseDown = new HashSet<int>();
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown.Count > 0; } }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

        /// <summary>The key goes down in the next frame (and up in the one after, when pressed); down alone holds it.</summary>
        public static void QueueKey(KeyCode key, bool press) { queued.Add((key, press)); }
        /// <summary>A held (or queued) key goes up in the next frame after it is down.</summary>
        public static void QueueKeyUp(KeyCode key) { if (held.Contains(key) || queued.Contains((key, false))) queued.Add((key, true)); }

        internal static void BeginFrame()
        {
            down.Clear(); mouseDown.Clear();
            foreach (var q in queued.ToArray())
            {
                queued.Remove(q);
                if (held.Contains(q.key) && q.press) { held.Remove(q.key); continue; }
                if (held.Contains(q.key)) continue;
                held.Add(q.key); down.Add(q.key);
                if (q.press) queued.Add((q.key, true));
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Menu,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }
}
