/*
 * Exposes four target settings as static properties, and each one is looked up by key from the
 * environment's target settings provider on every read rather than cached.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.RISCFrontEnd;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
    [TypeGuid("{BAF3E184-F425-4801-A859-428AF26F5463}")]
   	internal class LocalTargetSettings : ITargetSettingsUser
	{
        /// <summary>
        /// Keys are backslash-separated paths. The doubled backslash is a C# escape, so the key
        /// text holds a single backslash.
        /// </summary>
        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");}
        }

        internal static IRegisteredTargetSetting BackendGuid
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\backend-guid"); }
        }

        internal static IRegisteredTargetSetting SetNextStatementSupported
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\set_next_statement_supported"); }
        }

        /// <summary>
        /// Unlike the other three, this key comes from a CGConstants constant rather than a string
        /// literal.
        /// </summary>
        internal static IRegisteredTargetSetting BreakpointMarkAfterExternalCall
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL); }
        }
    }



}
