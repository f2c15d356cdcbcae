// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IBitAccess : IExpression2
    {
        byte BitNr { get; }

        IExpression Base { get; }
    }
}
