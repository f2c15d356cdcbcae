/*
 * Answers what a target allows a task configuration by reading registered target settings against
 * one device's settings on every property access, with no caching. The integer, string and bool
 * properties each hand a LocalTargetSettings entry to the settings object passed in. The list
 * properties parse a single setting string into a new list on each call. Application-defined task
 * defaults are read by raw path under a prefix built from the task key, and the two nested classes
 * only carry the parsed results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// What the target allows a task configuration, read from the target settings of the device
    /// (the registered defaults where the device sets nothing, or where there is no device).
    /// </summary>
    public class NewTargetTaskInfo : ITargetTaskInfo10
    {
        /// <summary>
        /// Prefix of the per-task keys; it ends in a backslash so a task key can be appended
        /// directly.
        /// </summary>
        private const string APPLICATION_TASKS = "taskconfiguration\\applicationtasks\\";

        /// <summary>
        /// The device's settings. This may be null, which MultiCore and GetApplicationDefinedTask
        /// check before using it.
        /// </summary>
        private readonly ITargetSettings _ts;

        public NewTargetTaskInfo(ITargetSettings ts)
        {
            _ts = ts;
        }

        /// <summary>
        /// The shared pattern of the integer getters: the registered setting resolves its value
        /// against the given settings.
        /// </summary>
        static int Int(IRegisteredTargetSetting setting, ITargetSettings ts) { return setting.GetIntValue(ts); }

        public int MaxNumOfTasks { get { return Int(LocalTargetSettings.MaxNumOfTasks, _ts); } }
        public int MaxIntervalTasks { get { return Int(LocalTargetSettings.MaxIntervalTasks, _ts); } }
        public int MaxFreeTasks { get { return Int(LocalTargetSettings.MaxFreeTasks, _ts); } }
        public int MaxEventTasks { get { return Int(LocalTargetSettings.MaxEventTasks, _ts); } }
        public int MaxStatusTasks { get { return Int(LocalTargetSettings.MaxStatusTasks, _ts); } }
        public int MaxExternalEvents { get { return Int(LocalTargetSettings.MaxExternalEvents, _ts); } }
        public int MinTaskPriority { get { return Int(LocalTargetSettings.MinTaskPriority, _ts); } }
        public int MaxTaskPriority { get { return Int(LocalTargetSettings.MaxTaskPriority, _ts); } }
        public int DefaultTaskPriority { get { return Int(LocalTargetSettings.DefaultTaskPriority, _ts); } }
        public int MaxWatchDogSensitivity { get { return Int(LocalTargetSettings.MaxWatchdogSensitivity, _ts); } }
        /// <summary>
        /// The microsecond limits are read as int and cast to uint, so these three follow the same
        /// int reading path as the counts above.
        /// </summary>
        public uint WatchDogTimeMax { get { return (uint)Int(LocalTargetSettings.WatchdogTimeMaxUs, _ts); } }
        public uint CycleTimeMin { get { return (uint)Int(LocalTargetSettings.CycleTimeMinUs, _ts); } }
        public uint CycleTimeMax { get { return (uint)Int(LocalTargetSettings.CycleTimeMaxUs, _ts); } }

        /// <summary>The cycle time is a multiple of this (µs); 0: any.</summary>
        public uint CycleTimeModulo { get { return 0; } }

        /// <summary>
        /// The cycle time default and the system tick stay strings as stored; nothing parses them
        /// here.
        /// </summary>
        public string CycleTimeDefault { get { return LocalTargetSettings.CycleTimeDefault.GetStringValue(_ts); } }
        public string SystemTick { get { return LocalTargetSettings.SystemTick.GetStringValue(_ts); } }

        public bool SupportInterval { get { return LocalTargetSettings.SupportInterval.GetBoolValue(_ts); } }
        public bool SupportFreewheeling { get { return LocalTargetSettings.SupportFreewheeling.GetBoolValue(_ts); } }
        public bool SupportEvent { get { return LocalTargetSettings.SupportEvent.GetBoolValue(_ts); } }
        public bool SupportExternal { get { return LocalTargetSettings.SupportExternal.GetBoolValue(_ts); } }
        public bool SupportStatus { get { return LocalTargetSettings.SupportStatus.GetBoolValue(_ts); } }
        public bool SupportExtendedWatchdog { get { return LocalTargetSettings.SupportExtendedWatchdog.GetBoolValue(_ts); } }
        public bool SupportMicroseconds { get { return LocalTargetSettings.SupportMicroseconds.GetBoolValue(_ts); } }
        public bool bExternalEventCycleTime { get { return LocalTargetSettings.ExternalEventCycleTime.GetBoolValue(_ts); } }
        public bool TaskGroupsEditable { get { return LocalTargetSettings.TaskGroupsEditable.GetBoolValue(_ts); } }

        /// <summary>The target names cores for the tasks only where it has more than one.</summary>
        public bool MultiCore
        {
            // Reads the path straight from the device's settings with null as the fallback, so
            // only a value the device actually holds makes this true; MultiCoreCores, by contrast,
            // goes through the registered setting.
            get { return _ts != null && _ts.GetStringValue(LocalTargetSettings.MultiCoreCores.Path, null) != null; }
        }

        /// <summary>
        /// The cores a task may be given, as the target lists them ("-2,-1,0-3": the markers -2 and
        /// -1 and the cores 0 to 3); the first is the default of a task.
        /// </summary>
        public IList<int> MultiCoreCores
        {
            get
            {
                List<int> cores = new List<int>();
                foreach (string stPart in LocalTargetSettings.MultiCoreCores.GetStringValue(_ts).Split(','))
                {
                    string st = stPart.Trim();
                    // Empty parts, as in "0,,1", are skipped. This check must come before IndexOf
                    // with start index 1, which throws on an empty string.
                    if (st.Length == 0)
                        continue;
                    // The search for '-' starts at index 1 so that a leading minus is read as a
                    // sign. "-2" has no dash after index 0 and is parsed whole, while "0-3" splits
                    // at index 1 into 0 and 3.
                    int nDash = st.IndexOf('-', 1);
                    if (nDash > 0)
                    {
                        // A part that is neither a number nor a range makes int.Parse throw
                        // FormatException, which propagates out of this getter.
                        int nFrom = int.Parse(st.Substring(0, nDash), CultureInfo.InvariantCulture);
                        int nTo = int.Parse(st.Substring(nDash + 1), CultureInfo.InvariantCulture);
                        // Both ends are included: "-1-2" splits at index 2 and adds -1, 0, 1 and
                        // 2. A range whose start exceeds its end adds nothing.
                        for (int n = nFrom; n <= nTo; n++)
                            cores.Add(n);
                    }
                    else
                        cores.Add(int.Parse(st, CultureInfo.InvariantCulture));
                }
                // Traced for "-2,-1,0-3", the result is -2, -1, 0, 1, 2, 3, in the order the
                // target lists them.
                return cores;
            }
        }

        /// <summary>The external events the target offers, separated by commas or semicolons.</summary>
        public IEnumerable<IExternalEventInfo> ExternalEvents
        {
            get
            {
                List<IExternalEventInfo> events = new List<IExternalEventInfo>();
                // For "A; B,,C" this yields the events A, B and C: empty entries are dropped and
                // names are trimmed. A null or empty setting gives an empty list.
                string st = LocalTargetSettings.ExternalEvents.GetStringValue(_ts);
                if (!string.IsNullOrEmpty(st))
                    foreach (string stName in st.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                        events.Add(new ExternalEventInfo(stName.Trim()));
                return events;
            }
        }

        public ICollection<string> SystemEventLibraries
        {
            get
            {
                List<string> libraries = new List<string>();
                string st = LocalTargetSettings.SystemEventsLibrary.GetStringValue(_ts);
                // An empty or unset library setting gives an empty collection rather than a
                // collection holding one empty name.
                if (!string.IsNullOrEmpty(st))
                    libraries.Add(st);
                return libraries;
            }
        }

        /// <summary>The target settings of this stand-in hold one value per path, so no list of system events.</summary>
        public ICollection<ISysEvent> SystemEventList
        {
            // Returns a new empty list on every call, so callers may add to it without affecting
            // later reads.
            get { return new List<ISysEvent>(); }
        }

        public IPriorityInfo PriorityInfo
        {
            // Always null; callers must handle the absence of priority details.
            get { return null; }
        }

        /// <summary>The target settings of this stand-in define no parameters of free-wheeling tasks.</summary>
        public IParamList FreewheelingParameters
        {
            get { return null; }
        }

        /// <summary>
        /// The defaults the target gives the task an application part adds under its key
        /// (applicationtasks\KEY\...); null when the device sets none.
        /// </summary>
        public IApplicationDefinedTask GetApplicationDefinedTask(string stTaskKey)
        {
            if (_ts == null || string.IsNullOrEmpty(stTaskKey))
                return null;
            // For the key Foo, the values are read from
            // taskconfiguration\applicationtasks\Foo\defaulttaskpriority and its three sibling
            // paths.
            string stPrefix = APPLICATION_TASKS + stTaskKey + "\\";
            string stPriority = _ts.GetStringValue(stPrefix + "defaulttaskpriority", null);
            string stCycleTime = _ts.GetStringValue(stPrefix + "cycletimedefault", null);
            string stKind = _ts.GetStringValue(stPrefix + "defaultkindoftask", null);
            string stEvent = _ts.GetStringValue(stPrefix + "defaulteventname", null);
            // Only when all four values are unset is there no application task; any one value is
            // enough to build one.
            if (stPriority == null && stCycleTime == null && stKind == null && stEvent == null)
                return null;
            KindOfTask kind = KindOfTask.Cyclic;
            if (stKind != null)
                kind = (KindOfTask)Enum.Parse(typeof(KindOfTask), stKind, true);
            // Example: if only cycletimedefault is set, the result has kind Cyclic, the target's
            // DefaultTaskPriority, that cycle time and an empty event name.
            int nPriority = stPriority != null ? int.Parse(stPriority, CultureInfo.InvariantCulture) : DefaultTaskPriority;
            // A missing event name becomes an empty string, while a missing cycle time stays null.
            return new ApplicationDefinedTask(nPriority, stCycleTime, kind, stEvent ?? string.Empty);
        }

        private class ExternalEventInfo : IExternalEventInfo
        {
            public ExternalEventInfo(string stName)
            {
                Name = stName;
            }

            public string Name { get; private set; }
        }

        /// <summary>
        /// Immutable carrier for the parsed defaults; it implements IApplicationDefinedTask2,
        /// though the method's declared return type is IApplicationDefinedTask.
        /// </summary>
        private class ApplicationDefinedTask : IApplicationDefinedTask2
        {
            public ApplicationDefinedTask(int nPriority, string stCycleTime, KindOfTask kind, string stEventName)
            {
                DefaultTaskPriority = nPriority;
                CycleTimeDefault = stCycleTime;
                DefaultKindOfTask = kind;
                DefaultEventName = stEventName;
            }

            public int DefaultTaskPriority { get; private set; }
            public string CycleTimeDefault { get; private set; }
            public KindOfTask DefaultKindOfTask { get; private set; }
            public string DefaultEventName { get; private set; }
        }
    }
}
