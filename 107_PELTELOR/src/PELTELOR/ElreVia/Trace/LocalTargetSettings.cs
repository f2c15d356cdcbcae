/*
 * Gives the trace code static access to three registered target settings, each looked up by path
 * from APEnvironment.TargetSettingsProvider anew on every property read.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.TargetSettings;


namespace PELTELOR.ElreVia.Trace
{
	#region - registered target setting -

	/// <summary>
	/// The class is tagged with a TypeGuid and implements ITargetSettingsUser, while its members
	/// are static lookups that keep no state of their own.
	/// </summary>
	[TypeGuid("{92255EA4-7609-49C2-8EB7-DAD28EE0E6B8}")]
	class LocalTargetSettings : ITargetSettingsUser
	{
	    #region - implementation - 

        internal static IRegisteredTargetSetting RuntimeVersion
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
            }
        }   

        internal static IRegisteredTargetSetting Tracemanager
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("trace\\tracemanager");
            }
        }  

        internal static IRegisteredTargetSetting SystemTasks
        {
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting("trace\\systemtasks");
            }
        }
		#endregion
	}

	#endregion
}
