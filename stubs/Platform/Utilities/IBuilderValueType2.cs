// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IBuilderValueType2 : IBuilderValueType
    {
        IBuilderElementValue AddElementValue(string stName, IBuilderValueType valueType);
    }
}
