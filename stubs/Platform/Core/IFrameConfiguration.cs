// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrameConfiguration
    {
        void SaveViewStartupConfiguration(string stProfile, IViewStartupConfiguration result);

        IViewStartupConfiguration LoadViewStartupConfiguration(string stProfile);

        void SaveShortcutConfiguration(string stProfile, string stUser, IShortcutConfiguration result);

        IShortcutConfiguration LoadShortcutConfiguration(string stProfile, string stUser);

        void SaveToolbarConfiguration(string stProfile, string stUser, IToolbarConfiguration result);

        IToolbarConfiguration LoadToolbarConfiguration(string stProfile, string stUser);

        void SaveMenuConfiguration(string stProfile, string stUser, IMenuConfiguration result);

        IMenuConfiguration LoadMenuConfiguration(string stProfile, string stUser);
    }
}
