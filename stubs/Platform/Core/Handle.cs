// Stand-in for the platform (declared from what its callers use): what names an object of a
// project (a source position is one).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface Handle
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }
    }
}
