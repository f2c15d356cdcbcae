// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PInvoke
{
    public class User32
    {
        public static int SendMessage(IntPtr handle, int arg1, int arg2, int arg3)
        {
            throw new NotImplementedException();
        }

        public static void DestroyIcon(IntPtr hIcon)
        {
            throw new NotImplementedException();
        }

        public static void MessageBeep(int arg0)
        {
            throw new NotImplementedException();
        }

        public static IntPtr GetFocus()
        {
            throw new NotImplementedException();
        }
    }
}
