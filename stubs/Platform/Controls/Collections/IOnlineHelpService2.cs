// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Collections
{
    public interface IOnlineHelpService2 : PELTELOR.ElreVia.Core.OnlineHelp.IOnlineHelpService
    {
        System.Collections.Generic.IEnumerable<System.Globalization.CultureInfo> GetAvailableCultures();
    }
}
