namespace Dnp3.Server.Bindings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase;
    using CodeBase.DeviceBinding;
    using CodeBase.Grid;
    using CodeBase.Mappings;
    using CodeBase.Mappings.Verifiers;
    using CodeBase.Verifiers;
    using ImportExport.Attributes;
    using Verifiers;

    /// <summary>
    /// Represents the mapping to publish informations about communication with a client.
    /// </summary>
    [DeviceBind("1026 8001", "0")]
    [ConnectorBind("Pelrito.DNP3_SERVER")]
    [ParametersListHeader(10000)]
    [Point(10002, 0, 7)]
    [DeviceExportable("DnpServerClientMapping")]
    public class ClientConnectedMappingBinding : IDeviceBinding, IDeviceIndexed, IMappingVariable, IMapRangeable, IPropertyReload
    {
        /// <summary>
        /// Offsets are column positions within point 10002; DnpIndexOffSet is internal because
        /// ClientConnectedBinding uses it for its overlap check.
        /// </summary>
        internal const short DnpIndexOffSet = 3;

        private const short StaticGroupDefaultVariationOffSet = 1;
        private const short EventGroupDefaultVariationOffSet = 2;
        private const short EventClassOffSet = 4;
        private const short DeadBandVariableNameOffSet = 5;
        private const short DeadBandTypeOffSet = 6;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientConnectedMappingBinding"/> class.
        /// </summary>
        public ClientConnectedMappingBinding()
        {
            // Both variables take no constants, literals or direct addresses.
            this.MappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);

            this.DeadBandMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        /// <summary>
        /// Gets the meta object for this device.
        /// </summary>
        /// <value>The meta object.</value>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Gets or sets the index of this device in the device collection of the parent element.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the variable value for dynamic values (e.g. pointers) or constant values.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "VariableName")]
        [MappingVariableNameVerifier("MappingVariable")]
        [PositionId(10002, 0)]
        [VisibleInGrid]
        [Verifiers.ConstantVerifier]
        [Exportable]
        public string ValueVariable
        {
            get { return this.MappingVariable.VariableName; }

            // The name is stored in the wrapper, so ValueVariable and MappingVariable stay the
            // same value.
            set { this.MappingVariable.VariableName = value; }
        }

        /// <summary>
        /// Gets the function block mapping variable wrapper. This wrapper gets filled in the editor with
        /// the <see cref="MetaObject"/> set.
        /// </summary>
        [ParameterBind("VariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable MappingVariable { get; private set; }

        /// <summary>
        /// Gets or sets the variables access path (used only for serialization purposes).
        /// </summary>
        public string AccessName
        {
            get { return this.MappingVariable.AccessName; }

            set { this.MappingVariable.AccessName = value; }
        }

        /// <summary>
        /// Gets or sets a value that defines which static variation applies 
        /// for a point change event if no variation data is specified in a
        /// point change event.This property is editable only for achieving
        /// compatibility with the DNP3 specification that does not specify
        /// point change frame variations. In later versions of the master/
        /// client protocol specifications these frame variation values should
        /// be electable by the user at point change event transmission.
        /// </summary>
        /// <value>The static group default variation.</value>
        [ParameterBind("StaticGroupDefaultVariation")]
        [PositionId(10002, ClientConnectedMappingBinding.StaticGroupDefaultVariationOffSet)]
        [VisibleInGrid]
        [StaticObjectVerifier]
        [Exportable]
        public int StaticGroupDefaultVariation { get; set; }

        /// <summary>
        /// Gets or sets a value that defines which static variation applies 
        /// for a point change event if no variation data is specified in a
        /// point change event. This property is editable only for achieving
        /// compatibility with the DNP3 specification that does not specify
        /// point change frame variations. In later versions of the master/
        /// client protocol specifications, these frame variation values should
        /// be electable by the user at point change event transmission.
        /// </summary>
        [ParameterBind("EventGroupDefaultVariation")]
        [PositionId(10002, ClientConnectedMappingBinding.EventGroupDefaultVariationOffSet)]
        [VisibleInGrid]
        [EventObjectVerifier]
        [Exportable]
        public int EventGroupDefaultVariation { get; set; }

        /// <summary>
        /// Gets or sets a value for the point change event category to which a point is assigned. 
        /// </summary>
        [ParameterBind("EventClass")]
        [PositionId(10002, ClientConnectedMappingBinding.EventClassOffSet)]
        [VisibleInGrid]
        [EventClassVerifier]
        [Exportable]
        public Dnp3EventClass EventClass { get; set; }

        /// <summary>
        /// Gets or sets a value to view and adjust the number of the first index position at this device side for points represented by this mapping
        /// where the index of all points represented by the mapping continue.
        /// </summary>
        [ParameterBind("DnpIndex")]
        [PositionId(10002, ClientConnectedMappingBinding.DnpIndexOffSet)]
        [VisibleInGrid]
        [MaxRangeVerifier]
        [Exportable]
        public int DnpIndex { get; set; }

        /// <summary>
        /// Gets the size of this mapping.
        /// </summary>
        /// <value>The size.</value>
        [DisplayNameLocalized(typeof(Strings), "DnpServerMapping_Size")]
        [PositionId(10002, 7)]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public int Size
        {
            get
            {
                // Size comes from the mapped variable, so it changes when the variable or its
                // array bounds change.
                return this.MappingVariable.Size;
            }
        }

        /// <summary>
        /// Gets the range for the cloumn of this mapping (e.g. "0..10").
        /// </summary>
        [DisplayNameLocalized(typeof(Strings), "DnpServerMapping_Range")]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public string Range
        {
            get
            {
                int size = this.Size;
                // An unresolved or empty variable has size 0 and shows "-" instead of a range.
                if (size <= 0)
                {
                    return "-";
                }
                else
                {
                    // The range covers size indexes starting at DnpIndex; for example DnpIndex 10
                    // with size 4 gives "10..13".
                    return string.Format(CultureInfo.InvariantCulture, "{0}..{1}", this.DnpIndex, this.DnpIndex + size - 1);
                }
            }
        }

        /// <summary>
        /// Gets or sets the variable value for dynamic values (e.g. pointers) or constant values.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "DeadBandVariableName")]
        [PositionId(10002, ClientConnectedMappingBinding.DeadBandVariableNameOffSet)]
        [MappingVariableNameVerifier("DeadBandMappingVariable", AcceptEmptyValue = true)]
        [DeadBandVerifier]
        [VisibleInGrid]
        [Exportable]
        public string DeadBandVariable
        {
            get { return this.DeadBandMappingVariable.VariableName; }

            set { this.DeadBandMappingVariable.VariableName = value; }
        }

        /// <summary>
        /// Gets the function block mapping variable wrapper. This wrapper gets filled in the editor with
        /// the <see cref="MetaObject"/> set.
        /// </summary>
        [ParameterBind("DeadBandVariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable DeadBandMappingVariable { get; private set; }

        /// <summary>
        /// Gets or sets the variables access path (used only for serialization purposes).
        /// </summary>
        public string DeadBandAccessName
        {
            get { return this.DeadBandMappingVariable.AccessName; }

            set { this.DeadBandMappingVariable.AccessName = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Dnp3DeadBandType"/> for a given point so that it will be used for deadband evaluation.
        /// It is the user's responsibility to ensure that the data types of deadband variable and mapping variable is valid
        /// for a selected type (e.g. MappingVariable could be an AnalogInput and DeadBandVariableName could be an Int16).
        /// </summary>
        [ParameterBind("DeadBandType")]
        [PositionId(10002, ClientConnectedMappingBinding.DeadBandTypeOffSet)]
        [VisibleInGrid]
        [DeadBandTypeVerifier]
        [Exportable]
        public Dnp3DeadBandType DeadBandType { get; set; }

        /// <summary>
        /// Gets the range informations.
        /// </summary>
        public MapRange MapRangeInformations
        {
            get
            {
                // A new range object is built on each read, so it reflects the current index and
                // size.
                return new ClientConnectedMapRange(this);
            }
        }

        /// <summary>
        /// Gets the monitoring variable type.
        /// </summary>
        /// <value>The monitoring variable type.</value>
        public string MappingVariableType
        {
            get { return this.MappingVariable.VariableType; }
        }

        /// <summary>
        /// Gets the deadband variable type.
        /// </summary>
        /// <value>The deadband variable type.</value>
        public string DeadBandVariableType
        {
            get { return this.DeadBandMappingVariable.VariableType; }
        }

        /// <summary>
        /// Gets the size of the deadband buffer. If 0, this class buffer mode is inactive.
        /// </summary>
        internal int DeadBandSize
        {
            get { return this.DeadBandMappingVariable.Size; }
        }

        /// <summary>
        /// Gets the mapping variable array dimensions.
        /// </summary>
        internal ReadOnlyCollection<IArrayDimension> MappingVariableArrayDimensions
        {
            get { return this.MappingVariable.ArrayDimensions; }
        }

        /// <summary>
        /// Gets the deadband variable array dimensions.
        /// </summary>
        internal ReadOnlyCollection<IArrayDimension> DeadBandVariableArrayDimensions
        {
            get { return this.DeadBandMappingVariable.ArrayDimensions; }
        }

        /// <inheritdoc/>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;

            this.MappingVariable.SetMetaObject(metaObject);
            // Both wrappers need the meta object to resolve their variables.
            this.DeadBandMappingVariable.SetMetaObject(metaObject);
        }

        /// <inheritdoc />
        public void SuspendReload()
        {
            // Suspend and resume are passed to both variables so that they stay in step.
            this.MappingVariable.SuspendPropertyReload();
            this.DeadBandMappingVariable.SuspendPropertyReload();
        }

        /// <inheritdoc />
        public void ResumeReload()
        {
            this.MappingVariable.ResumePropertyReload();
            this.DeadBandMappingVariable.ResumePropertyReload();
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as ClientConnectedMappingBinding;

            if (other == null)
            {
                return false;
            }

            if (!this.MappingVariable.Equals(other.MappingVariable))
            {
                return false;
            }

            if (!this.DeadBandMappingVariable.Equals(other.DeadBandMappingVariable))
            {
                return false;
            }

            if (!this.Index.Equals(other.Index))
            {
                return false;
            }

            if (!this.StaticGroupDefaultVariation.Equals(other.StaticGroupDefaultVariation))
            {
                return false;
            }

            if (!this.EventGroupDefaultVariation.Equals(other.EventGroupDefaultVariation))
            {
                return false;
            }

            if (!this.DnpIndex.Equals(other.DnpIndex))
            {
                return false;
            }

            // Range depends on DnpIndex and Size, so this also compares the resolved size of the
            // mapped variable.
            if (!this.Range.Equals(other.Range))
            {
                return false;
            }

            if (!this.EventClass.Equals(other.EventClass))
            {
                return false;
            }

            if (!this.DeadBandType.Equals(other.DeadBandType))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash comes from compared value fields, so equal bindings give equal hashes.
            unchecked
            {
                int hash = 17;
                hash = (hash * 31) + this.Index.GetHashCode();
                hash = (hash * 31) + this.StaticGroupDefaultVariation.GetHashCode();
                hash = (hash * 31) + this.EventGroupDefaultVariation.GetHashCode();
                hash = (hash * 31) + this.DnpIndex.GetHashCode();
                hash = (hash * 31) + this.EventClass.GetHashCode();
                hash = (hash * 31) + this.DeadBandType.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Specialized range informations in addition to the normal range informations.
        /// </summary>
        private class ClientConnectedMapRange : MapRange
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ClientConnectedMapRange"/> class.
            /// </summary>
            /// <param name="mapping">The mapping.</param>
            public ClientConnectedMapRange(ClientConnectedMappingBinding mapping)
            {
                // The group is the variation divided by 100 in whole numbers; for example 3002
                // gives group 30.
                this.Grouping = (new int[] { mapping.StaticGroupDefaultVariation / 100 }).ToList().AsReadOnly();

                this.Index = mapping.DnpIndex;
                this.Size = mapping.Size;
                this.Range = mapping.Range;
                this.RowOffset = mapping.Index;

                DeviceAdapter adapter = new DeviceAdapter();
                adapter.AddDeviceBindType(typeof(ClientConnectedMappingBinding));
                var indexDescription = adapter.GetPropertyDescription(typeof(ClientConnectedMappingBinding), nameof(ClientConnectedMappingBinding.DnpIndex));
                // The index limits come from DnpIndex's property description and are parsed as
                // invariant numbers; a missing or non-numeric limit throws.
                this.MinIndex = int.Parse(indexDescription.MinValue, CultureInfo.InvariantCulture);
                this.MaxIndex = int.Parse(indexDescription.MaxValue, CultureInfo.InvariantCulture);
            }
        }
    }
}
