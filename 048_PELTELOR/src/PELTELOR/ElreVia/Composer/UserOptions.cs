/*
 * Stores a window position, window sizes, two split sizes and a boolean flag under the personal
 * option root, in the SUB_KEY subkey. Point and Size values are written and read as
 * invariant-culture strings through TypeDescriptor converters, while the ints and the bool are
 * stored as their own types. Each getter returns a fixed default when no value of the expected
 * type is present. OptionKey is looked up again on every access.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using System.ComponentModel;


namespace PELTELOR.ElreVia.Composer
{
    static class UserOptions
    {
        static readonly string CONFIG_MODULE_DLG_SELECTABLE_ONLY = "ConfigModuleDlgSelectableOnly";
        static readonly string CONFIG_WINDOW_POSITION = "ConfigWindowPosition";
        static readonly string CONFIG_WINDOW_SIZE = "ConfigWindowSize";
        static readonly string CONFIG_SPLIT_SIZE_1 = "ConfigSplitSize1";
        static readonly string CONFIG_SPLIT_SIZE_2 = "ConfigSplitSize2";
        static readonly string WIZARD_WINDOW_SIZE = "WizrardWindowSize";
        static readonly string SUB_KEY = "{B0D0606B-D7C5-466C-BF3F-7AA8B0EB42F8}";
        /// <summary>
        /// These converters give a string round trip. Setters call ConvertToInvariantString and
        /// getters call ConvertFromInvariantString, so stored text parses the same way under any
        /// culture.
        /// </summary>
        static readonly TypeConverter POINT_CONVERTER = TypeDescriptor.GetConverter(typeof(Point));
        static readonly TypeConverter SIZE_CONVERTER = TypeDescriptor.GetConverter(typeof(Size));

        internal static Point ConfigWindowPosition
        {
            get
            {
                if (OptionKey.HasValue(CONFIG_WINDOW_POSITION, typeof(string)))
                {
                    // Text that does not parse as a Point is not caught, so the converter's
                    // exception reaches the caller.
                    return (Point)POINT_CONVERTER.ConvertFromInvariantString((string)OptionKey[CONFIG_WINDOW_POSITION]);
                }
                // Returns (-1, -1) when no string value is stored.
                return new Point(-1, -1);
            }
            set
            {
                OptionKey[CONFIG_WINDOW_POSITION] = POINT_CONVERTER.ConvertToInvariantString(value);
            }
        }

        internal static Size ConfigWindowSize
        {
            get
            {

                if (OptionKey.HasValue(CONFIG_WINDOW_SIZE, typeof(string)))
                {
                    return (Size)SIZE_CONVERTER.ConvertFromInvariantString((string)OptionKey[CONFIG_WINDOW_SIZE]);
                }
                // Returns 600 by 455 unless a size string is stored. WizardWindowSize follows the
                // same pattern with 550 by 420.
                return new Size(600, 455);
            }
            set
            {
                OptionKey[CONFIG_WINDOW_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value);
            }
        }

        internal static Size WizardWindowSize
        {
            get
            {

                if (OptionKey.HasValue(WIZARD_WINDOW_SIZE, typeof(string)))
                {
                    return (Size)SIZE_CONVERTER.ConvertFromInvariantString((string)OptionKey[WIZARD_WINDOW_SIZE]);
                }
                return new Size(550, 420);
            }
            set
            {
                OptionKey[WIZARD_WINDOW_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value);
            }
        }

        internal static int ConfigSplitSize1
        {
            get
            {

                // The split sizes are plain ints stored directly, with defaults of 250 and 150.
                if (OptionKey.HasValue(CONFIG_SPLIT_SIZE_1, typeof(int)))
                {
                    return (int)OptionKey[CONFIG_SPLIT_SIZE_1];
                }
                return 250;
            }
            set
            {
                OptionKey[CONFIG_SPLIT_SIZE_1] = value;
            }
        }

        internal static int ConfigSplitSize2
        {
            get
            {

                if (OptionKey.HasValue(CONFIG_SPLIT_SIZE_2, typeof(int)))
                {
                    return (int)OptionKey[CONFIG_SPLIT_SIZE_2];
                }
                return 150;
            }
            set
            {
                OptionKey[CONFIG_SPLIT_SIZE_2] = value;
            }
        }

        internal static bool ConfigModuleDlgSelectableOnly
        {
            get
            {
                // Returns false unless a bool is stored and that bool is true. The && keeps the
                // cast from running when HasValue reports no bool.
                return OptionKey.HasValue(CONFIG_MODULE_DLG_SELECTABLE_ONLY, typeof(bool)) && (bool)OptionKey[CONFIG_MODULE_DLG_SELECTABLE_ONLY];
            }
            set
            {
                OptionKey[CONFIG_MODULE_DLG_SELECTABLE_ONLY] = value;
            }
        }
        
        /// <summary>
        /// Looked up anew on every access, so each getter reaches it twice, once for HasValue and
        /// once for the value, while each setter reaches it once.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                IOptionStorage os = SystemInstances.OptionStorage;
                return os.GetRootKey(OptionRoot.Personal).CreateSubKey(SUB_KEY);
            }

        }
    }
}
