// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Logging
{
    public interface IBPManager4 : IBPManager3
    {
        uint GetExecutionpointsCRC(Guid applicationGuid);
    }
}
