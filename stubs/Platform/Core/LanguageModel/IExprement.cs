// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExprement
    {
        ICodeGeneratorAttributes CGAttributes { get; set; }

        ISourcePosition Position { get; }

        void AddWarning(string stWarning);

        void AddError(string stError);

        IBreakpoint SetBreakpoint(int nOffset, byte bySize);

        ICompiledType Type { get; }

        bool IsLiteral { get; }

        ILiteralValue Literal(IScope m_scope);

        void AcceptVisitor(IExprVisitor visitor);
    }
}
