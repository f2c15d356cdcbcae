// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ConstantOnlineVarRef
    {
        public ConstantOnlineVarRef(object literalsWithOutQuotes, TypeClass operandtype)
        {
        }
    }
}
