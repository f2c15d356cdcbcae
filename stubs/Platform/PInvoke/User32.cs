// Stand-in for the platform's Win32 calls: there is no Win32 under Mono, so window messages are not
// sent (0), icons need no release, and no native window reports the focus.
using System;

namespace PELTELOR.ElreVia.PInvoke
{
    public static class User32
    {
        public static int SendMessage(IntPtr handle, int nMessage, int wParam, int lParam)
        {
            return 0;
        }

        public static int SendMessage(IntPtr handle, int nMessage, int wParam, uint lParam)
        {
            return 0;
        }

        public static void DestroyIcon(IntPtr hIcon)
        {
        }

        public static void MessageBeep(int nType)
        {
        }

        public static IntPtr GetFocus()
        {
            return IntPtr.Zero;
        }
    }
}
