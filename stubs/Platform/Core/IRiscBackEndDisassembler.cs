// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEndDisassembler
    {
        void DisassembleCodeBuffer(Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw);
    }
}
