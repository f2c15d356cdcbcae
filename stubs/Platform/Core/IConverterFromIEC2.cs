// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IConverterFromIEC2 : IConverterFromIEC
    {
        void GetLiteralValue(string stValue, ref object objLiteralValue, ref TypeClass resultType, object type);

        bool GetBoolean(object value);
    }
}
