/*
 * Persists the inline monitoring display mode as a single integer under a fixed sub-key of the
 * plugin-user option root, read and written through the static DisplayMode property.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal abstract class OnlineOptionsHelper
    {
        public static readonly string DISPLAY_MODE = "DisplayMode";
        public static readonly string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

        /// <summary>
        /// These are the values kept under DISPLAY_MODE. InlineMonitoringDisplayMode continues the
        /// numbering at 3 and 4, so all five values stay distinct.
        /// </summary>
        public const int DISPLAYMODE_BINARY = 0;
        public const int DISPLAYMODE_DECIMAL = 1;
        public const int DISPLAYMODE_HEXADECIMAL = 2;

        /// <summary>
        /// The display mode values by which inline monitoring shows the initial value or the IEC
        /// type instead of the current value.
        /// </summary>
        public static class InlineMonitoringDisplayMode
        {
            public const int DISPLAY_INITIALVALUE = 3;
            public const int DISPLAY_IECTYPE = 4;
        }
        
        #region Display-Mode Properties

        public static int DisplayMode
        {
            set
            {
                OptionKey[DISPLAY_MODE] = value;
            }
            get
            {
                // A stored entry counts only if it is an int. A missing entry, or one of another
                // type, yields DISPLAYMODE_DECIMAL (1).
                if (OptionKey.HasValue(DISPLAY_MODE, typeof(int)) == true)
                    return (int)OptionKey[DISPLAY_MODE];
                else
                    return DISPLAYMODE_DECIMAL;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// The key is looked up again on every get or set, so no key handle is kept between calls.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.PluginUser).CreateSubKey(SUB_KEY);
            }
        }

        #endregion
    }
}
