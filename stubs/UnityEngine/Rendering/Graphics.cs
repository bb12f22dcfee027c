// Engine stand-in for UnityEngine.Graphics, Gizmos and GUILayout: nothing is drawn; Gizmos keeps its colour and
// matrix, GUILayout buttons are never pressed.
namespace UnityEngine
{
    public class Graphics { }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
    }
}
