namespace PELTELOR.ElreVia.Trace.Configuration.Common.Task
{
    using System;
    using System.Diagnostics;
    using Online = PELTELOR.ElreVia.Core.Online;
    using Objects = PELTELOR.ElreVia.Trace.Configuration.Objects;
    using DeviceObject = PELTELOR.ElreVia.DeviceObject;
    using TaskConfig = PELTELOR.ElreVia.TaskConfig;
    using TraceObject = PELTELOR.ElreVia.TraceObject;
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor;
    using InputAssistant = PELTELOR.ElreVia.InputAssistant;
    using System.Windows.Forms;

    /// <summary>
    /// This ITaskWrapper adapter wraps the static system tasks we have in case of device trace.
    /// </summary>
    internal sealed class SystemTasktWrapper : ITaskWrapper
    {
        /// <summary>
        /// Holds only a name, so every instance reports itself as valid.
        /// </summary>
        string _stSystemTask;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="stSystemTask">like "PLC_PRG" or "PLC_WORK"</param>
        internal SystemTasktWrapper(string stSystemTask)
        {
            _stSystemTask = stSystemTask;
        }

        #region ITaskWrapper Members
        public string Name
        {
            get 
            { 
                return _stSystemTask; 
            }
        }

        /// <summary>
        /// Always null, which makes Utils.GetTaskCycleTimeMicros return null for every system task.
        /// </summary>
        public ulong? GetTaskCycleTimeMicros(int iProjectHandle, Guid gdApplication)
        {
            return null; // by now, there is no way to determine the cycle time
        }

        public bool Valid
        {
            get { return true; }
        }
        #endregion
    }
}
