// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IToolbar
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.IToolbarItemBase> Items { get; }

        object LocalizedNames { get; }
    }
}
