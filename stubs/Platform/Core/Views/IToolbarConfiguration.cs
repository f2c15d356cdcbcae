// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IToolbarConfiguration
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Views.IToolbar> Toolbars { get; }

        PELTELOR.ElreVia.Core.Views.IToolbar FindToolbar(object arg0, string text);

        PELTELOR.ElreVia.Core.Views.IToolbar CreateToolbar(string neutralString);

        PELTELOR.ElreVia.Core.ISeparatorToolbarItem CreateSeparatorToolbarItem();

        PELTELOR.ElreVia.Core.Views.ICommandToolbarItem CreateCommandToolbarItem(System.Guid commandGuid);

        object FindCommandToolbarItem(System.Guid commandGuid);
    }
}
