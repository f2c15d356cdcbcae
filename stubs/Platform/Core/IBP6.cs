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

        string Condition { get; }

        string CodeToExecute { get; set; }

        Guid ObjectGuid { get; }

        string LogMessageFormat { get; }

        int HitCount { get; }

        HitCountCondition HitCountCondition { get; }

        string[] Tasks { get; }

        int Length { get; }

        long Position { get; }

        int ProjectHandle { get; }

        string Data { get; }

        bool Watchpoint { get; }
    }
}
