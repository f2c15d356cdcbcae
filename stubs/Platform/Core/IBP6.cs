// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IBP6 : PELTELOR.ElreVia.Breakpoints.IBP5
    {
        System.Collections.Generic.IEnumerable<string> InstancePaths { get; }

        bool Locked { get; }

        bool Visible { get; set; }

        string Condition { get; }

        string CodeToExecute { get; set; }

        System.Guid ObjectGuid { get; }

        string LogMessageFormat { get; }

        int HitCount { get; }

        PELTELOR.ElreVia.Core.Online.HitCountCondition HitCountCondition { get; }

        string[] Tasks { get; }

        int Length { get; }

        long Position { get; }

        int ProjectHandle { get; }

        string Data { get; }

        bool Watchpoint { get; }
    }
}
