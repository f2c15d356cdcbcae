using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The options the alarm configuration reads: whether the texts of the visualization are
    /// unicode strings (the machine's option of the visual editor). A missing value reads false.
    /// </summary>
    internal static class OptionsHelper
    {
        private const string VISUAL_EDITOR_SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
        private const string UNICODE_STRINGS = "UnicodeStrings";

        public static bool UseUnicodeStrings
        {
            get
            {
                IOptionKey key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(VISUAL_EDITOR_SUB_KEY);
                return key.HasValue(UNICODE_STRINGS, typeof(bool)) && (bool)key[UNICODE_STRINGS];
            }
        }
    }
}
