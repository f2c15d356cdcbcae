// The part's EtherCAT description/configuration schema class, written from what its callers use.
namespace PELTELOR.ElreVia.Ethercat.EtherCATInfoClass
{
    public interface IDc
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.DeviceTypeDCOpMode> OpMode { get; }
    }
}
