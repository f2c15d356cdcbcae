// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderConnector3 : IBuilderConnector2
    {

        void AddShowEditor(string editorType);

        void AddAdditionalInterface(string interfaceName);
    }
}
