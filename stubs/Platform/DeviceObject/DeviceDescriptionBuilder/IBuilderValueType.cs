// Stand-in for the platform (declared from what its callers and its implementer use).
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderValueType
    {
        void SetDefaultValue(string stValue);

        void AddElementValue(string stName, string stValue);

        void AddElementValue(string stName, IBuilderValueType valueType);
    }
}
