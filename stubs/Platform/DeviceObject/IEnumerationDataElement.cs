// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IEnumerationDataElement
    {
        IEnumerationValue[] EnumerationValues { get; }

        string GetValueForEnumeration(IEnumerationValue enumValue);

        int GetValueEnumerationIndex();
    }
}
