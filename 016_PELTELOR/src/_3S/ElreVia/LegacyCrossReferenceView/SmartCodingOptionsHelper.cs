/*
 * Reports whether automatic cross-referencing is enabled, reading a bool from a computer-wide
 * option key under a fixed subkey. When no bool is stored, it reports true.
 */
using PELTELOR.ElreVia.Core.Options;
using OptionRoot = PELTELOR.ElreVia.Core.Options.OptionRoot;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
    #region SmartCodingOptionsHelper
    abstract class SmartCodingOptionsHelper
    {
        #region Data
        private static readonly string ENABLE_AUTOCROSSREF = "EnableAutoCrossRef";
        private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
        #endregion

        #region Interface Funtions
        public static bool EnableAutoCrossRef
        {
            get
            {
                // A missing value, or a stored value that is not a bool, counts as enabled.
                if (OptionKey.HasValue(ENABLE_AUTOCROSSREF, typeof(bool)) == false)
                {
                    return true;
                }
                return (bool)OptionKey[ENABLE_AUTOCROSSREF];
            }
        }
        #endregion

        #region Helpers
        private static IOptionKey OptionKey
        {
            get
            {
                // The subkey is fetched again on every read through CreateSubKey.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Computer).CreateSubKey(SUB_KEY);
            }
        }
        #endregion
    }
    #endregion
}
