// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IExprement
    {
        PELTELOR.ElreVia.Utilities.ICodeGeneratorAttributes CGAttributes { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition Position { get; }

        void AddWarning(string stWarning);

        void AddError(string stError);

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint SetBreakpoint(int nOffset, byte bySize);
        object[] cases { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type { get; }

        bool IsLiteral { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Literal(PELTELOR.ElreVia.Core.LanguageModel.IScope m_scope);

        void AcceptVisitor(PELTELOR.ElreVia.Core.LanguageModel.IExprVisitor visitor);
    }
}
