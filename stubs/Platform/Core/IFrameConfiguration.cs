// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrameConfiguration
    {
        void SaveViewStartupConfiguration(string stProfile, PELTELOR.ElreVia.Core.Components.IViewStartupConfiguration result);

        PELTELOR.ElreVia.Core.Components.IViewStartupConfiguration LoadViewStartupConfiguration(string stProfile);

        void SaveShortcutConfiguration(string stProfile, string stUser, PELTELOR.ElreVia.Utilities.IShortcutConfiguration result);

        PELTELOR.ElreVia.Utilities.IShortcutConfiguration LoadShortcutConfiguration(string stProfile, string stUser);

        void SaveToolbarConfiguration(string stProfile, string stUser, PELTELOR.ElreVia.Core.Views.IToolbarConfiguration result);

        PELTELOR.ElreVia.Core.Views.IToolbarConfiguration LoadToolbarConfiguration(string stProfile, string stUser);

        void SaveMenuConfiguration(string stProfile, string stUser, PELTELOR.ElreVia.Core.IMenuConfiguration result);

        PELTELOR.ElreVia.Core.IMenuConfiguration LoadMenuConfiguration(string stProfile, string stUser);
    }
}
