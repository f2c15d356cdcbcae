using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Helper class for access to the options "Common Dialog Options"
    /// </summary>
    static class DialogOptionsHelper
    {
        private const string ONLY_RECENT_LIBRARIES_KEY = "OnlyRecentLibraries";
        private const string OVERWRITEPROFILE_WITHOUT_PROMPT = "OverwriteProfileWithoutPrompt";
        /// <summary>
        /// All dialog options live under this per-user subkey of the current-user option root.
        /// </summary>
        private const string SUB_KEY = "{AAB3D6D6-EC65-4daf-80A8-375C59DDB43C}";

        /// <summary>
        /// Gets or sets the value of the option "Only Recent Libraries"
        /// </summary>
        public static bool OnlyRecentLibraries
        {
            get
            {
                IOptionKey key = GetUserOptionKey();
                // Defaults to true when the key is missing or holds no boolean value, so the
                // option is on until a user turns it off.
                return key == null || 
                    !key.HasValue(ONLY_RECENT_LIBRARIES_KEY, typeof(bool)) || (bool)key[ONLY_RECENT_LIBRARIES_KEY];
            }
            set 
            { 
                GetUserOptionKey()[ONLY_RECENT_LIBRARIES_KEY] = value;
            }
        }
        /// <summary>
        /// Gets or sets the value of the option "Overwrite profile without prompt"
        /// </summary>
        public static bool OverwriteProfileWithoutPrompt
        {
            get
            {
                IOptionKey key = GetUserOptionKey();
                // Defaults to false when the key is missing or holds no boolean value, so a prompt
                // is shown unless the user opted out.
                return key != null &&
                    key.HasValue(OVERWRITEPROFILE_WITHOUT_PROMPT, typeof(bool)) && (bool)key[OVERWRITEPROFILE_WITHOUT_PROMPT];
            }
            set
            {
                GetUserOptionKey()[OVERWRITEPROFILE_WITHOUT_PROMPT] = value;
            }
        }

        private static IOptionKey GetUserOptionKey()
        {
            // CreateSubKey is used for both reading and writing, so the subkey is created on first
            // access even by a getter.
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY);
        }
    }
}
