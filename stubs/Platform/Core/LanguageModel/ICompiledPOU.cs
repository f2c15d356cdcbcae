// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU
    {
        int SignatureId { get; }

        IBreakpointList BreakpointList { get; }

        ICompiledCode CompiledCode { get; set; }

        string Name { get; }

        int TimeStamp { get; }

        ISourcePosition ImplicitReturnPosition { get; }

        IStatement ParseTree { get; }

        int ScratchSize { get; }

        ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint breakpoint);

        bool GetFlag(CompiledPOUFlags flag);
    }
}
