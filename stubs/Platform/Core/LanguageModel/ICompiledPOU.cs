// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU
    {
        int SignatureId { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpointList BreakpointList { get; }

        PELTELOR.ElreVia.Core.ICompiledCode CompiledCode { get; set; }

        string Name { get; }

        int TimeStamp { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition ImplicitReturnPosition { get; }

        object ParseTree { get; }

        int ScratchSize { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition GetSourcePositionOfBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint);

        bool GetFlag(object localVariables);
    }
}
