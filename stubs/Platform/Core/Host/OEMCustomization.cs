// Stand-in for the platform's OEM customization: the settings a reseller's edition of the product
// overrides, by section and key. This edition overrides none, so every lookup finds no value.
namespace PELTELOR.ElreVia.Core.Host
{
    public class OEMCustomization : IOEMCustomization
    {
        public string ProductPathComponent
        {
            get { return "ElreVia"; }
        }

        public bool HasValue(string stSection, string stKey)
        {
            return false;
        }

        public object GetValue(string stSection, string stKey)
        {
            return null;
        }

        public string GetStringValue(string stSection, string stKey)
        {
            return null;
        }

        public bool GetBoolValue(string stSection, string stKey)
        {
            return false;
        }

        public int? GetIntValue(string stSection, string stKey)
        {
            return null;
        }
    }
}
