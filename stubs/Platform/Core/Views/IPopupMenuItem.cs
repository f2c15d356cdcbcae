// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IPopupMenuItem : PELTELOR.ElreVia.Core.Views.IMenuItemBase
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Views.IMenuItemBase> Items { get; }

        System.Collections.Generic.IDictionary<System.Globalization.CultureInfo, string> LocalizedNames { get; }

        string DefaultName { get; }

        string GetLocalizedText(System.Globalization.CultureInfo culture, bool arg1);
    }
}
