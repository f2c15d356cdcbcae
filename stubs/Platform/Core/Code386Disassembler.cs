// Stand-in for the platform (declared from what its callers use).
using System;
using System.Text;

namespace PELTELOR.ElreVia.Core
{
    public class Code386Disassembler
    {
        public Code386Disassembler()
        {
        }
        public int DisassembleInstruction(byte[] code, int nOffset, StringBuilder sbInstruction, bool isSSEInstruction)
        {
            throw new NotImplementedException();
        }
    }
}
