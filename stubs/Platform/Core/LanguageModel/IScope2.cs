// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IScope2 : IScope
    {
        ISignature[] FindSignature(IExpression baseExpression);
    }
}
