// Stand-in for UnityEngine.GUILayout and UnityEngine.Event (Unity IMGUI): immediate-mode calls draw nothing; buttons are
// never pressed; Event is named only in a using alias; GUIUtility keeps the clipboard text in memory.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Box(string text) { }
        public static bool Button(string text) => false;
        public static string TextField(string text) => text;
        public static void Space(float pixels) { }
    }

    public class Event { public static Event current; }

    public static class GUIUtility { public static string systemCopyBuffer { get; set; } = ""; }
}
