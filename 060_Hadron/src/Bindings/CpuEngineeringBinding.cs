/*
 * Binds one indexed engineering-conversion entry of the HX3040 CPU. It holds an input variable, an
 * engineering variable, and two ranges: InputMin/InputMax as long and EngMin/EngMax as float. The
 * two names live in MappingVariable objects, and the type, size, array-dimension and validity
 * properties report what each mapping resolved, with valid meaning null or empty ErrorText. The
 * ranges are plain auto-properties. SetDeviceBinding passes the meta object to both mappings, and
 * SuspendReload and ResumeReload forward to both in the same order.
 */
using System;
using System.Collections.ObjectModel;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Mappings;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Mappings.Verifiers;
using CodeBase.Verifiers;
using ImportExport.Attributes;

namespace Hadron.Bindings
{
    /// <summary>
    /// Point covers offsets 1 to 7 of one parameter, matching the PositionId offsets below: Input 1
    /// through EngMax 6, then InputSize 7; no property uses offset 0.
    /// </summary>
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Pelrito.HX3040")]
    [ParametersListHeader(2147515040L)]
    [Point(2147515042L, 1, 7)]
    [DeviceExportable("EngineeringConversion")]
    public class CpuEngineeringBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
    {
        /// <summary>
        /// Backs Input and every Input* read-only property.
        /// </summary>
        private MappingVariable _inputVariable;

        private MappingVariable _engineeringVariable;

        public CpuEngineeringBinding()
        {
            // Neither variable takes constants, literals or direct addresses.
            _inputVariable = new MappingVariable(false, false, false, false, false, false, true, false);

            _engineeringVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        public IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        [ParameterBind("Input"), PositionId(2147515042L, 1)]
        [VisibleInGrid]
        [VariableNameVerifier("_inputVariable")]
        [VariableNameAccessProvider]
        [InputDataTypeVerifier]
        [Exportable]
        public string Input
        {
            get
            {
                return _inputVariable.VariableName;
            }

            set
            {
                _inputVariable.VariableName = value;
            }
        }

        [ParameterBind("Engineering"), PositionId(2147515042L, 2)]
        [VisibleInGrid]
        [VariableNameVerifier("_engineeringVariable")]
        [VariableNameAccessProvider]
        [EngineeringVerifier]
        [Exportable]
        public string Engineering
        {
            get
            {
                return _engineeringVariable.VariableName;
            }

            set
            {
                _engineeringVariable.VariableName = value;
            }
        }

        /// <summary>
        /// Only the two minimums carry their own verifier; InputMax and EngMax have none.
        /// </summary>
        [ParameterBind("InputMin"), PositionId(2147515042L, 3)]
        [InputMinVerifier]
        [VisibleInGrid]
        [Exportable]
        public long InputMin { get; set; }

        [ParameterBind("InputMax"), PositionId(2147515042L, 4)]
        [VisibleInGrid]
        [Exportable]
        public long InputMax { get; set; }

        [ParameterBind("EngMin"), PositionId(2147515042L, 5)]
        [EngMinVerifier]
        [VisibleInGrid]
        [Exportable]
        public float EngMin { get; set; }

        [ParameterBind("EngMax"), PositionId(2147515042L, 6)]
        [VisibleInGrid]
        [Exportable]
        public float EngMax { get; set; }

        public string InputDataType
        {
            get
            {
                return _inputVariable.VariableType;
            }
        }

        /// <summary>
        /// Offset 7 has no ParameterBind and no setter: it takes a place in the point layout, but
        /// its value always comes from the resolved input variable.
        /// </summary>
        [PositionId(2147515042L, 7)]
        public int InputSize
        {
            get
            {
                return _inputVariable.Size;
            }
        }

        /// <summary>
        /// These engineering-side counterparts of the Input* properties all read from
        /// _engineeringVariable.
        /// </summary>
        public string EngDataType
        {
            get
            {
                return _engineeringVariable.VariableType;
            }
        }

        public int EngSize
        {
            get
            {
                return _engineeringVariable.Size;
            }
        }

        public bool IsInputValid
        {
            get
            {
                return string.IsNullOrEmpty(_inputVariable.ErrorText);
            }
        }

        public bool IsEngValid
        {
            get
            {
                return string.IsNullOrEmpty(_engineeringVariable.ErrorText);
            }
        }

        public ReadOnlyCollection<IArrayDimension> EngArrayDimensions
        {
            get
            {
                return _engineeringVariable.ArrayDimensions;
            }
        }

        public ReadOnlyCollection<IArrayDimension> InputArrayDimensions
        {
            get
            {
                return _inputVariable.ArrayDimensions;
            }
        }

        /// <summary>
        /// Both mappings receive the same meta object the binding stores.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            _inputVariable.SetMetaObject(metaObject);
            _engineeringVariable.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Pair with ResumeReload; both methods touch the input mapping first, then the engineering
        /// mapping.
        /// </summary>
        public void SuspendReload()
        {
            _inputVariable.SuspendPropertyReload();
            _engineeringVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            _inputVariable.ResumePropertyReload();
            _engineeringVariable.ResumePropertyReload();
        }
    }
}
