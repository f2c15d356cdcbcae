// Stand-in for the platform (declared from what its callers use): the key codes of the
// visualization hotkeys, numbered as the virtual key codes of the keys they name.
namespace PELTELOR.ElreVia.VisualObject
{
    public enum HotkeysKeyCode
    {
        HEK_BACK = 0x08,
        HEK_TAB = 0x09,
        HEK_RETURN = 0x0D,
        HEK_PAUSE = 0x13,
        HEK_ESCAPE = 0x1B,
        HEK_SPACE = 0x20,
        HEK_PAGEUP = 0x21,
        HEK_PAGEDOWN = 0x22,
        HEK_END = 0x23,
        HEK_HOME = 0x24,
        HEK_LEFT = 0x25,
        HEK_UP = 0x26,
        HEK_RIGHT = 0x27,
        HEK_DOWN = 0x28,
        HEK_PRINT = 0x2A,
        HEK_INSERT = 0x2D,
        HEK_DELETE = 0x2E,
        HEK_0 = 0x30,
        HEK_A = 0x41,
        HEK_NUMPAD0 = 0x60,
        HEK_MULTIPLY = 0x6A,
        HEK_ADD = 0x6B,
        HEK_SEPARATOR = 0x6C,
        HEK_SUBTRACT = 0x6D,
        HEK_DECIMAL = 0x6E,
        HEK_DIVIDE = 0x6F,
        HEK_F1 = 0x70
    }
}
