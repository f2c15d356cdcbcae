using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Data container of <see cref="GenStandard"/>'s settings.
    /// </summary>
    [StorageVersion("3.5.0.0")]
    [TypeGuid("{95DBB392-8D79-4c3e-8751-A68047918DF2}")]
    internal class GenStandardSettings : GenericObject2, IGeneratorSettings2
    {
        /// <summary>
        /// Construct an instance holding default settings.
        /// </summary>
        public GenStandardSettings()
        {
            // Defaults pair shorter cycles with numerically smaller priorities: HIGH runs every 5
            // ms at priority 1, MEDIUM every 10 ms at 5, and LOW every 20 ms at 10.
            m_tsDefaultTaskIntervalHigh = Milliseconds(5);
            m_byDefaultPrioHigh = 1;
            m_tsDefaultTaskIntervalMedium = Milliseconds(10);
            m_byDefaultPrioMedium = 5;
            m_tsDefaultTaskIntervalLow = Milliseconds(20);
            m_byDefaultPrioLow = 10;

            // The communication task defaults to 20 ms at priority 30, which is inside the 0..31
            // range that the setters enforce.
            m_tsComTaskInterval = Milliseconds(20);
            m_byComTaskPrio = 30;

            m_gvlPragmas = new List<string>();
            m_fbPragmas = new List<string>();
        }

        /// <summary>
        /// Converts whole milliseconds to ticks; the uint is widened to long by the multiplication
        /// with TicksPerMillisecond, so for example 5 ms gives 5 * 10000 = 50000 ticks.
        /// </summary>
        private static TimeSpan Milliseconds(uint uiMs)
        {
            return new TimeSpan(uiMs * TimeSpan.TicksPerMillisecond);
        }

        #region General tasks settings

        [DefaultSerialization("DefaultTaskCycleTimeHigh")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private TimeSpan m_tsDefaultTaskIntervalHigh;
        [DefaultSerialization("DefaultTaskPrioHigh")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private byte m_byDefaultPrioHigh;

        [DefaultSerialization("DefaultTaskCycleTimeMedium")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private TimeSpan m_tsDefaultTaskIntervalMedium;
        [DefaultSerialization("DefaultTaskPrioMedium")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private byte m_byDefaultPrioMedium;

        [DefaultSerialization("DefaultTaskCycleTimeLow")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private TimeSpan m_tsDefaultTaskIntervalLow;
        [DefaultSerialization("DefaultTaskPrioLow")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private byte m_byDefaultPrioLow;

        /// <summary>
        /// Returns default cycle time of a standard task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>Cycle time.</returns>
        public TimeSpan GetDefaultTaskInterval(EStandardTask task)
        {
            // Maps the enum to its field; any value other than the three named members, such as an
            // integer cast to EStandardTask, throws ArgumentException.
            switch (task)
            {
                case EStandardTask.HIGH: return m_tsDefaultTaskIntervalHigh;
                case EStandardTask.MEDIUM: return m_tsDefaultTaskIntervalMedium;
                case EStandardTask.LOW: return m_tsDefaultTaskIntervalLow;
                default: throw new ArgumentException("Invalid task");
            }
        }

        /// <summary>
        /// Sets default cycle time of a standard task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="tsInterval">New cycle time</param>
        public void SetDefaultTaskInterval(EStandardTask task, TimeSpan tsInterval)
        {
            // The interval is checked before the task, so a call with both an invalid task and a
            // zero interval reports the interval error.
            if (tsInterval <= TimeSpan.Zero)
            {
                throw new ArgumentException("Non-positive task interval");
            }
            switch (task)
            {
                case EStandardTask.HIGH: 
                    m_tsDefaultTaskIntervalHigh = tsInterval; break;
                case EStandardTask.MEDIUM:
                    m_tsDefaultTaskIntervalMedium = tsInterval; break;
                case EStandardTask.LOW:
                    m_tsDefaultTaskIntervalLow = tsInterval; break;
                default: throw new ArgumentException("Invalid task");
            }
        }

        /// <summary>
        /// Returns priority of a standard task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>Priority.</returns>
        public byte GetDefaultPrio(EStandardTask task)
        {
            switch (task)
            {
                case EStandardTask.HIGH: return m_byDefaultPrioHigh;
                case EStandardTask.MEDIUM: return m_byDefaultPrioMedium;
                case EStandardTask.LOW: return m_byDefaultPrioLow;
                default: throw new ArgumentException("Invalid task");
            }
        }

        /// <summary>
        /// Sets priority of a standard task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="byPrio">New priority.</param>
        public void SetDefaultPrio(EStandardTask task, byte byPrio)
        {
            // Accepts 0 through 31, so 31 is stored and 32 throws; as in the interval setter, the
            // range is checked before the task value is examined.
            if (byPrio > 31)
            {
                throw new ArgumentException("Invalid task priority");
            }
            switch (task)
            {
                case EStandardTask.HIGH: 
                    m_byDefaultPrioHigh = byPrio; break;
                case EStandardTask.MEDIUM: 
                    m_byDefaultPrioMedium = byPrio; break;
                case EStandardTask.LOW: 
                    m_byDefaultPrioLow = byPrio; break;
                default: throw new ArgumentException("Invalid task");
            }
        }

        #endregion

        #region ComTask

        /// <summary>
        /// The communication task keeps its interval and priority apart from the three standard
        /// tasks and has no EStandardTask member.
        /// </summary>
        [DefaultSerialization("ComTaskCycleInterval")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private TimeSpan m_tsComTaskInterval;
        [DefaultSerialization("ComTaskPrio")]
        [DefaultDuplication(DuplicationMethod.SHARE)]
        [StorageVersion("3.5.0.0")]
        private byte m_byComTaskPrio;

        /// <summary>
        /// Returns priority of communication task.
        /// </summary>
        /// <returns>Priority.</returns>
        public byte GetComTaskPrio()
        {
            return m_byComTaskPrio;
        }
        /// <summary>
        /// Returns default cycle time of communication task.
        /// </summary>
        /// <returns>Cycle time.</returns>
        public TimeSpan GetComTaskInterval()
        {
            return m_tsComTaskInterval;
        }
        /// <summary>
        /// Sets priority of communication task.
        /// </summary>
        /// <param name="byPrio">New priority.</param>
        public void SetComTaskPrio(byte byPrio)
        {
            // Uses the same 0..31 range as the standard-task priorities.
            if (byPrio > 31)
            {
                throw new ArgumentException("Invalid task priority");
            }
            m_byComTaskPrio = byPrio;
        }
        /// <summary>
        /// Sets default cycle time of communication task.
        /// </summary>
        /// <param name="tsInterval">New cycle time</param>
        public void SetComTaskInterval(TimeSpan tsInterval)
        {
            // Zero and negative intervals are rejected, the same rule as SetDefaultTaskInterval.
            if (tsInterval <= TimeSpan.Zero)
            {
                throw new ArgumentException("Non-positive task interval");
            }
            m_tsComTaskInterval = tsInterval;
        }
        #endregion

        #region GVL/DUT
        /// <summary>
        /// The serialized form is this private property, not the list field: the getter hands out a
        /// new ArrayList copy, and the setter rebuilds a typed list from the loaded ArrayList
        /// through Fun.Cast&lt;string&gt;, so stored data and m_gvlPragmas never refer to the same
        /// collection.
        /// </summary>
        [DefaultSerialization("GVLPragmas")]
        [DefaultDuplication(DuplicationMethod.CLONE)]
        [StorageVersion("3.5.0.0")]
        private ArrayList _GVLPragmas
        {
            get { return new ArrayList(m_gvlPragmas); }
            set { m_gvlPragmas = ListH.Create(Fun.Cast<string>(value)); }
        }
        private List<String> m_gvlPragmas;
        [DefaultSerialization("FBPragmas")]
        [DefaultDuplication(DuplicationMethod.CLONE)]
        [StorageVersion("3.5.0.0")]
        private ArrayList _FBPragmas
        {
            get { return new ArrayList(m_fbPragmas); }
            set { m_fbPragmas = ListH.Create(Fun.Cast<string>(value)); }
        }
        private List<String> m_fbPragmas;

        /// <summary>
        /// Pragmas to write in front of declarations of GVLs and structure declarations.
        /// </summary>
        public IList<string> GetGVLPragmas()
        {
            // Returns a read-only wrapper over the current list; SetGVLPragmas replaces the list
            // instead of editing it, so a wrapper obtained earlier keeps showing the old contents.
            return m_gvlPragmas.AsReadOnly();
        }
        /// <summary>
        /// Sets <see cref="GetGVLPragmas()"/>.
        /// </summary>
        /// <param name="pragmas">New list of pragmas.</param>
        public void SetGVLPragmas(IEnumerable<string> pragmas)
        {
            // The input is copied, so later changes to the caller's collection do not reach the
            // settings; a null argument makes the List constructor throw ArgumentNullException.
            m_gvlPragmas = new List<string>(pragmas);
        }
        /// <summary>
        /// Pragmas to write in front of FBs, programs and free functions.
        /// </summary>
        public IList<string> GetFBPragmas()
        {
            // Like GetGVLPragmas, the wrapper tracks this list only until SetFBPragmas replaces
            // it.
            return m_fbPragmas.AsReadOnly();
        }
        /// <summary>
        /// Sets <see cref="GetFBPragmas()"/>.
        /// </summary>
        /// <param name="pragmas">New list of pragmas.</param>
        public void SetFBPragmas(IEnumerable<string> pragmas)
        {
            // Copies the input, as SetGVLPragmas does.
            m_fbPragmas = new List<string>(pragmas);
        }
        #endregion

        public byte[] GetGeneratorSettingsHashCode()
        {
            return GeneratorData.CombinedMD5Hash(
                Fun.Tuple(
                    new byte[]
                    {
                        m_byComTaskPrio,
                        m_byDefaultPrioHigh, m_byDefaultPrioLow, m_byDefaultPrioMedium,
                    }
                ),
                GeneratorData.BytesFromInt(
                    m_tsComTaskInterval.GetHashCode(),
                    m_tsDefaultTaskIntervalHigh.GetHashCode(),
                    m_tsDefaultTaskIntervalLow.GetHashCode(),
                    m_tsDefaultTaskIntervalMedium.GetHashCode()
                ),
                GeneratorData.ListHashCode<string>(m_gvlPragmas, delegate(string s) { return GeneratorData.BytesFromInt(s.GetHashCode()); }),
                GeneratorData.ListHashCode<string>(m_fbPragmas, delegate(string s) { return GeneratorData.BytesFromInt(s.GetHashCode()); })
            );
        }
    }
}
