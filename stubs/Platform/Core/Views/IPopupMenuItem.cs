// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IPopupMenuItem : IMenuItemBase
    {
        IList<IMenuItemBase> Items { get; }

        IDictionary<CultureInfo, string> LocalizedNames { get; }

        string DefaultName { get; }

        string GetLocalizedText(CultureInfo culture, bool arg1);
    }
}
