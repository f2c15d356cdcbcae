// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeDCOpMode
    {
        [System.Xml.Serialization.XmlElement("Sm")]
        public DeviceTypeDCOpModeSM[] Sm { get; set; }

        public string AssignActivate { get; set; }

        public IShiftTimeSync1 ShiftTimeSync1 { get; set; }

        public IShiftTimeSync0 ShiftTimeSync0 { get; set; }

        public ICycleTimeSync1 CycleTimeSync1 { get; set; }

        public ICycleTimeSync0 CycleTimeSync0 { get; set; }

        public string Desc { get; set; }

        public string Name { get; set; }
    }
}
