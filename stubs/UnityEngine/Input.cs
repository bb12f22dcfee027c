// Stand-in for UnityEngine.Input: keys pressed through Input.PressKey (the console's `key KEYCODE [SECONDS]`) go down
// on the next frame, are held for that many frames (one, or the seconds given) and come up after; there is no mouse
// or touch, and location services are not enabled.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Only a subset of Unity's key codes is defined here, and each one keeps Unity's numeric
        /// value.
        /// </summary>
        Backspace = 8, Tab = 9, Escape = 27, Space = 32, Minus = 45, Equals = 61, Backslash = 92, BackQuote = 96,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// Unity's Running value, 2, has no member here.
    /// </summary>
    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Failed = 3 }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
    }

    public sealed class LocationService
    {
        public bool isEnabledByUser { get { return false; } }
        public LocationServiceStatus status { get { return LocationServiceStatus.Stopped; } }
        public LocationInfo lastData { get { return new LocationInfo(); } }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { }
    }

    public sealed class Event
    {
        public static Event current { get; internal set; }
        public bool isKey { get; internal set; }
        public KeyCode keyCode { get; internal set; }
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> queued = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly LocationService _location = new LocationService();

        /// <summary>Presses a key: it is down (GetKeyDown) on the next frame, held (GetKey) for the given number of
        /// frames and released (GetKeyUp) on the frame after.</summary>
        public static void PressKey(KeyCode key, int frames = 1) { lock (queued) queued[key] = System.Math.Max(1, frames); }

        /// <summary>
        /// Unity refreshes input by itself once per frame, but here nothing changes until NextFrame
        /// is called. NextFrame first drops last frame's down and up keys. It then counts held keys
        /// down and releases those that reach zero. Last, it turns queued presses into down and
        /// held keys.
        /// </summary>
        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in new List<KeyCode>(held.Keys))
                if (--held[k] <= 0) { held.Remove(k); up.Add(k); }
            lock (queued)
            {
                foreach (KeyValuePair<KeyCode, int> q in queued) { down.Add(q.Key); held[q.Key] = q.Value; }
                queued.Clear();
            }
            Event.current = new Event();
            // Unity sets Event.current only while it dispatches GUI events, with one event for
            // each key. Here it is replaced every frame, and when several keys go down together it
            // carries only the last one the set yields.
            foreach (KeyCode k in down) { Event.current.isKey = true; Event.current.keyCode = k; }
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.ContainsKey(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static LocationService location { get { return _location; } }
    }
}
