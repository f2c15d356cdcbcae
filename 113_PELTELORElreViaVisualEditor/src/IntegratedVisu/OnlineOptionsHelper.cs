using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Helper class for handling visualization editor options
    /// </summary>
    internal static class OnlineOptionsHelper
    {
        /// <summary>
        /// These constants are not used by the DisplayMode property, which casts the stored int
        /// straight to DisplayMode.
        /// </summary>
        private const int DISPLAYMODE_BINARY = 0;
        private const int DISPLAYMODE_DECIMAL = 1;
        private const int DISPLAYMODE_HEXADECIMAL = 2;
        /// <summary>
        /// Gets or sets the display mode
        /// </summary>
        public static DisplayMode DisplayMode
        {
            get
            {
                // When no int is stored, the mode defaults to Decimal.
                if (OptionKey.HasValue(DISPLAY_MODE, typeof(int)))
                    return (DisplayMode)OptionKey[DISPLAY_MODE];
                else return DisplayMode.Decimal;
            }
            set
            {
                // The enum is stored as is. The getter reads it back only if the storage holds it
                // as an int.
                OptionKey[DISPLAY_MODE] = value;
            }
        }
        /// <summary>
        /// Name for DisplayMode
        /// </summary>
        private static readonly string DISPLAY_MODE = "DisplayMode";
        /// <summary>
        /// Unique identifier for the sub key where options of visu editor are stored
        /// </summary>
        public static readonly string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";
        /// <summary>
        /// Gets the visu editor Option key
        /// </summary>
        private static IOptionKey OptionKey
        {
            // Opens or creates the user-level sub key on every access.
            get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }
    }
}
