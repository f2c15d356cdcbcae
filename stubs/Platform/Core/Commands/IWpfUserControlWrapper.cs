// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface IWpfUserControlWrapper
    {
        bool IsHidden { get; set; }

        bool HasOnlineMode { get; }

        string PageIdentifier { get; }

        string PageName { get; }

        Icon Icon { get; }

        event EventHandler OnRequestRefresh;

        object WpfUserControl { get; }

        void Dispose();
    }
}
