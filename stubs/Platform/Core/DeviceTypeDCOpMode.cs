// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeDCOpMode
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.DeviceTypeDCOpModeSM> Sm { get; set; }

        public string AssignActivate { get; set; }

        public PELTELOR.ElreVia.Core.IShiftTimeSync1 ShiftTimeSync1 { get; set; }

        public PELTELOR.ElreVia.Core.IShiftTimeSync0 ShiftTimeSync0 { get; set; }

        public PELTELOR.ElreVia.Core.ICycleTimeSync1 CycleTimeSync1 { get; set; }

        public PELTELOR.ElreVia.Core.ICycleTimeSync0 CycleTimeSync0 { get; set; }

        public string Desc { get; set; }

        public string Name { get; set; }
    }
}
