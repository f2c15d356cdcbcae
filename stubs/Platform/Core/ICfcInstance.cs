// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ICfcInstance
    {
        ICfcName CfcName { get; }

        Guid CfcGuid { get; }
    }
}
