/*
 * Maps each target setting the task configuration needs to its path in the settings tree, and
 * fetches the registered setting from the injected provider on every access. Callers then read the
 * setting's value against a particular device's settings, as NewTargetTaskInfo does, so this class
 * knows paths but holds no values. Nothing is cached: every getter goes through APEnvironment,
 * whose first use triggers dependency injection.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// The target settings the task configuration reads, by their paths in the settings tree. Each
    /// access asks the provider anew.
    /// </summary>
    [TypeGuid("{3D2B7E4A-61C8-4F0D-9A35-B8E1C6D2F047}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>
        /// Each doubled backslash in these literals is a single backslash, the separator between
        /// levels of the tree.
        /// </summary>
        internal static IRegisteredTargetSetting RuntimeVersion { get { return Get("runtime_identification\\version"); } }
        /// <summary>
        /// The only path here taken from a shared constant, CGConstants.TRG_BYTESUPPORT, rather
        /// than written out.
        /// </summary>
        internal static IRegisteredTargetSetting ByteSupport { get { return Get(CGConstants.TRG_BYTESUPPORT); } }
        internal static IRegisteredTargetSetting SimpleCycle { get { return Get("runtime_features\\simple_cycle"); } }
        internal static IRegisteredTargetSetting CycleControlInIec { get { return Get("runtime_features\\cycle_control_in_iec"); } }
        internal static IRegisteredTargetSetting SupportProfiling { get { return Get("taskconfiguration\\supportprofiling"); } }
        /// <summary>
        /// These six flags are read as bools by NewTargetTaskInfo, one per property of the same
        /// name.
        /// </summary>
        internal static IRegisteredTargetSetting SupportMicroseconds { get { return Get("taskconfiguration\\supportmicroseconds"); } }
        internal static IRegisteredTargetSetting SupportFreewheeling { get { return Get("taskconfiguration\\supportfreewheeling"); } }
        internal static IRegisteredTargetSetting SupportInterval { get { return Get("taskconfiguration\\supportinterval"); } }
        internal static IRegisteredTargetSetting SupportExternal { get { return Get("taskconfiguration\\supportexternal"); } }
        internal static IRegisteredTargetSetting SupportEvent { get { return Get("taskconfiguration\\supportevent"); } }
        internal static IRegisteredTargetSetting SupportStatus { get { return Get("taskconfiguration\\supportstatus"); } }
        internal static IRegisteredTargetSetting WatchdogEnabled { get { return Get("taskconfiguration\\watchdog-enabled"); } }
        internal static IRegisteredTargetSetting DefaultWatchdogTime { get { return Get("taskconfiguration\\default-watchdog-time"); } }
        internal static IRegisteredTargetSetting DefaultWatchdogSensitivity { get { return Get("taskconfiguration\\default-watchdog-sensitivity"); } }
        internal static IRegisteredTargetSetting SupportExtendedWatchdog { get { return Get("taskconfiguration\\supportextendedwatchdog"); } }
        /// <summary>
        /// Settings ending in _us are limits in microseconds; NewTargetTaskInfo reads them as int
        /// and casts them to uint.
        /// </summary>
        internal static IRegisteredTargetSetting WatchdogTimeMaxUs { get { return Get("taskconfiguration\\watchdogtimemax_us"); } }
        internal static IRegisteredTargetSetting MaxWatchdogSensitivity { get { return Get("taskconfiguration\\maxwatchdogsensitivity"); } }
        /// <summary>
        /// Task count limits, each read as an int by the property of the same name in
        /// NewTargetTaskInfo.
        /// </summary>
        internal static IRegisteredTargetSetting MaxNumOfTasks { get { return Get("taskconfiguration\\maxnumoftasks"); } }
        internal static IRegisteredTargetSetting MaxEventTasks { get { return Get("taskconfiguration\\maxeventtasks"); } }
        internal static IRegisteredTargetSetting MaxStatusTasks { get { return Get("taskconfiguration\\maxstatustasks"); } }
        internal static IRegisteredTargetSetting MaxIntervalTasks { get { return Get("taskconfiguration\\maxintervaltasks"); } }
        internal static IRegisteredTargetSetting MaxExternalEvents { get { return Get("taskconfiguration\\maxexternalevents"); } }
        internal static IRegisteredTargetSetting MaxFreeTasks { get { return Get("taskconfiguration\\maxfreetasks"); } }
        /// <summary>
        /// Priority default and range, read as ints; GetApplicationDefinedTask falls back to
        /// DefaultTaskPriority when an application task sets no priority.
        /// </summary>
        internal static IRegisteredTargetSetting DefaultTaskPriority { get { return Get("taskconfiguration\\defaulttaskpriority"); } }
        internal static IRegisteredTargetSetting MinTaskPriority { get { return Get("taskconfiguration\\mintaskpriority"); } }
        internal static IRegisteredTargetSetting MaxTaskPriority { get { return Get("taskconfiguration\\maxtaskpriority"); } }
        /// <summary>
        /// Read as a string rather than a number, so its units and format are left to the caller.
        /// </summary>
        internal static IRegisteredTargetSetting CycleTimeDefault { get { return Get("taskconfiguration\\cycletimedefault"); } }
        internal static IRegisteredTargetSetting ExternalEventCycleTime { get { return Get("taskconfiguration\\externaleventcycletime"); } }
        internal static IRegisteredTargetSetting CycleTimeMinUs { get { return Get("taskconfiguration\\cycletimemin_us"); } }
        internal static IRegisteredTargetSetting CycleTimeMaxUs { get { return Get("taskconfiguration\\cycletimemax_us"); } }
        internal static IRegisteredTargetSetting SystemTick { get { return Get("taskconfiguration\\systemtick"); } }
        /// <summary>
        /// One string listing the external events, which NewTargetTaskInfo.ExternalEvents splits on
        /// commas and semicolons.
        /// </summary>
        internal static IRegisteredTargetSetting ExternalEvents { get { return Get("taskconfiguration\\externalevents"); } }
        /// <summary>
        /// A single library name; NewTargetTaskInfo returns it as a one-element list, or an empty
        /// list when unset.
        /// </summary>
        internal static IRegisteredTargetSetting SystemEventsLibrary { get { return Get("taskconfiguration\\systemevents\\library"); } }
        /// <summary>
        /// A list of core numbers and ranges; NewTargetTaskInfo also uses its Path to test whether
        /// the device sets it at all.
        /// </summary>
        internal static IRegisteredTargetSetting MultiCoreCores { get { return Get("taskconfiguration\\multicore-cores"); } }
        internal static IRegisteredTargetSetting TaskGroupsEditable { get { return Get("taskconfiguration\\taskgroups\\taskgroups-editable"); } }

        /// <summary>
        /// Looks up the registered setting for a path through the injected provider;
        /// NewTargetTaskInfo uses the result's Path and its Get...Value methods.
        /// </summary>
        static IRegisteredTargetSetting Get(string stPath)
        {
            return APEnvironment.TargetSettingsProvider.GetSetting(stPath);
        }
    }
}
