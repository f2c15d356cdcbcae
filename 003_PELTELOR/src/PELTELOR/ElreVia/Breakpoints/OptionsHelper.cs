using System.Collections;

using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// The breakpoints of the primary project, kept with the user's options of that project.
    /// </summary>
    internal static class OptionsHelper
    {
        internal static readonly string SUB_KEY = "{7C4D5E0A-3B1F-4A8E-9D62-5F0B8C1A2E37}";

        private static readonly string BREAKPOINT_LIST = "BreakpointList";

        /// <summary>The stored breakpoints (BP objects); an empty list when none were stored.</summary>
        internal static ArrayList BreakpointList
        {
            get
            {
                IOptionKey key = OptionKey;
                return key.HasValue(BREAKPOINT_LIST, typeof(ArrayList)) ? new ArrayList((ArrayList)key[BREAKPOINT_LIST]) : new ArrayList();
            }
            set
            {
                OptionKey[BREAKPOINT_LIST] = new ArrayList(value);
            }
        }

        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserProject).CreateSubKey(SUB_KEY); }
        }
    }
}
