// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum CompiledPOUFlags
    {
        None = 0,
        LocalVariables = 0x1,
        Included = 0x2,
        IsDeclOnly = 0x4
    }
}
