// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IToolbar
    {
        IList<IToolbarItemBase> Items { get; }

        System.Collections.Generic.IDictionary<System.Globalization.CultureInfo, string> LocalizedNames { get; }
    }
}
