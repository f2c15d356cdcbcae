// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface IWpfUserControlWrapper
    {
        bool IsHidden { get; set; }

        bool HasOnlineMode { get; }

        string PageIdentifier { get; }

        string PageName { get; }

        System.Drawing.Icon Icon { get; }

        event System.EventHandler OnRequestRefresh;

        object WpfUserControl { get; }

        void Dispose();
    }
}
