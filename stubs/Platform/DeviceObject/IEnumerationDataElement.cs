// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IEnumerationDataElement
    {
        PELTELOR.ElreVia.DeviceObject.IEnumerationValue[] EnumerationValues { get; }

        string GetValueForEnumeration(PELTELOR.ElreVia.DeviceObject.IEnumerationValue enumValue);

        int GetValueEnumerationIndex();
    }
}
