// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEndDisassembler
    {
        void DisassembleCodeBuffer(System.IO.Stream stream, PELTELOR.ElreVia.Core.LanguageModel.IBreakpointList bpTable, PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou, System.IO.TextWriter tw);
    }
}
