// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IWinFormWrapper : System.Windows.Forms.IWin32Window
    {
        bool InvokeRequired { get; }

        System.IntPtr Handle { get; }

        System.Windows.Forms.Cursor Cursor { get; set; }
    }
}
