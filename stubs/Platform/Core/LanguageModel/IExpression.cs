// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExpression
    {
        bool IsLiteral { get; }

        ICompiledType Type { get; }

        int ScratchOffset { get; }

        IDataLocation DataLocation(IScope scope);

        ILiteralValue Literal(IScope scope);

        void AcceptVisitor(IExprVisitor visitor);
    }
}
