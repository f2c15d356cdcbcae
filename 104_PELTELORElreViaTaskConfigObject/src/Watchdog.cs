/*
 * Holds the watchdog values of one task as plain settings. TaskObjectFactory fills Enabled, Time
 * and Sensitivity from the target settings when a task is created, while TimeUnit keeps its
 * default.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// The watchdog of a task: when enabled, the runtime stops the task after Sensitivity cycles
    /// that took longer than Time.
    /// </summary>
    [TypeGuid("{FD8D1FD8-D2E6-4CC2-8645-EE68932D162A}")]
    [StorageVersion("3.3.0.0")]
    public class Watchdog : GenericObject2, IWatchdog
    {
        [DefaultSerialization("Enabled"), StorageVersion("3.3.0.0")]
        private bool _bEnabled;

        /// <summary>
        /// Empty until set; the setters store any text without checking that it is a number.
        /// </summary>
        [DefaultSerialization("Time"), StorageVersion("3.3.0.0")]
        private string _stTime = string.Empty;

        /// <summary>
        /// The unit that Time is given in unless another is set.
        /// </summary>
        [DefaultSerialization("TimeUnit"), StorageVersion("3.3.0.0")]
        private string _stTimeUnit = "ms";

        /// <summary>
        /// Kept as text; with the default "1" a single overlong cycle is enough.
        /// </summary>
        [DefaultSerialization("Sensitivity"), StorageVersion("3.3.0.0")]
        private string _stSensitivity = "1";

        public bool Enabled
        {
            get { return _bEnabled; }
            set { _bEnabled = value; }
        }

        public string Time
        {
            get { return _stTime; }
            set { _stTime = value; }
        }

        public string TimeUnit
        {
            get { return _stTimeUnit; }
            set { _stTimeUnit = value; }
        }

        public string Sensitivity
        {
            get { return _stSensitivity; }
            set { _stSensitivity = value; }
        }
    }
}
