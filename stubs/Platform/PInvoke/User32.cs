// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PInvoke
{
    public class User32
    {
        public static int SendMessage(System.IntPtr handle, int arg1, int arg2, int arg3)
        {
            throw new System.NotImplementedException();
        }

        public static void DestroyIcon(System.IntPtr hIcon)
        {
            throw new System.NotImplementedException();
        }

        public static void MessageBeep(int arg0)
        {
            throw new System.NotImplementedException();
        }

        public static System.IntPtr GetFocus()
        {
            throw new System.NotImplementedException();
        }
    }
}
