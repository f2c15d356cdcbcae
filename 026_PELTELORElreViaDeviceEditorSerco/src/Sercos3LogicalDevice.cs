using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using System;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3LogicalDevice
    {
        public static string CreateMD5String(byte[] arrBytesForSafetyConfigParam)
        {
            throw new NotImplementedException();
        }

        public Sercos3LogicalDevice()
        {
        }
        public ICSos CSos { get; set; }

        public string DeviceVersion { get; set; }

        public string DeviceIdentification { get; set; }

        public Sercos3Device Device { get; set; }

        public CSosTypeSafetyApplication CSosApplication { get; set; }
    }
}
