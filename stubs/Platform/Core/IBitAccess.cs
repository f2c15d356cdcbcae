// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IBitAccess : PELTELOR.ElreVia.Core.LanguageModel.IExpression2
    {
        byte BitNr { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Base { get; }
    }
}
