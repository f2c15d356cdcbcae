// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IUnroutableConnection
    {
        System.Drawing.Point EndPoint { get; }

        long ConnectionId { get; }

        System.Drawing.Point StartPoint { get; }
    }
}
