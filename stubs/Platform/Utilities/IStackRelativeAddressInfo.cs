// Stand-in for the platform's stack relative address info: an address relative to the stack frame,
// given by area code, offset and size codes.
namespace PELTELOR.ElreVia.Utilities
{
    public interface IStackRelativeAddressInfo
    {
        int Offset { get; }

        byte SizeCode { get; }

        byte OffsetCode { get; }

        int Size { get; }

        int AreaCode { get; }
    }
}
