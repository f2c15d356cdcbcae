// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleStatusEventArgs
    {
        System.Guid ObjectGuid { get; }

        object ProjectHandle { get; }

        int ConnectorId { get; }
    }
}
