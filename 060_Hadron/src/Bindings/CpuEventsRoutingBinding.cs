/*
 * Binds one events-routing entry: an input variable and an output variable, each held in a
 * MappingVariable that is exposed as a bound parameter named InputVariableName or
 * OutputVariableName. The string properties read and write the mappings' variable and access
 * names. Verifiers on these properties check names and data types, and only the output carries
 * EventRoutingSameTypeVerifier. SetDeviceBinding, SuspendReload and ResumeReload forward to both
 * mappings in the same order.
 */
using System;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Mappings;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Mappings.Verifiers;
using ImportExport.Attributes;

namespace Hadron.Bindings
{
    /// <summary>
    /// A DeviceMatch naming CpuEventsRoutingMatch stands in place of the DeviceBind and
    /// ConnectorBind pair used by the other CPU bindings.
    /// </summary>
    [DeviceMatch(typeof(CpuEventsRoutingMatch))]
    [ParametersListHeader(2147585042L)]
    [DeviceExportable("EventsRouting")]
    public class CpuEventsRoutingBinding : ICpuEventsRoutingBinding
    {
        /// <summary>
        /// Both mappings use the flags of the other bindings and must exist before use, since every
        /// accessor dereferences them and their setters are private.
        /// </summary>
        public CpuEventsRoutingBinding()
        {
            InputMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);

            OutputMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        public IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        /// <summary>
        /// ParameterSubElementName matches the ParameterBind name on InputMappingVariable; the name
        /// verifier gets true here and false on the output.
        /// </summary>
        [PositionId(2147585044L, 1)]
        [PropertyDescription(ParameterSubElementName = "InputVariableName")]
        [MappingVariableNameVerifier("InputMappingVariable")]
        [EventRoutingVariableNameVerifier(true)]
        [EventRoutingDataTypeVerifier]
        [VisibleInGrid]
        [Exportable]
        public string InputVariableName
        {
            get
            {
                return InputMappingVariable.VariableName;
            }

            set
            {
                InputMappingVariable.VariableName = value;
            }
        }

        [ParameterBind("InputVariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable InputMappingVariable { get; private set; }

        public string InputAccessName
        {
            get
            {
                return InputMappingVariable.AccessName;
            }

            set
            {
                InputMappingVariable.AccessName = value;
            }
        }

        /// <summary>
        /// The output follows the input's pattern at offset 2 and adds
        /// EventRoutingSameTypeVerifier, which only the output carries.
        /// </summary>
        [PositionId(2147585044L, 2)]
        [PropertyDescription(ParameterSubElementName = "OutputVariableName")]
        [MappingVariableNameVerifier("OutputMappingVariable")]
        [EventRoutingSameTypeVerifier]
        [EventRoutingVariableNameVerifier(false)]
        [EventRoutingDataTypeVerifier]
        [VisibleInGrid]
        [Exportable]
        public string OutputVariableName
        {
            get
            {
                return OutputMappingVariable.VariableName;
            }

            set
            {
                OutputMappingVariable.VariableName = value;
            }
        }

        [ParameterBind("OutputVariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable OutputMappingVariable { get; private set; }

        public string OutputAccessName
        {
            get
            {
                return OutputMappingVariable.AccessName;
            }

            set
            {
                OutputMappingVariable.AccessName = value;
            }
        }

        /// <summary>
        /// Both mappings get the same meta object the binding stores.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            InputMappingVariable.SetMetaObject(metaObject);
            OutputMappingVariable.SetMetaObject(metaObject);
        }

        public void SuspendReload()
        {
            InputMappingVariable.SuspendPropertyReload();
            OutputMappingVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            InputMappingVariable.ResumePropertyReload();
            OutputMappingVariable.ResumePropertyReload();
        }
    }
}
