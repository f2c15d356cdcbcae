// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A node of the parse tree: a statement or an expression.</summary>
    public interface IExprement
    {
        ICodeGeneratorAttributes CGAttributes { get; set; }

        ISourcePosition Position { get; }

        ICompiledType Type { get; }

        bool IsLiteral { get; }

        void AddWarning(string stWarning);

        void AddError(string stError);

        IBreakpoint SetBreakpoint(int nOffset, byte bySize);

        ILiteralValue Literal(IScope scope);

        void AcceptVisitor(IExprVisitor visitor);
    }
}
