// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class DescriptionDevicesStrings
    {
        public DescriptionDevicesStrings()
        {
        }
        public System.Collections.Generic.IList<object> dictLanguages { get; set; }

        public string stNamespace { get; set; }
    }
}
