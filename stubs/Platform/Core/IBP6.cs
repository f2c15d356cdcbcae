// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IBP6 : IBP5
    {
        IEnumerable<string> InstancePaths { get; }

        bool Locked { get; }

        bool Visible { get; set; }

        string LogMessageFormat { get; }

        int HitCount { get; }

        HitCountCondition HitCountCondition { get; }
    }
}
