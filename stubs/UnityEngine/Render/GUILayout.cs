// Stand-in for UnityEngine's GUILayout and Gizmos: nothing is drawn; the labels and buttons of the last OnGUI pass are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        private static readonly List<string> s_clicks = new List<string>();

        public static readonly List<string> Labels = new List<string>();
        public static readonly List<string> Buttons = new List<string>();

        // OnGUI runs after EngineHost.Updating in a frame, so after a frame the lists hold that frame's pass.
        static GUILayout()
        {
            EngineHost.Updating += Reset;
            EngineHost.Clearing += () => { Reset(); s_clicks.Clear(); };
        }

        private static void Reset()
        {
            Labels.Clear();
            Buttons.Clear();
        }

        public static void ClickNext(string label)
        {
            s_clicks.Add(label);
        }

        public static void BeginArea(Rect screenRect, string text, string style)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static void Label(string text)
        {
            Labels.Add(text);
        }

        public static bool Button(string text)
        {
            Buttons.Add(text);
            return s_clicks.Remove(text);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
    }
}
