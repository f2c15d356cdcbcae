// Stand-in for the platform (declared from what its callers use).
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderModuleDevice2 : IBuilderModuleDevice
    {
        void AddExtendedSetting(XmlElement categoryElement);

        IBuilderSlotAdapter CreateSlotAdapter(int arg0, bool arg1);

        IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList moduleList);

        IBuilderVarAdapter CreateVarAdapter();
    }
}
