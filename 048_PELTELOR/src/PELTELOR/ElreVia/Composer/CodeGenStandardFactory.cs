using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    //
    // GenStandardFactory
    //
    // Factory class for standard code generator.
    //

    class GenStandardFactory : IGeneratorFactory
    {
        /// <summary>
        /// Returns a new generator on every call, so separate callers never share a generator
        /// instance.
        /// </summary>
        public IGenerator Create()
        {
            return new GenStandard();
        }

        public IGeneratorSettings CreateDefaultSettings()
        {
            return new GenStandardSettings();
        }

        public IGeneratorSettingsEditor CreateSettingsEditor()
        {
            return new GenStandardSettingsEditor();
        }

        public string DisplayName
        {
            get { return Strings.Gen_Std_Factory_Name; }
        }

        public string DisplayDescription
        {
            get { return Strings.Gen_Std_Factory_Desc; }
        }

        /// <summary>
        /// Static, so the identity can be read without a factory instance. A new Guid is parsed on
        /// every get, but each one has the same value.
        /// </summary>
        public static Guid TheGuid
        {
            get { return new Guid("{ACDB91BC-71AE-4fa0-8775-ADF9CF5DBB09}"); }
        }

        /// <summary>
        /// Instance form of TheGuid, so both always return equal values.
        /// </summary>
        public Guid Guid
        {
            get { return TheGuid; }
        }

        /// <summary>
        /// A new array is built on every get, so a caller that changes the returned array does not
        /// affect later calls.
        /// </summary>
        public Guid[] DependsOn
        {
            get
            {
                return new Guid[]
                {
                    GenDeviceFactory.DEV_GEN_GUID
                };
            }
        }
    }


    //
    // GenStandardSettings
    //
    // Object for storing standard code generator settings.
    //
    [TypeGuid("{95DBB392-8D79-4c3e-8751-A68047918DF2}")]
    [StorageVersion("3.5.0.0")]
    class GenStandardSettings : GenericObject2, IGeneratorSettings2
    {
        //1. Task settings
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("DefaultTaskCycleTimeHigh")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        TimeSpan m_tsDefaultTaskIntervalHigh;
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("DefaultTaskPrioHigh")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        byte m_byDefaultPrioHigh;

        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("DefaultTaskCycleTimeMedium")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        TimeSpan m_tsDefaultTaskIntervalMedium;
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("DefaultTaskPrioMedium")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        byte m_byDefaultPrioMedium;

        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("DefaultTaskCycleTimeLow")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        TimeSpan m_tsDefaultTaskIntervalLow;
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("DefaultTaskPrioLow")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        byte m_byDefaultPrioLow;

        //2. Communication task settings
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("ComTaskCycleInterval")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        TimeSpan m_tsComTaskInterval;
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("ComTaskPrio")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        byte m_byComTaskPrio;

        //3. Pragmas
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("GVLPragmas")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        System.Collections.ArrayList _GVLPragmas
        {
            get
            {
                // Returns a copy, so changing the returned ArrayList never reaches m_gvlPragmas.
                return new System.Collections.ArrayList(m_gvlPragmas);
            }
            set
            {
                // Replaces the backing list with a new one built from the incoming elements
                // instead of editing the existing list in place.
                m_gvlPragmas = ListH.Create(Fun.Cast<string>(value));
            }
        }

        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("FBPragmas")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        System.Collections.ArrayList _FBPragmas
        {
            get
            {
                // Copy semantics here match _GVLPragmas: the caller gets a separate ArrayList.
                return new System.Collections.ArrayList(m_fbPragmas);
            }
            set
            {
                m_fbPragmas = ListH.Create(Fun.Cast<string>(value));
            }
        }
        /// <summary>
        /// Both lists start empty in the constructor. Each setter swaps in a new list rather than
        /// mutating the current one.
        /// </summary>
        System.Collections.Generic.List<string> m_gvlPragmas, m_fbPragmas;


        public GenStandardSettings()
        {
            // Task settings by default.
            m_tsDefaultTaskIntervalHigh = Milliseconds(5);
            m_byDefaultPrioHigh = 1;
            m_tsDefaultTaskIntervalMedium = Milliseconds(10);
            m_byDefaultPrioMedium = 5;
            m_tsDefaultTaskIntervalLow = Milliseconds(20);
            m_byDefaultPrioLow = 10;

            // Communication task settings by default.
            m_tsComTaskInterval = Milliseconds(20);
            m_byComTaskPrio = 30;

            m_gvlPragmas = new System.Collections.Generic.List<string>();
            m_fbPragmas = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// A TimeSpan tick is 100 ns, so one millisecond is 10,000 ticks; 20 gives 200,000 ticks,
        /// which is 20 ms. The long literal widens the product to long, so the multiplication
        /// cannot overflow uint.
        /// </summary>
        static TimeSpan Milliseconds(uint uiMs)
        {
            return new TimeSpan(uiMs * 10000L);
        }

        /// <summary>
        /// Any enum value other than High, Medium or Low throws instead of returning a fallback
        /// interval.
        /// </summary>
        public TimeSpan GetDefaultTaskInterval(EStandardTask task)
        {
            switch (task)
            {
                case EStandardTask.High:
                    return m_tsDefaultTaskIntervalHigh;

                case EStandardTask.Medium:
                    return m_tsDefaultTaskIntervalMedium;

                case EStandardTask.Low:
                    return m_tsDefaultTaskIntervalLow;

                default:
                    throw new System.ArgumentException("Invalid task");
            }
        }

        public void SetDefaultTaskInterval(EStandardTask task, TimeSpan tsInterval)
        {
            // The interval is checked before the task, so a bad interval paired with a bad task
            // reports the interval error. Zero is rejected along with negative values.
            if (tsInterval <= TimeSpan.Zero)
            {
                throw new System.ArgumentException("Non-positive task interval");
            }

            switch (task)
            {
                case EStandardTask.High:
                    m_tsDefaultTaskIntervalHigh = tsInterval;
                    break;

                case EStandardTask.Medium:
                    m_tsDefaultTaskIntervalMedium = tsInterval;
                    break;

                case EStandardTask.Low:
                    m_tsDefaultTaskIntervalLow = tsInterval;
                    break;

                default:
                    throw new System.ArgumentException("Invalid task");
            }
        }

        /// <summary>
        /// Unknown tasks throw here too, matching GetDefaultTaskInterval.
        /// </summary>
        public byte GetDefaultPrio(EStandardTask task)
        {
            switch (task)
            {
                case EStandardTask.High:
                    return m_byDefaultPrioHigh;

                case EStandardTask.Medium:
                    return m_byDefaultPrioMedium;

                case EStandardTask.Low:
                    return m_byDefaultPrioLow;

                default:
                    throw new System.ArgumentException("Invalid task");
            }
        }

        public void SetDefaultPrio(EStandardTask task, byte byPrio)
        {
            // Because byte is unsigned, the accepted range is 0 to 31 inclusive; 32 throws. As
            // with the interval setter, this check runs before the task is examined.
            if (byPrio > 31)
            {
                throw new System.ArgumentException("Invalid task priority");
            }

            switch (task)
            {
                case EStandardTask.High:
                    m_byDefaultPrioHigh = byPrio;
                    break;

                case EStandardTask.Medium:
                    m_byDefaultPrioMedium = byPrio;
                    break;

                case EStandardTask.Low:
                    m_byDefaultPrioLow = byPrio;
                    break;

                default:
                    throw new System.ArgumentException("Invalid task");
            }
        }

        public byte GetComTaskPrio()
        {
            return m_byComTaskPrio;
        }

        public TimeSpan GetComTaskInterval()
        {
            return m_tsComTaskInterval;
        }

        public void SetComTaskPrio(byte byPrio)
        {
            // Uses the same 0 to 31 range as the standard task priorities.
            if (byPrio > 31)
            {
                throw new System.ArgumentException("Invalid task priority");
            }

            m_byComTaskPrio = byPrio;
        }

        public void SetComTaskInterval(TimeSpan tsInterval)
        {
            // Zero and negative intervals are rejected, as in SetDefaultTaskInterval.
            if (tsInterval <= TimeSpan.Zero)
            {
                throw new System.ArgumentException("Non-positive task interval");
            }

            m_tsComTaskInterval = tsInterval;
        }

        public System.Collections.Generic.IList<string> GetGVLPragmas()
        {
            // The read-only wrapper is a view of the current list. After SetGVLPragmas swaps in a
            // new list, a wrapper obtained earlier still shows the old contents.
            return m_gvlPragmas.AsReadOnly();
        }

        public void SetGVLPragmas(System.Collections.Generic.IEnumerable<string> pragmas)
        {
            // Copies the sequence, so later changes to the caller's collection do not leak in. A
            // null argument makes the List constructor throw ArgumentNullException.
            m_gvlPragmas = new System.Collections.Generic.List<string>(pragmas);
        }

        public System.Collections.Generic.IList<string> GetFBPragmas()
        {
            return m_fbPragmas.AsReadOnly();
        }

        public void SetFBPragmas(System.Collections.Generic.IEnumerable<string> pragmas)
        {
            // Same copy behaviour as SetGVLPragmas, and the same staleness for wrappers returned
            // earlier by GetFBPragmas.
            m_fbPragmas = new System.Collections.Generic.List<string>(pragmas);
        }

        public byte[] GetGeneratorSettingsHashCode()
        {
            return GeneratorData.CombinedMD5Hash
            (
                Fun.Tuple(new byte[] { m_byComTaskPrio, m_byDefaultPrioHigh, m_byDefaultPrioLow, m_byDefaultPrioMedium }),
                GeneratorData.BytesFromInt(m_tsComTaskInterval.GetHashCode(), m_tsDefaultTaskIntervalHigh.GetHashCode(),
                    m_tsDefaultTaskIntervalLow.GetHashCode(), m_tsDefaultTaskIntervalMedium.GetHashCode()),
                GeneratorData.ListHashCode(m_gvlPragmas, (string s) => GeneratorData.BytesFromInt(s.GetHashCode())),
                GeneratorData.ListHashCode(m_fbPragmas, (string s) => GeneratorData.BytesFromInt(s.GetHashCode()))
            );
        }
    }
}
