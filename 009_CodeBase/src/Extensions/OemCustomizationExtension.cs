using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;

namespace CodeBase.Extensions
{
    /// <summary>Provide helper methods to interface <see cref="IOEMCustomization"/></summary>
    public static class OemCustomizationExtension
    {
        /// <summary>Get the bool value of a given section and key</summary>
        /// <param name="oemCustomization">The object that will be extended</param>
        /// <param name="section">The section</param>
        /// <param name="key">The key</param>
        /// <param name="defaultValue">The default value, if don't exists</param>
		/// <returns>True if the value exists and is boolean else <paramref name="defaultValue"/></returns>
		public static bool GetBoolValue(this IOEMCustomization oemCustomization, string section, string key, bool defaultValue)
		{
			// A value of any other type than bool is treated as missing and the default is
			// returned.
			if (oemCustomization.HasValue(section, key))
			{
				var value = oemCustomization.GetValue(section, key);

				if (value is bool)
				{
					return ((bool)value);
				}
			}

			return defaultValue;
		}
    }
}
