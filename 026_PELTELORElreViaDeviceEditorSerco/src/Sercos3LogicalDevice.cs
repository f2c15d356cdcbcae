using System;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A logical (safety) device inside a Sercos III device: its CIP safety description and the
    /// safety application it runs.
    /// </summary>
    public class Sercos3LogicalDevice
    {
        public Sercos3Device Device;
        public CSosType CSos;
        public CSosTypeSafetyApplication CSosApplication;
        public string DeviceIdentification;
        public string DeviceVersion;

        /// <summary>
        /// MD5 of the data as upper-case hex digits.
        /// </summary>
        public static string CreateMD5String(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(data);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
