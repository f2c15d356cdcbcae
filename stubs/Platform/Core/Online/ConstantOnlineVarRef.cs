// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class ConstantOnlineVarRef
    {
        public ConstantOnlineVarRef(object literalsWithOutQuotes, PELTELOR.ElreVia.Core.LanguageModel.TypeClass operandtype)
        {
        }
    }
}
