// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBP
    {
        int Length { get; }

        long Position { get; }

        bool IsEnabled { get; }

        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        System.Guid ApplicationGuid { get; }

        string[] Tasks { get; }
    }
}
