// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IBuilderValueType2 : PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType
    {
        PELTELOR.ElreVia.Utilities.IBuilderElementValue AddElementValue(string stName, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType valueType);
    }
}
