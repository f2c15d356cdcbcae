// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public interface IDc
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.DeviceTypeDCOpMode> OpMode { get; }
    }
}
