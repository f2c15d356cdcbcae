// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IBuilderModuleDevice : IBuilderModule
    {
        IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter);
    }
}
