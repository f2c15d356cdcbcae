using System.Diagnostics.CodeAnalysis;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using CodeBase.Verifiers;
using ImportExport.Attributes;
using Iec104.Common;
using Iec104.Common.Verifiers;
using Iec104.Client.Bindings.Verifiers;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;

namespace Iec104.Client.Bindings
{	
    /// <summary>   Parameter binding, holding information an IEC 104 object holding. </summary>
    [DeviceBind("160E 1042", "1")]
    [ConnectorBind("Pelrito.IEC104_CONTROLLED_STATION")]
    [ParametersListHeader(10000)]
    [Point(10002, ValueVariableOffSet, SizeOffSet)]
    [DeviceExportable("SectorMapping")]
	public class SectorMappingBinding : IIec104MappingBinding
	{
        /// <summary>
        /// Column offsets within grid position 10002; they must stay unique and match the
        /// PositionId attributes below.
        /// </summary>
        public const short ValueVariableOffSet   = 0;
        public const short Iec104TypeOffSet      = 1;
        public const short Iec104IoaOffSet       = 2;
        public const short SizeOffSet            = 3;
        /// <summary>
        /// The quality column offset is also passed to ReadOnlyQualityVariableVerifier; keep both
        /// in step.
        /// </summary>
        public const short QualityVariableOffSet = 4;

        /// <summary>
        /// Parameter sub-element names that persist each column; renaming them changes the stored
        /// and exported data.
        /// </summary>
        private const string ValueVariableSubelement   = "VariableName";
        private const string Iec104TypeSubelement      = "Iec104Type";
        private const string Iec104IoaSubelement       = "Iec104IOA";
        private const string QualityVariableSubelement = "QualityVariableName";

        /// <summary>   Initializes a new instance of the <see cref="SectorMappingBinding"/> class. </summary>
        public SectorMappingBinding()
        {
            // Unlike the quality variable, the value variable is not limited to PLC variables
            // (isOnlyPlcVariable is false).
            MappingVariable = new MappingVariable(false, false, false, false, false, false, false, false);

            // The quality variable must be an existing PLC variable.
            QualityMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        /// <summary>   Thes the meta object, the <see cref="SectorMappingBinding"/> uses. </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>   Gets or sets the row number in the grid element of an entry. </summary>
        public int Index { get; set; }

        #region IO preview elements
        /// <summary>   Gets or sets the name of the PLC variable, the <see cref="SectorMappingBinding"/> al accesses to. </summary>
        /// <value>   The name of the value variable. </value>
        [PropertyDescription(ParameterSubElementName = ValueVariableSubelement)]
        [MappingVariableNameVerifier(nameof(MappingVariable))]
        [PositionId(10002, ValueVariableOffSet)]
        [VisibleInGrid]
        [Exportable]
        public string ValueVariable
        {
            // The value is stored in the mapping variable, so it only resolves once
            // SetDeviceBinding has given it a meta object.
            get { return MappingVariable.VariableName; }
            set { MappingVariable.VariableName = value; }
        }

        #region IMappingVariable
        [ParameterBind(ValueVariableSubelement)]
        [MappingVariableAccessProvider]
        public MappingVariable MappingVariable { get; private set; }

        public string AccessName
        {
            get { return MappingVariable.AccessName; }
            set { MappingVariable.AccessName = value; }
        }
        #endregion

        /// <summary>   Gets or sets the IEC 104 type of the virtual Sector object <see cref="SectorMappingBinding"/> entry. </summary>
        /// <value>   The type of the IEC 104 object. </value>
        [ParameterBind(Iec104TypeSubelement)]
        [PositionId(10002, Iec104TypeOffSet)]
        [VisibleInGrid]
        [Iec104TypeVerifier]
        [Exportable]
        public int ObjectType { get; set; }

        /// <summary>   Gets or sets the IEC 104 address of the object entry. </summary>
        /// <value>   The port address. </value>
        [ParameterBind(Iec104IoaSubelement)]
        [PositionId(10002, Iec104IoaOffSet)]
        [MaxRangeVerifier()]
        [VisibleInGrid]
        [Exportable]
        public int ObjectAddress { get; set; }

        /// <summary>   Gets the size of the <see cref="SectorMappingBinding"/> entry. </summary>
        /// <remarks>   This value is equal to the size of the mapped PLC variable. </remarks>
        /// <value>   The size of the entry. </value>
        [DisplayNameLocalized(typeof(Strings), "Iec104ServerMapping_Size")]
        [PositionId(10002, SizeOffSet)]
        [ReadOnlyProperty]
        [VisibleInGrid]
        [Exportable]
        public int Size => MappingVariable.Size;

        /// <summary>   Gets the range of the <see cref="SectorMappingBinding"/> entry. </summary>
        /// <remarks>   Last address - first address. </remarks>
        /// <value>   The size of the entry. </value>
        [DisplayNameLocalized(typeof(Strings), "Iec104ServerMapping_Range")]
        [ReadOnlyProperty]
        [VisibleInGrid]
        [Exportable]
        public string Range =>  Size <= 0
                                ? "-"
                                : string.Format(CultureInfo.InvariantCulture, "{0}..{1}", ObjectAddress, ObjectAddress + Size - 1);

        /// <summary>   Gets or sets the name of the quality variable. </summary>
        /// <value>   The name of the quality variable. </value>
        [PropertyDescription(ParameterSubElementName = QualityVariableSubelement)]
        [MappingVariableNameVerifier(nameof(QualityMappingVariable), AcceptEmptyValue = true)]
        [PositionId(10002, QualityVariableOffSet)]
        [QualityVerifier()]
        [VisibleInGrid]
        [ReadOnlyQualityVariableVerifier(QualityVariableOffSet)]
        [Exportable]
        public string QualityVariable
        {
            // An empty quality name is accepted by the name verifier; for some object types the
            // column is read-only, as decided by ReadOnlyQualityVariableVerifier.
            get { return QualityMappingVariable.VariableName; }
            set { QualityMappingVariable.VariableName = value; }
        }

        [ParameterBind(QualityVariableSubelement)]
        [MappingVariableAccessProvider]
        public MappingVariable QualityMappingVariable { get; private set; }

        /// <summary>   Gets or sets the access nameof the quality variable. </summary>
        /// <value>   The quality variable's access name. </value>
        public string QualityAccessName
        {
            get { return QualityMappingVariable.AccessName; }
            set { QualityMappingVariable.AccessName = value; }
        }
        #endregion

        #region ICommonMappingModel
        /// <summary>   Gets the type of the mapping structure used in the device binding. </summary>
        /// <value>   The type of the mapping variable. </value>
        public string MappingVariableType => MappingVariable.VariableType;
        #endregion

        #region IMapRangeable
        /// <summary>   Gets the element's mapping informations. </summary>
        /// <value>   Mapping informations. </value>
        public MapRange MapRangeInformations => new Iec104AddressMapRange(this);
        #endregion

        #region IDeviceBinding Members
        /// <summary>   Has to be called once the device binding is created to set the meta data object. </summary>
        /// <param name="metaObject">   Meta object of the device created by the device editor. </param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // Both mapping variables need the meta object; leaving either out stops that column
            // from resolving.
            MetaObject = metaObject;
            MappingVariable.SetMetaObject(metaObject);
            QualityMappingVariable.SetMetaObject(metaObject);
        }
        #endregion

