namespace Iec104.Server.Bindings
{
    using CodeBase.DeviceBinding;
    using CodeBase.Grid;
    using CodeBase.Mappings;
    using CodeBase.Mappings.Verifiers;
    using CodeBase.Verifiers;
    using ImportExport.Attributes;
    using Iec104.Common;
    using Iec104.Common.Verifiers;
    using Iec104.Server.Bindings.Verifiers;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Class defining a mapping between client connected information and IEC104 server.
    /// </summary>
    [DeviceExportable("Iec104ServerClientMapping")]
    public partial class ClientConnectedMappingBinding
    {
        #region Properties

        /// <summary>
        /// Gets the meta object bound to this instance.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the index of this mapping.
        /// </summary>
        public int Index { get; set; }

        #region ValueVariable

        /// <summary>
        /// Gets or sets the value variable.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "VariableName")]
        [MappingVariableNameVerifier("MappingVariable")]
        [PositionId(10002, 0)]
        [ConstantVerifier(typeof(ClientConnectedMappingBinding.MappingProvider))]
        [VisibleInGrid]
        [Exportable]
        public string ValueVariable
        {
            get
            {
                // Pass-through to MappingVariable, which is set in the constructor and never null
                // here.
                return MappingVariable.VariableName;
            }

            set
            {
                MappingVariable.VariableName = value;
            }
        }

