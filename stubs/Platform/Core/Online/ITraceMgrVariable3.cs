// Stand-in for the platform (declared from what its callers use): the device trace manager's variable
// with the samples it read last.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrVariable3 : ITraceMgrVariable
    {
        List<ulong> TimeStampBuffer { get; }

        IValueBuffer ValueBuffer { get; }
    }
}
