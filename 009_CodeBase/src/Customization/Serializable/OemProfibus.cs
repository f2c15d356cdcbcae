/*
 * Two vendor ID strings read as child elements, exposed by Oem.Profibus.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemProfibus
    {
        public string NX5110VendorId { get; set; }

        public string NX5210VendorId { get; set; }
    }
}
