// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrInfo3 : PELTELOR.ElreVia.Utilities.ITraceMgrInfo2
    {
        System.Collections.Generic.IList<byte> Monitoring2ByteCode { get; set; }

        int nBitOffset { get; set; }

        uint uiSize { get; set; }

        PELTELOR.ElreVia.Core.Online.AddressFlags afAddressFlags { get; set; }
    }
}
