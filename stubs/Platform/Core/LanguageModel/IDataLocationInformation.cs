// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataLocationInformation
    {
        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint Breakpoint { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU CompiledPOU { get; }

        string EditorInstancePath { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition SourcePosition { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef VarRef { get; }

        string InstancePath { get; }
    }
}
