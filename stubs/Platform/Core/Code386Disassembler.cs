// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class Code386Disassembler
    {
        public Code386Disassembler()
        {
        }
        public int DisassembleInstruction(byte[] code, int nOffset, System.Text.StringBuilder sbInstruction, bool isSSEInstruction)
        {
            throw new System.NotImplementedException();
        }
    }
}
