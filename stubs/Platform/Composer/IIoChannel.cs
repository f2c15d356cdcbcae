// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIoChannel : IIoConnection
    {
        string DevicePath { get; }

        string VisibleElemPath { get; }

        string SubElemIdPath { get; }

        uint ParamId { get; }

        int? ConnectorId { get; }

    }
}
