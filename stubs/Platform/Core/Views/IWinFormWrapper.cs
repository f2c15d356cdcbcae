// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IWinFormWrapper : IWin32Window
    {
        bool InvokeRequired { get; }

        IntPtr Handle { get; }

        Cursor Cursor { get; set; }
        void Close();
    }
}
