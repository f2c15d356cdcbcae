// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IStackRelativeAddressInfo
    {
        int Offset { get; }

        object SizeCode { get; }

        object OffsetCode { get; }

        object Size { get; }

        object AreaCode { get; }
    }
}
