// Stand-in for the platform's x86 disassembler. It decodes no mnemonics: it lists the bytes of an
// instruction and gives their count as the instruction's length.
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.Core
{
    public class Code386Disassembler
    {
        public int DisassembleInstruction(byte[] code, int nOffset, StringBuilder sbInstruction, bool isSSEInstruction)
        {
            if (code == null || code.Length == 0)
                return 0;
            sbInstruction.Append("db ").Append(string.Join(" ", code.Select(b => b.ToString("X2"))));
            return code.Length;
        }
    }
}