        /// <summary>
        /// Suspend and resume both variables together so neither reloads its properties midway
        /// through a batch of changes.
        /// </summary>
        public void SuspendReload()
        {
                MappingVariable.SuspendPropertyReload();
                QualityMappingVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
                MappingVariable.ResumePropertyReload();
                QualityMappingVariable.ResumePropertyReload();
        }

        /// <summary>	Check whether a definition is equal to this instance. </summary>
        /// <param name="obj">	The object to compare. </param>
        /// <returns>
        /// <code>true</code> if the definitions are equal, otherwise <code>false</code>.
        /// </returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj)
        {
            // Two entries are equal only when both variables, row index, object type, address and
            // range all match.
            if (obj == null)
            {
                return false;
            }

            var extObj = obj as SectorMappingBinding;
            if (extObj == null)
            {
                return false;
            }
            
            if (!this.MappingVariable.Equals(extObj.MappingVariable))
            {
                return false;
            }
            
            if (!this.QualityMappingVariable.Equals(extObj.QualityMappingVariable))
            {
                return false;
            }

            if (!this.Index.Equals(extObj.Index))
            {
                return false;
            }
            
            if (!this.ObjectType.Equals(extObj.ObjectType))
            {
                return false;
            }
            
            if (!this.ObjectAddress.Equals(extObj.ObjectAddress))
            {
                return false;
            }

            // Range is derived from ObjectAddress and Size, so this comparison also catches a
            // difference in the mapped variable's size.
            if (!this.Range.Equals(extObj.Range))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The hash comes from compared value fields, so equal entries give equal hashes.
            return this.Index.GetHashCode() ^ this.ObjectType.GetHashCode() ^ this.ObjectAddress.GetHashCode();
        }
    }
}
