// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderValueType
    {
        void SetDefaultValue(string defValue);

        void AddElementValue(string cAN_PARAMETER_SDO_LINE, object defValue);
    }
}
