/*
 * Binds one alarm variable for events grouping on the HX3040 CPU, held in a single MappingVariable
 * that is itself the bound parameter. AlarmExcessiveDelay carries the display and verification
 * attributes and reads and writes the mapping's variable name, while AlarmExcessiveDelayAccessName
 * reaches its access name. The name verifier accepts an empty value. SetDeviceBinding,
 * SuspendReload and ResumeReload forward to that one mapping.
 */
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Mappings.Verifiers;
using CodeBase.Verifiers;
using ImportExport.Attributes;

namespace Hadron.Bindings
{
    /// <summary>
    /// Unlike the indexed bindings, this one does not implement IDeviceIndexed and declares one
    /// Point id with no offsets.
    /// </summary>
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Pelrito.HX3040")]
    [Point(2147605040L)]
    [DeviceExportable("EventsGroupingAlarm")]
    public class CpuEventsGroupingAlarmBinding : IDeviceBinding, IPropertyReload
    {
        /// <summary>
        /// The mapping must exist before any property is touched, since every accessor dereferences
        /// it and only the constructor can assign it.
        /// </summary>
        public CpuEventsGroupingAlarmBinding()
        {
            // A single mapping with no constants, literals or direct addresses, as in the other bindings.
            AlarmExcessiveMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// PositionId, PropertyDescription and the mapping's ParameterBind all use the Point's id;
        /// BaseType declares the value as STRING(255).
        /// </summary>
        [PositionId(2147605040L)]
        [PropertyDescription(
            ParameterId = 2147605040L,
            BaseType = "STRING(255)")]
        [MappingVariableNameVerifier("AlarmExcessiveMappingVariable", AcceptEmptyValue = true)]
        [AlarmDataTypeVerifier]
        [Exportable]
        public string AlarmExcessiveDelay
        {
            get
            {
                return AlarmExcessiveMappingVariable.VariableName;
            }

            set
            {
                AlarmExcessiveMappingVariable.VariableName = value;
            }
        }

        /// <summary>
        /// The mapping object itself is the bound parameter; its private setter leaves the
        /// constructor as the only place that assigns it.
        /// </summary>
        [ParameterBind(2147605040L)]
        [MappingVariableAccessProvider]
        public MappingVariable AlarmExcessiveMappingVariable { get; private set; }

        public string AlarmExcessiveDelayAccessName
        {
            get
            {
                return AlarmExcessiveMappingVariable.AccessName;
            }

            set
            {
                AlarmExcessiveMappingVariable.AccessName = value;
            }
        }

        public string VariableDataType
        {
            get
            {
                return AlarmExcessiveMappingVariable.VariableType;
            }
        }

        public int VariableSize
        {
            get
            {
                return AlarmExcessiveMappingVariable.Size;
            }
        }

        /// <summary>
        /// True when the mapping's ErrorText is null or empty.
        /// </summary>
        public bool IsValidVariable
        {
            get
            {
                return string.IsNullOrEmpty(AlarmExcessiveMappingVariable.ErrorText);
            }
        }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            AlarmExcessiveMappingVariable.SetMetaObject(metaObject);
        }

        public void SuspendReload()
        {
            AlarmExcessiveMappingVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            AlarmExcessiveMappingVariable.ResumePropertyReload();
        }
    }
}
