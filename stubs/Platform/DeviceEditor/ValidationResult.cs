// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class ValidationResult
    {
        public string message { get; set; }

        public long position { get; set; }

        public Guid objectGuid { get; set; }
    }
}
