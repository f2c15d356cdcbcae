// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IScope2 : PELTELOR.ElreVia.Core.LanguageModel.IScope
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] FindSignature(PELTELOR.ElreVia.Core.LanguageModel.IExpression baseExpression);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature this[int iImplementedId] { get; }
    }
}
