// Stand-in for the platform (declared from what its callers and its implementer use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IBuilderValueType2 : IBuilderValueType
    {
        new IBuilderElementValue AddElementValue(string stName, string stValue);

        new IBuilderElementValue AddElementValue(string stName, IBuilderValueType valueType);
    }
}
