// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ILoggerPosObject : PELTELOR.ElreVia.Core.Objects.ILoggerPos
    {
        long Position { get; }

        System.Guid ObjectGuid { get; }

        int Project { get; }
    }
}
