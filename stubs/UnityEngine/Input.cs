// Stand-in for UnityEngine.Input: the mouse and keys that the host presses for the next frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        private static readonly List<KeyCode> s_nextDown = new List<KeyCode>();
        private static readonly List<KeyCode> s_down = new List<KeyCode>();
        private static readonly List<KeyCode> s_up = new List<KeyCode>();
        private static bool s_nextMouseDown, s_nextMouseUp, s_mouseDown, s_mouseUp;

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host-facing: the key goes down in the next frame and up in the one after.</summary>
        public static void TapKey(KeyCode key)
        {
            s_nextDown.Add(key);
        }

        /// <summary>Host-facing: a tap at a screen point: the button goes down in the next frame and up in the one after.</summary>
        public static void Tap(Vector2 screenPosition)
        {
            mousePosition = screenPosition;
            s_nextMouseDown = true;
        }

        internal static void BeginFrame()
        {
            s_up.Clear();
            s_up.AddRange(s_down);
            s_down.Clear();
            s_down.AddRange(s_nextDown);
            s_nextDown.Clear();
            s_mouseUp = s_nextMouseUp;
            s_nextMouseUp = s_mouseDown;
            s_mouseDown = s_nextMouseDown;
            s_nextMouseDown = false;
        }

        internal static void Reset()
        {
            s_nextDown.Clear();
            s_down.Clear();
            s_up.Clear();
            s_nextMouseDown = s_nextMouseUp = s_mouseDown = s_mouseUp = false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_mouseUp;
        }
    }
}
