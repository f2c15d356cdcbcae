// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC2 : PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC
    {
        string GetReal(System.IConvertible numericValue, PELTELOR.ElreVia.Core.LanguageModel.TypeClass complexType);

        string GetLDuration(long arg0);

        string GetDuration(long arg0);

        string GetBoolean(bool bEMCY);
    }
}
