// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMenuConfiguration
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Views.IMenuItemBase> Items { get; }

        PELTELOR.ElreVia.Core.Views.IPopupMenuItem CreatePopupMenuItem(string defaultText);

        PELTELOR.ElreVia.Core.Views.IPopupMenuItem FindPopupMenuItem(object arg0, string[] subStrings);

        PELTELOR.ElreVia.Core.Views.IMenuItemBase CreateSeparatorMenuItem();

        PELTELOR.ElreVia.Core.Views.IMenuItemBase CreateCommandMenuItem(System.Guid commandGuid);

        object FindCommandMenuItem(System.Guid commandGuid);
    }
}
