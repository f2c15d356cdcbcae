// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IUserdefType2 : IUserdefType, IType
    {
        IExpression NameExpression { get; }
    }
}
