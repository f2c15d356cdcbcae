// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ITraceMgrVariable3 : ITraceMgrVariable2
    {
        string VisibilityVariableName { get; set; }

        List<ulong> TimeStampBuffer { get; }

        IValueBuffer ValueBuffer { get; }
    }
}
