// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataLocationInformation
    {
        IBreakpoint Breakpoint { get; }

        ICompiledPOU CompiledPOU { get; }

        string EditorInstancePath { get; }

        ISourcePosition SourcePosition { get; }

        IVarRef VarRef { get; }

        string InstancePath { get; }
    }
}
