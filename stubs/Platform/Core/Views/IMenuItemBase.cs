// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IMenuItemBase
    {
        /// <summary>The popup that holds the item; null for the menu bar's own items.</summary>
        IMenuItemBase Parent { get; }
    }
}
