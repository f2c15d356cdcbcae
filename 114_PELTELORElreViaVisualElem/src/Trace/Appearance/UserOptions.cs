using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// The trace appearance that the user saved as default, kept in the user options. Null when none
    /// is saved (or the stored value has another type).
    /// </summary>
    internal static class UserOptions
    {
        private const string SUB_KEY = "VisualElem.Trace.Appearance";
        private const string DEFAULT_APPEARANCE = "DefaultAppearance";

        internal static IAppearanceSettings DefaultAppearance
        {
            get
            {
                IOptionKey key = OptionKey;
                return key.HasValue(DEFAULT_APPEARANCE, typeof(IAppearanceSettings)) ? (IAppearanceSettings)key[DEFAULT_APPEARANCE] : null;
            }
            set
            {
                OptionKey[DEFAULT_APPEARANCE] = value;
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
