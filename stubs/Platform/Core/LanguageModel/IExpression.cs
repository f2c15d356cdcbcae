// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression
    {
        bool IsLiteral { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type { get; }

        int ScratchOffset { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation DataLocation(PELTELOR.ElreVia.Core.LanguageModel.IScope scope);

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Literal(PELTELOR.ElreVia.Core.LanguageModel.IScope scope);

        void AcceptVisitor(PELTELOR.ElreVia.Core.LanguageModel.IExprVisitor visitor);
    }
}
