// Stand-in for the platform's OEM customization: the vendor's settings by section and key, as the
// IOEMCustomizationProvider components of the loaded parts answer them (the first that has a value).
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Host
{
    public class OEMCustomization : IOEMCustomization
    {
        IOEMCustomizationProvider[] _providers;

        IOEMCustomizationProvider[] Providers
        {
            get
            {
                if (_providers == null)
                    _providers = ComponentManager.Singleton.CreateAll(typeof(IOEMCustomizationProvider)).Cast<IOEMCustomizationProvider>().ToArray();
                return _providers;
            }
        }

        /// <summary>The folder name of the product under the user's and the machine's data folders.</summary>
        public string ProductPathComponent
        {
            get { return "ElreVia"; }
        }

        public bool HasValue(string stSection, string stKey)
        {
            return Providers.Any(p => p.HasValue(stSection, stKey));
        }

        /// <summary>The value of the first provider that has one, or null.</summary>
        public object GetValue(string stSection, string stKey)
        {
            IOEMCustomizationProvider provider = Providers.FirstOrDefault(p => p.HasValue(stSection, stKey));
            return provider == null ? null : provider.GetValue(stSection, stKey);
        }

        public string GetStringValue(string stSection, string stKey)
        {
            object value = GetValue(stSection, stKey);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>False when no provider has the value.</summary>
        public bool GetBoolValue(string stSection, string stKey)
        {
            object value = GetValue(stSection, stKey);
            return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public int? GetIntValue(string stSection, string stKey)
        {
            object value = GetValue(stSection, stKey);
            return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
