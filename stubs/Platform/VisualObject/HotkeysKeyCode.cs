// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class HotkeysKeyCode
    {
        public static int HEK_A { get; set; }

        public static int HEK_0 { get; set; }

        public static object HEK_BACK { get; set; }

        public static object HEK_TAB { get; set; }

        public static object HEK_RETURN { get; set; }

        public static object HEK_PAUSE { get; set; }

        public static object HEK_ESCAPE { get; set; }

        public static object HEK_SPACE { get; set; }

        public static object HEK_PAGEUP { get; set; }

        public static object HEK_PAGEDOWN { get; set; }

        public static object HEK_END { get; set; }

        public static object HEK_HOME { get; set; }

        public static object HEK_LEFT { get; set; }

        public static object HEK_UP { get; set; }

        public static object HEK_RIGHT { get; set; }

        public static object HEK_DOWN { get; set; }

        public static object HEK_PRINT { get; set; }

        public static object HEK_INSERT { get; set; }

        public static object HEK_DELETE { get; set; }

        public static int HEK_NUMPAD0 { get; set; }

        public static object HEK_MULTIPLY { get; set; }

        public static object HEK_ADD { get; set; }

        public static object HEK_SEPARATOR { get; set; }

        public static object HEK_SUBTRACT { get; set; }

        public static object HEK_DECIMAL { get; set; }

        public static object HEK_DIVIDE { get; set; }

        public static int HEK_F1 { get; set; }
    }
}
