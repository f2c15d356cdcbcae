// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IBuilderDevice
    {
        IBuilderModule CreateModuleDevice(string moduleName);

        IBuilderModuleList CreateModuleList(IBuilderModule module);

        IBuilderSlotAdapter CreateSlotAdapter(int count, bool arg1);

        IBuilderVarAdapter CreateVarAdapter();

        IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList moduleList);
        IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter);
    }
}
