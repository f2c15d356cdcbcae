/* Stand-in for the native x86 disassembler library (x86-64-Disassembler.dll) where there is no
   Windows (Mono on Linux): its entry point Disassemble decodes one instruction through Capstone
   (Debian's libcapstone) and writes it as "mnemonic operands" into the caller's buffer. The file
   keeps the Windows library's name, which its callers look for. */
#include <capstone/capstone.h>
#include <stdint.h>
#include <stdio.h>

/* The length of the instruction at the start of code (0 when none decodes); 32-bit code unless
   x86_64 is set. */
int32_t Disassemble(const uint8_t *code, uint32_t length, uint32_t address, char *out, int32_t size, int32_t x86_64)
{
    csh handle;
    cs_insn *insn;
    int32_t result = 0;
    if (out != NULL && size > 0)
        out[0] = '\0';
    if (cs_open(CS_ARCH_X86, x86_64 ? CS_MODE_64 : CS_MODE_32, &handle) != CS_ERR_OK)
        return 0;
    if (cs_disasm(handle, code, length, address, 1, &insn) == 1)
    {
        if (out != NULL && size > 0)
            snprintf(out, (size_t)size, insn->op_str[0] ? "%s %s" : "%s%s", insn->mnemonic, insn->op_str);
        result = (int32_t)insn->size;
        cs_free(insn, 1);
    }
    cs_close(&handle);
    return result;
}
