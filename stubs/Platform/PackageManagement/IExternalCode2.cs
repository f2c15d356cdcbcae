// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IExternalCode2 : IExternalCode
    {
        event PathChangedEventHandler PathChanged;
    }
}
