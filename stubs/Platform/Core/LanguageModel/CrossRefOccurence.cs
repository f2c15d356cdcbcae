// Stand-in for the platform (declared from what its callers use): where a cross reference occurs,
// flags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum CrossRefOccurence
    {
        Declaration = 0x1,
        Code = 0x2,
        TypeCheck = 0x4,
        Read = 0x8,
        Write = 0x10,
        Address = 0x20,
        SELFDESCR = 0x40,
        nameDeclaration = 0x80
    }
}
