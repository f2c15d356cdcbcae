// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC3 : IConverterToIEC2
    {
        string GetDoubleByteString(string sUnit, bool arg1);

        string GetInteger(int oDMappingEntry, TypeClass t_BYTE);

        string GetSingleByteString(string stValue, bool arg1);
    }
}
