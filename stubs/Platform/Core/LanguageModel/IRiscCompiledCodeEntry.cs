// Stand-in for the platform (declared from what its callers use).
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An entry of RISC compiled code: an instruction, a branch, a table, a constant or a comment.</summary>
    public interface IRiscCompiledCodeEntry
    {
        uint CodeSize { get; }

        string ErrorMessage { get; }

        IBreakpoint Breakpoint { get; set; }

        bool IsInstruction();

        void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd);

        /// <summary>Sets the distance from the end of the entry to the label; false when the entry does not use it.</summary>
        bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd);

        void AddRelocations(IRiscRelocationList rl, int nCurrentOffset);

        void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc);

        bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd);
    }
}
