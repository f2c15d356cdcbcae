// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Language
{
    public class CFCCommandCategory
    {
        public static Guid TypeGuid { get; set; }
    }
}
