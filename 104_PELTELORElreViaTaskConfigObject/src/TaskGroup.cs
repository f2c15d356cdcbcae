/*
 * Stores one task group: its name, the core it runs on, whether it is the default group and
 * whether it is editable. TaskConfigObject builds the default group through the internal
 * constructor. CreateTaskGroup uses the public one.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// A group of tasks that share their cores: Core is a core number (0 and above) or one of the
    /// TaskGroupType markers.
    /// </summary>
    [TypeGuid("{8E5243E8-56E7-4258-9181-34CC957DBE07}")]
    [StorageVersion("3.5.12.0")]
    public class TaskGroup : GenericObject2, ITaskGroup
    {
        /// <summary>The group of the tasks that name no other group.</summary>
        public const string DEFAULT_GROUP_NAME = "IEC-Tasks";

        [DefaultSerialization("Groupname"), StorageVersion("3.5.12.0")]
        private string _stGroupname = string.Empty;

        /// <summary>
        /// Starts as the all-cores marker, so a new group is not tied to one core.
        /// </summary>
        [DefaultSerialization("Core"), StorageVersion("3.5.12.0")]
        private int _nCore = (int)TaskGroupType.TASK_GROUP_ALL_CORES;

        /// <summary>
        /// Only the internal constructor sets this. No setter exists.
        /// </summary>
        [DefaultSerialization("DefaultGroup"), StorageVersion("3.5.12.0")]
        private bool _bDefaultGroup;

        /// <summary>
        /// Editable by default, including the default group that TaskConfigObject builds.
        /// </summary>
        [DefaultSerialization("Editable"), StorageVersion("3.5.12.0")]
        private bool _bEditable = true;

        /// <summary>
        /// Gives an empty name, all cores, not default, editable.
        /// </summary>
        public TaskGroup()
        {
        }

        internal TaskGroup(string stGroupname, int nCore, bool bDefaultGroup)
        {
            _stGroupname = stGroupname;
            _nCore = nCore;
            _bDefaultGroup = bDefaultGroup;
        }

        public string Groupname
        {
            get { return _stGroupname; }
            set { _stGroupname = value; }
        }

        public int Core
        {
            get { return _nCore; }
            set { _nCore = value; }
        }

        public bool DefaultGroup
        {
            get { return _bDefaultGroup; }
        }

        public bool Editable
        {
            get { return _bEditable; }
            set { _bEditable = value; }
        }
    }
}
