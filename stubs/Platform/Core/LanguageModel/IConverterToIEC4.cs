// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC4 : IConverterToIEC3
    {
        string GetLiteralTextForEnum(object value, object arg1);
    }
}
