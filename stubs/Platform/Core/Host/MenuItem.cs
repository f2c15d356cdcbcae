// Stand-in for the frame's menu items: the base of the popups, command items and separators of a
// menu configuration, archived with their values (the popup that holds an item is not archived).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Host
{
    public abstract class MenuItem : GenericObject2, IMenuItemBase
    {
        public IMenuItemBase Parent { get; internal set; }
    }
}
