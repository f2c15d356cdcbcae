/*
 * Typed access to visualization options kept under one fixed subkey of the option storage. Most
 * settings live in the user-option root; GeneralPropertySupport checks the project-option root
 * first, then the user root, then the OEM customization. A getter returns its default when the
 * value is missing or stored with another type, and every setter writes to the user root.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    internal abstract class OptionHelper
    {
        #region helpers

        /// <summary>
        /// Subkey name under which all these options are stored, in both the user and the project
        /// root.
        /// </summary>
        private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

        #region key names

        private const string DEBUG_MODE = "DebugMode";
        public const string STANDARD_TEXT_FILE = "StandardTextFile";
        private const string GRID_ACTIVE = "GridActive";
        private const string GRID_SIZE = "GridSize";

        private const string GENERAL_PROPERTY_SUPPORT = "GeneralPropertySupport";
        private const string USE_TOOGLE_TAP_VARIABLE = "UseToogleTapVariable";
        #endregion

        internal static bool UseToggleTapVariable
        {
            get
            {
                // Defaults to true when no bool is stored.
                bool useToogleTapVariable = true;
                if (OptionKey.HasValue(USE_TOOGLE_TAP_VARIABLE, typeof(bool)))
                {
                    useToogleTapVariable = (bool)OptionKey[USE_TOOGLE_TAP_VARIABLE];
                }
                return useToogleTapVariable;
            }
        }

        public static bool GeneralPropertySupport
        {
            get
            {
                // Precedence is project option, then user option, then the "Visualization" OEM
                // value, else false. Example: a project value of false wins over a user value of
                // true.
                bool value = false;
                if (ProjectOptionKey.HasValue(GENERAL_PROPERTY_SUPPORT, typeof(bool)))
                    value = (bool)ProjectOptionKey[GENERAL_PROPERTY_SUPPORT];
                else if (OptionKey.HasValue(GENERAL_PROPERTY_SUPPORT, typeof(bool)))
                    value = (bool)OptionKey[GENERAL_PROPERTY_SUPPORT];
                else
                {
                    IOEMCustomization oemCust = APEnvironment.Engine.OEMCustomization;
                    if (oemCust.HasValue("Visualization", GENERAL_PROPERTY_SUPPORT))
                        value = oemCust.GetBoolValue("Visualization", GENERAL_PROPERTY_SUPPORT);
                }
                return value;
            }
        }

        public static bool DebugMode
        {
            get
            {
                if (OptionKey.HasValue(DEBUG_MODE, typeof(bool)))
                    return (bool)OptionKey[DEBUG_MODE];
                return false;
            }
            set
            {
                OptionKey[DEBUG_MODE] = value;
            }
        }

        public static bool GridActive
        {
            get
            {
                if (OptionKey.HasValue(GRID_ACTIVE, typeof(bool)))
                    return (bool)OptionKey[GRID_ACTIVE];
                return false;
            }
            set
            {
                OptionKey[GRID_ACTIVE] = value;
            }
        }

        public static int GridSize
        {
            get
            {
                if (OptionKey.HasValue(GRID_SIZE, typeof(int)))
                    return (int)OptionKey[GRID_SIZE];
                // Default grid size is 10 when no int is stored.
                return 10;
            }
            set
            {
                OptionKey[GRID_SIZE] = value;
            }
        }

        public static string StandardTextFile
        {
            get
            {
                if (OptionKey.HasValue(STANDARD_TEXT_FILE, typeof(string)))
                    return (string)OptionKey[STANDARD_TEXT_FILE];
                // An absent or non-string value reads as an empty string.
                return string.Empty;
            }
            set
            {
                OptionKey[STANDARD_TEXT_FILE] = value;
            }
        }

        #endregion


        /// <summary>
        /// Reached anew on each access through CreateSubKey; nothing is cached.
        /// </summary>
        private static IOptionKey ProjectOptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectOption).CreateSubKey(SUB_KEY);
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserOption).CreateSubKey(SUB_KEY);
            }
        }
    }
}
