/*
 * Defines the data types that describe EtherCAT process data objects, without setting any values.
 * A single method takes an IBuilder3, registers English string references and builds three struct
 * types from them: one for a single PDO entry, one for an entry's name, type, default and comment,
 * and one for dynamic RxTx PDO mapping. Each component is labelled through a string reference, so
 * every reference must be created before the component that uses it.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4
    {
        #region PDO Struct Definition
        /// <summary>
        /// Every AddStringRef call passes ETCConstants.LANG_E and uses the same constant for both
        /// key and text, so each label shown for a component reads exactly as the constant. The
        /// struct types are built and filled on the builder; nothing is returned.
        /// </summary>
        private void CreatePdoStructs(IBuilder3 builder)
        {
            // define struct for PDOs
            builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_ENTRY, ETCConstants.ETC_PARAMETER_PDO_ENTRY);
            // These references are kept in locals for the components below. The reference just
            // before them, for the PDO entry key, is registered but its result is not held.
            IBuilderStringRef strRef_idx = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_INDEX, ETCConstants.ETC_PARAMETER_ENTRY_INDEX);
            IBuilderStringRef strRef_subidx = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX);
            IBuilderStringRef strRef_length = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_SIZE, ETCConstants.ETC_PARAMETER_ENTRY_SIZE);
            IBuilderStringRef strRef_offset = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, ETCConstants.ETC_PARAMETER_ENTRY_OFFSET);
            IBuilderStringRef strRef_pdo_dependonslot = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT);
            IBuilderStringRef strRef_pdo_dependonslotgroup = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP);
            // This reference is not used by the entry struct. It labels the last component of the
            // RxTx mapping struct at the end of the method, so removing or moving this line breaks
            // that later use.
            IBuilderStringRef strRef_pdo_overwrittenbymodule = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE, ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE);
            IBuilderStringRef strRef_pdo_name = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_NAME, ETCConstants.ETC_PARAMETER_ENTRY_NAME);
            IBuilderStringRef strRef_type = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE);
            IBuilderStringRef strRef_default = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT);
            IBuilderStringRef strRef_comment = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, ETCConstants.ETC_PARAMETER_ENTRY_COMMENT);
            // Both struct types are added before any component is attached. builderStruct_Pdo
            // holds the PDO_INFO type.
            IBuilderStructType builderStruct_PdoEntry = builder.AddStructType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
            IBuilderStructType builderStruct_Pdo = builder.AddStructType(ETCConstants.ETC_PARAMETER_PDO_INFO);
            // Each entry component passes its string reference twice: once as the fourth argument
            // of AddComponent and once through SetDescription on the returned component. The third
            // argument is null here and in every AddComponent call in this method. Index,
            // subindex, size and offset use PREFIX_STD_UINT.
            builderStruct_PdoEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_INDEX, PREFIX_STD_UINT, null, strRef_idx).SetDescription(strRef_idx);
            builderStruct_PdoEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, PREFIX_STD_UINT, null, strRef_subidx).SetDescription(strRef_subidx);
            builderStruct_PdoEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_SIZE, PREFIX_STD_UINT, null, strRef_length).SetDescription(strRef_length);
            builderStruct_PdoEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, PREFIX_STD_UINT, null, strRef_offset).SetDescription(strRef_offset);
            // The two slot flags take their component names from the ETC_PARAMETER_PDO_ constants,
            // while their labels were registered under the ETC_PARAMETER_ENTRY_ keys.
            builderStruct_PdoEntry.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, PREFIX_STD_BOOL, null, strRef_pdo_dependonslot).SetDescription(strRef_pdo_dependonslot);
            builderStruct_PdoEntry.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, PREFIX_STD_BOOL, null, strRef_pdo_dependonslotgroup).SetDescription(strRef_pdo_dependonslotgroup);
            // The PDO_INFO struct holds only PREFIX_STD_STRING components for name, data type,
            // default and comment, and has no numeric fields.
            builderStruct_Pdo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_NAME, PREFIX_STD_STRING, null, strRef_pdo_name).SetDescription(strRef_pdo_name);
            builderStruct_Pdo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, PREFIX_STD_STRING, null, strRef_type).SetDescription(strRef_type);
            builderStruct_Pdo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, PREFIX_STD_STRING, null, strRef_default).SetDescription(strRef_default);
            builderStruct_Pdo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, PREFIX_STD_STRING, null, strRef_comment).SetDescription(strRef_comment);

            // define struct for dynamic Pdo mapping
            IBuilderStringRef strRef_pdo_num_excl = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES);
            // References for the dynamic mapping struct, one per component added below.
            IBuilderStringRef strRef_pdo_num_entry = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES);
            IBuilderStringRef strRef_pdo_index = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_INDEX, ETCConstants.ETC_PARAMETER_PDO_INDEX);
            IBuilderStringRef strRef_pdo_pdoname = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NAME, ETCConstants.ETC_PARAMETER_PDO_NAME);
            IBuilderStringRef strRef_pdo_fixed = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_FIXED, ETCConstants.ETC_PARAMETER_PDO_FIXED);
            IBuilderStringRef strRef_pdo_mandatory = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_MANDATORY, ETCConstants.ETC_PARAMETER_PDO_MANDATORY);
            IBuilderStringRef strRef_pdo_virtual = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, ETCConstants.ETC_PARAMETER_PDO_VIRTUAL);
            IBuilderStringRef strRef_pdo_sm = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_SM, ETCConstants.ETC_PARAMETER_PDO_SM);
            IBuilderStringRef strRef_pdo_su = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_SU, ETCConstants.ETC_PARAMETER_PDO_SU);
            // The same keys as the entry struct's slot flags are registered again here. This gives
            // the RxTx struct its own reference objects rather than sharing the earlier ones.
            IBuilderStringRef strRef_pdo_rxtx_dependonslot = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT);
            IBuilderStringRef strRef_pdo_rxtx_dependonslotgroup = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP);
            // Holds one PDO's mapping settings for dynamic RxTx mapping.
            IBuilderStructType builderStruct_Pdo_Dynamic_TypeRxTx = builder.AddStructType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
            // Unlike the entry and info structs, these components get no SetDescription call.
            // Their label comes only from the fourth argument. The counts of excludes and entries
            // use PREFIX_STD_INT, while the PDO index uses PREFIX_STD_UINT.
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, PREFIX_STD_INT, null, strRef_pdo_num_excl);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, PREFIX_STD_INT, null, strRef_pdo_num_entry);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_INDEX, PREFIX_STD_UINT, null, strRef_pdo_index);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_FIXED, PREFIX_STD_BOOL, null, strRef_pdo_fixed);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, PREFIX_STD_BOOL, null, strRef_pdo_mandatory);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, PREFIX_STD_BOOL, null, strRef_pdo_virtual);
            // SM and SU are stored as PREFIX_STD_INT, not as unsigned values.
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_SM, PREFIX_STD_INT, null, strRef_pdo_sm);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_SU, PREFIX_STD_INT, null, strRef_pdo_su);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_NAME, PREFIX_STD_STRING, null, strRef_pdo_pdoname);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, PREFIX_STD_BOOL, null, strRef_pdo_rxtx_dependonslot);
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, PREFIX_STD_BOOL, null, strRef_pdo_rxtx_dependonslotgroup);
            // Uses the overwritten-by-module reference created in the first section, so that
            // reference must stay defined earlier in the method.
            builderStruct_Pdo_Dynamic_TypeRxTx.AddComponent(ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE, PREFIX_STD_BOOL, null, strRef_pdo_overwrittenbymodule);
        }
        #endregion
    }
}
