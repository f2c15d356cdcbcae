// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IUtilities2 : IUtilities
    {
        string GetDataType(IConverterContext converterContext, IVariable itVariable, ISignature signature);

        bool IsExplicitlyOverridenDatatype(IConverterContext converterContext, IVariable itVariable, ISignature signature);
    }
}
