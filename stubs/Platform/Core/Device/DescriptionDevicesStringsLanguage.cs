// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class DescriptionDevicesStringsLanguage
    {
        public DescriptionDevicesStringsLanguage()
        {
        }
        public System.Collections.Generic.IList<object> dictLanguageStrings { get; set; }

        public string stLanguage { get; set; }
    }
}
