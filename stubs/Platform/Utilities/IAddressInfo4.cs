// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IAddressInfo4 : PELTELOR.ElreVia.Core.IAddressInfo3
    {
        bool ContainsStackRelativeAddress { get; }
    }
}
