// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IImageIndexes
    {
        object Online { get; }

        object Error { get; }

        object TCP_IP_Error { get; }

        object TCP_IP { get; }

        object Modbus { get; }
    }
}
