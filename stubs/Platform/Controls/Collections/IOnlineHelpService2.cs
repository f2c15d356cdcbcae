// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Controls.Collections
{
    public interface IOnlineHelpService2 : IOnlineHelpService
    {
        IEnumerable<CultureInfo> GetAvailableCultures();
    }
}
