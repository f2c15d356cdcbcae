// Stand-in for the platform (declared from what its callers use).
using System.Text;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IUtilities
    {
        string GetDataType(IConverterContext converterContext, IVariable itVariable);

        bool IsExplicitlyOverridenDatatype(IConverterContext converterContext, IVariable itVariable);
        object GetFullyQualified(IConverterContext converterContext, string arg1, string arg2);

        string GetGlobalContextParameter(IConverterContext converterContext, bool arg1);

        object GetGlobalContextParameterDeclaration(IConverterContext converterContext, bool arg1);

        void AddGlobalContextParameter(StringBuilder sbParameters, IConverterContext converterContext, bool arg2);
    }
}