        /// <summary>
        /// Gets the mapping variable of the value.
        /// </summary>
        [ParameterBind("VariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable MappingVariable { get; private set; }

        /// <summary>
        /// Gets or sets the access name of the value variable.
        /// </summary>
        public string AccessName
        {
            get
            {
                return MappingVariable.AccessName;
            }

            set
            {
                MappingVariable.AccessName = value;
            }
        }

        /// <summary>
        /// Gets or sets the IEC104 object type.
        /// </summary>
        [ParameterBind("Iec104Type")]
        [PositionId(10002, 1)]
        [VisibleInGrid]
        [Iec104TypeVerifier]
        [Exportable]
        public int ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the IEC104 object address.
        /// </summary>
        [ParameterBind("Iec104IOA")]
        [PositionId(10002, 2)]
        [VisibleInGrid]
        [MaxRangeVerifier]
        [Exportable]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the member is cased correctly.")]
        public int ObjectAddress { get; set; }

        /// <summary>
        /// Gets the size of the value variable.
        /// </summary>
        [DisplayNameLocalized(typeof(Strings), "Iec104ServerMapping_Size")]
        [PositionId(10002, 9)]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public int Size
        {
            get
            {
                // Read-only and taken from the mapped variable. PositionId 9 is the end of the
                // Point(10002, 0, 9) span declared on the class.
                return MappingVariable.Size;
            }
        }

        /// <summary>
        /// Gets the range of object addresses used by this mapping.
        /// </summary>
        [DisplayNameLocalized(typeof(Strings), "Iec104ServerMapping_Range")]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public string Range
        {
            get
            {
                // A zero or negative size gives no address span, so "-" is shown instead of a
                // range.
                if (Size <= 0)
                {
                    return "-";
                }

                // Inclusive range: ObjectAddress 100 with Size 3 gives "100..102". Size 1 gives
                // "100..100". Invariant culture keeps the text identical on every machine.
                return string.Format(CultureInfo.InvariantCulture, "{0}..{1}", ObjectAddress, ObjectAddress + Size - 1);
            }
        }

        /// <summary>
        /// Gets or sets the counter variable.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "CounterVariableName")]
        [PositionId(10002, 3)]
        [MappingVariableNameVerifier("CounterMappingVariable", AcceptEmptyValue = true)]
        [VisibleInGrid]
        [CounterVerifier]
        [Exportable]
        public string CounterVariable
        {
            get
            {
                // May be empty, because its name verifier is declared with AcceptEmptyValue.
                return CounterMappingVariable.VariableName;
            }

            set
            {
                CounterMappingVariable.VariableName = value;
            }
        }

        /// <summary>
        /// Gets the mapping variable of the counter.
        /// </summary>
        [ParameterBind("CounterVariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable CounterMappingVariable { get; private set; }

        /// <summary>
        /// Gets or sets the access name of the counter variable.
        /// </summary>
        public string CounterAccessName
        {
            get
            {
                return CounterMappingVariable.AccessName;
            }

            set
            {
                CounterMappingVariable.AccessName = value;
            }
        }

        /// <summary>
        /// Gets or sets the deadband variable.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "DeadBandVariableName")]
        [PositionId(10002, 4)]
        [MappingVariableNameVerifier("DeadBandMappingVariable", AcceptEmptyValue = true)]
        [VisibleInGrid]
        [DeadBandVerifier]
        [Exportable]
        public string DeadBandVariable
        {
            get
            {
                // May be empty as well. Its size and type come from DeadBandMappingVariable, not
                // from the value variable.
                return DeadBandMappingVariable.VariableName;
            }

            set
            {
                DeadBandMappingVariable.VariableName = value;
            }
        }

        /// <summary>
        /// Gets the mapping variable of the deadband.
        /// </summary>
        [ParameterBind("DeadBandVariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable DeadBandMappingVariable { get; private set; }

        /// <summary>
        /// Gets or sets the access name of the deadband variable.
        /// </summary>
        public string DeadBandAccessName
        {
            get
            {
                return DeadBandMappingVariable.AccessName;
            }

            set
            {
                DeadBandMappingVariable.AccessName = value;
            }
        }

        internal int DeadBandSize
        {
            get
            {
                // Reported by the deadband mapping variable, so it follows whatever variable is
                // currently named.
                return DeadBandMappingVariable.Size;
            }
        }

        internal int CounterSize
        {
            get
            {
                // Reported by the counter mapping variable, so it follows whatever variable is
                // currently named.
                return CounterMappingVariable.Size;
            }
        }

        #endregion

        #region DeadBandType

        /// <summary>
        /// Gets or sets the deadband type.
        /// </summary>
        [ParameterBind("DeadBandType")]
        [PositionId(10002, 5)]
        [VisibleInGrid]
        [DeadBandTypeVerifier]
        [Exportable]
        public Iec104DeadBandType DeadBandType { get; set; }

        #endregion DeadBandType

        #region SelectRequired

        /// <summary>
        /// Gets or sets the select required option.
        /// </summary>
        [ParameterBind("SelectRequired")]
        [PositionId(10002, 6)]
        [VisibleInGrid]
        [ReadOnlyPropertyVerifier(6)]
        [ObfuscatedPropertyVerifier(6)]
        [Exportable]
        public Iec104SelectRequiredOption SelectRequired { get; set; }

        #endregion SelectRequired

        #region ShortPulse

        /// <summary>
        /// Gets or sets the short pulse.
        /// </summary>
        [ParameterBind("ShortPulse")]
        [PositionId(10002, 7)]
        [VisibleInGrid]
        [ReadOnlyPropertyVerifier(7)]
        [ObfuscatedPropertyVerifier(7)]
        [Exportable]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The term 'short' in the member name does not refer to a data type identifier.")]
        public int ShortPulse { get; set; }

        #endregion ShortPulse

        #region LongPulse

        /// <summary>
        /// Gets or sets the long pulse.
        /// </summary>
        [ParameterBind("LongPulse")]
        [PositionId(10002, 8)]
        [VisibleInGrid]
        [ReadOnlyPropertyVerifier(8)]
        [ObfuscatedPropertyVerifier(8)]
        [LongPulseVerifier]
        [Exportable]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The term 'long' in the member name does not refer to a data type identifier.")]
        public int LongPulse { get; set; }

        #endregion LongPulse

        #endregion Properties

        #region IIec104ClientMapping implementation

        /// <summary>
        /// Gets the <see cref="MapRange"/> properties for this instance.
        /// </summary>
        public MapRange MapRangeInformations
        {
            get
            {
                // A new range object is built on each read from this instance, so it reflects the
                // current address and size.
                return new Iec104AddressMapRange(this);
            }
        }

        /// <summary>
        /// Gets the variable type.
        /// </summary>
        public string MappingVariableType
        {
            get
            {
                // Type as reported by the value mapping variable. The deadband and counter types
                // below come from their own variables.
                return MappingVariable.VariableType;
            }
        }

        /// <summary>
        /// Gets the Deadband Variable Type
        /// </summary>
        public string DeadBandVariableType
        {
            get
            {
                return DeadBandMappingVariable.VariableType;
            }
        }

        /// <summary>
        /// Gets the Counter Variable Type
        /// </summary>
        public string CounterVariableType
        {
            get
            {
                return CounterMappingVariable.VariableType;
            }
        }

        #endregion
    }
}
