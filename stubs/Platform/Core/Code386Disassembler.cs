// Stand-in for the platform's x86 disassembler: it hands each instruction on to the native x86
// disassembler library (its stand-in in stubs/X86Disassembler, over Capstone) and gives the length
// that the library decoded (0: no instruction).
using System.Runtime.InteropServices;
using System.Text;

namespace PELTELOR.ElreVia.Core
{
    public class Code386Disassembler
    {
        [DllImport("x86-64-Disassembler.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int Disassemble(byte[] code, uint uiLength, uint uiAddress, StringBuilder sbOutput, int nSize, bool bX86_64);

        public int DisassembleInstruction(byte[] code, int nOffset, StringBuilder sbInstruction, bool isSSEInstruction)
        {
            if (code == null || code.Length == 0)
                return 0;
            var sbOutput = new StringBuilder(100);
            int nLength = Disassemble(code, (uint)code.Length, (uint)nOffset, sbOutput, sbOutput.Capacity, false);
            sbInstruction.Append(sbOutput.ToString());
            return nLength;
        }
    }
}
