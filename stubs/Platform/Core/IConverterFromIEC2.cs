// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IConverterFromIEC2 : PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC
    {
        void GetLiteralValue(string stValue, ref object objLiteralValue, ref PELTELOR.ElreVia.Core.LanguageModel.TypeClass resultType, object type);

        bool GetBoolean(object value);
    }
}
