// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IVisualizationExtensionItem2 : IVisualizationExtensionItem
    {
        string Repository { get; set; }
    }
}
