// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Device
{
    public class DescriptionDevicesStringsLanguage
    {
        public DescriptionDevicesStringsLanguage()
        {
        }
        public IList<object> dictLanguageStrings { get; set; }

        public string stLanguage { get; set; }
    }
}
