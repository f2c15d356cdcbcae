// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBP5 : PELTELOR.ElreVia.Utilities.IBP4
    {
        int Length { get; }

        long Position { get; }

        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        string Data { get; }

        int DataLength { get; }

        bool IsEnabled { get; }

        string Condition { get; }

        bool IsDataBreakpoint();
    }
}
