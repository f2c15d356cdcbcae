// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface IIoDirectConnection : IIoConnection
    {
        string OtherInstancePath { get; }

        string OtherIoId { get; }
    }
}
