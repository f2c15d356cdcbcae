/*
 * Registers two struct types with a device-description builder, one under the SERCOS_STRUCT_IDN
 * constant and one under CAN_STRUCT_SDO, together with the byte-based enum type that each struct's
 * transition component names. Each struct is built as a fixed sequence of AddComponent calls, each
 * pairing a standard type name with a string reference made from the component's own name
 * constant. The two methods share no fields and write only into the builder passed in. The
 * caller's flag decides whether the CAN_STRUCT_SDO struct also gets two slot-dependency BOOL
 * components at its end.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat {
  public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4 {

    /// <summary>
    /// Builds the SERCOS_STRUCT_IDN struct with eight components (IDN, value, size, two flags,
    /// line, transition, CHN), then registers the QuameVikInitCmdTransistion enum that the
    /// transition component refers to by name.
    /// </summary>
    private void CreateIdnStructs(IBuilder3 builder) {
      IBuilderStructType idnStruct = builder.AddStructType(ETCConstants.SERCOS_STRUCT_IDN);

      // valueTypeName is reused for every component below, so each step must set it before its
      // AddComponent call or it keeps the type of the previous component.
      string valueTypeName = "std:UINT";
      // The same constant is passed as both the second and third argument, so the description key
      // and its text are the same string; the enum entries further down pass a distinct key and a
      // short label instead.
      IBuilderStringRef description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_IDN, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_IDN);
      // The component is given no default value object; only the transition and CHN components get
      // one.
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_IDN, valueTypeName, null as IBuilderValueType, 
                                   description).SetDescription(description);

      valueTypeName = "std:UDINT";
      description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:UINT";
      description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_SIZE, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_SIZE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_SIZE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:BOOL";
      description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_ABORTIFERROR, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_ABORTIFERROR);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_ABORTIFERROR, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:BOOL";
      description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_JUMPTOLINE, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_JUMPTOLINE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_JUMPTOLINE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:UINT";
      description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_LINE, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_LINE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_LINE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      // The type is named as a string with the localTypes prefix, matching the enum name
      // registered at the end of this method, so renaming one requires renaming the other.
      valueTypeName = "localTypes:QuameVikInitCmdTransistion";
      IBuilderValueType defaultValue = builder.CreateValueType(PREFIX_STD_BYTE);
      // The default of "0" corresponds to the enum entry whose value is 0, labelled PS.
      defaultValue.SetDefaultValue("0");
      description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_TRANSITION, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_TRANSITION);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_TRANSITION, valueTypeName, defaultValue,
                                   description);

      // Unlike the enum-typed transition, CHN is a plain WORD, with its default object built from
      // the PREFIX_STD_WORD type.
      valueTypeName = "std:WORD";
      defaultValue = builder.CreateValueType(PREFIX_STD_WORD);
      defaultValue.SetDefaultValue("0");
      description = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_CHN, ETCConstants.SERCOS_PARAMETER_QUAMEVIK_CHN);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_CHN, valueTypeName, defaultValue,
                                   description);

      // A new value object is created for each entry instead of changing one already handed to
      // AddEnum, so no two entries share a value object.
      IBuilderValueType sercosTransitionEntryDefault = builder.CreateValueType("std:byte");
      // Six entries follow, with values 0 to 5 in the order PS, SO, SP, OP, OS, IP; each has its
      // own key and a two-letter label.
      IBuilderEnumType transitionBuilder = builder.AddEnumType("QuameVikInitCmdTransistion", "std:byte");

      sercosTransitionEntryDefault.SetDefaultValue("0");
      IBuilderStringRef transitionEntryDescr = builder.AddStringRef(null, "QuameVikInitCmdTransistionPS", "PS");
      transitionBuilder.AddEnum("QuameVikTransitionPS", sercosTransitionEntryDefault, transitionEntryDescr);
      sercosTransitionEntryDefault = builder.CreateValueType("std:byte");
      sercosTransitionEntryDefault.SetDefaultValue("1");
      transitionEntryDescr = builder.AddStringRef(null, "QuameVikInitCmdTransistionSO", "SO");
      transitionBuilder.AddEnum("QuameVikTransitionSO", sercosTransitionEntryDefault, transitionEntryDescr);
      sercosTransitionEntryDefault = builder.CreateValueType("std:byte");
      sercosTransitionEntryDefault.SetDefaultValue("2");
      transitionEntryDescr = builder.AddStringRef(null, "QuameVikInitCmdTransistionSP", "SP");
      transitionBuilder.AddEnum("QuameVikTransitionSP", sercosTransitionEntryDefault, transitionEntryDescr);
      sercosTransitionEntryDefault = builder.CreateValueType("std:byte");
      sercosTransitionEntryDefault.SetDefaultValue("3");
      transitionEntryDescr = builder.AddStringRef(null, "QuameVikInitCmdTransistionOP", "OP");
      transitionBuilder.AddEnum("QuameVikTransitionOP", sercosTransitionEntryDefault, transitionEntryDescr);
      sercosTransitionEntryDefault = builder.CreateValueType("std:byte");
      sercosTransitionEntryDefault.SetDefaultValue("4");
      transitionEntryDescr = builder.AddStringRef(null, "QuameVikInitCmdTransistionOS", "OS");
      transitionBuilder.AddEnum("QuameVikTransitionOS", sercosTransitionEntryDefault, transitionEntryDescr);
      sercosTransitionEntryDefault = builder.CreateValueType("std:byte");
      sercosTransitionEntryDefault.SetDefaultValue("5");
      // Value 5 (IP) is the entry that exists only in this enum and not in the
      // CoEInitCmdTransistion enum.
      transitionEntryDescr = builder.AddStringRef(null, "QuameVikInitCmdTransistionIP", "IP");
      transitionBuilder.AddEnum("QuameVikTransitionIP", sercosTransitionEntryDefault, transitionEntryDescr);
    }

    /// <summary>
    /// Builds the CAN_STRUCT_SDO struct in the same way as CreateIdnStructs, with index, subindex,
    /// value, size, two flags, line, transition and complete components, and registers the
    /// CoEInitCmdTransistion enum; when bWithDependOnSlot is true, two extra BOOL components are
    /// appended at the end.
    /// </summary>
    private void CreateSdoStructs(IBuilder3 builder, bool bWithDependOnSlot) {
      // Both locals are declared up front and reassigned for each component, as in
      // CreateIdnStructs.
      string valueTypeName; IBuilderValueType defaultValue;

      IBuilderStructType struct1 = builder.AddStructType(ETCConstants.CAN_STRUCT_SDO);

      valueTypeName = "std:UINT";
      IBuilderStringRef description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_INDEX, ETCConstants.CAN_PARAMETER_SDO_INDEX);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_INDEX, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      // The subindex is a USINT while the index just above is a UINT, so each component's type is
      // set separately.
      valueTypeName = "std:USINT";
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, ETCConstants.CAN_PARAMETER_SDO_SUBINDEX);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:UDINT";
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_VALUE, ETCConstants.CAN_PARAMETER_SDO_VALUE);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_VALUE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:UINT";
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_SIZE, ETCConstants.CAN_PARAMETER_SDO_SIZE);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_SIZE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:BOOL";
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:BOOL";
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      valueTypeName = "std:UINT";
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_LINE, ETCConstants.CAN_PARAMETER_SDO_LINE);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_LINE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      // As with the QuameVik transition, this enum-typed component names a type that is registered
      // only after it, a few lines below, and its default "0" corresponds to the entry PS.
      valueTypeName = "localTypes:CoEInitCmdTransistion";
      defaultValue = builder.CreateValueType(PREFIX_STD_BYTE);
      defaultValue.SetDefaultValue("0");
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_TRANSITION, ETCConstants.CAN_PARAMETER_SDO_TRANSITION);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_TRANSITION, valueTypeName, defaultValue,
                                   description);

      // This enumeration has entries 0 to 4 (PS, SO, SP, OP, OS). Unlike the QuameVik enumeration, it
      // has no IP entry, so a value of 5 has no matching entry here.
      IBuilderValueType entryDefault = builder.CreateValueType("std:byte");
      IBuilderEnumType transitionBuilder = builder.AddEnumType("CoEInitCmdTransistion", "std:byte");

      entryDefault.SetDefaultValue("0");
      IBuilderStringRef entryDescr = builder.AddStringRef(null, "CoEInitCmdTransistionPS", "PS");
      transitionBuilder.AddEnum("CoETransitionPS", entryDefault, entryDescr);
      // Each entry again gets a fresh byte value object, with values counting up by one from the
      // entry above.
      entryDefault = builder.CreateValueType("std:byte");
      entryDefault.SetDefaultValue("1");
      entryDescr = builder.AddStringRef(null, "CoEInitCmdTransistionSO", "SO");
      transitionBuilder.AddEnum("CoETransitionSO", entryDefault, entryDescr);
      entryDefault = builder.CreateValueType("std:byte");
      entryDefault.SetDefaultValue("2");
      entryDescr = builder.AddStringRef(null, "CoEInitCmdTransistionSP", "SP");
      transitionBuilder.AddEnum("CoETransitionSP", entryDefault, entryDescr);
      entryDefault = builder.CreateValueType("std:byte");
      entryDefault.SetDefaultValue("3");
      entryDescr = builder.AddStringRef(null, "CoEInitCmdTransistionOP", "OP");
      transitionBuilder.AddEnum("CoETransitionOP", entryDefault, entryDescr);
      entryDefault = builder.CreateValueType("std:byte");
      entryDefault.SetDefaultValue("4");
      entryDescr = builder.AddStringRef(null, "CoEInitCmdTransistionOS", "OS");
      transitionBuilder.AddEnum("CoETransitionOS", entryDefault, entryDescr);

      // This component is added after the enum registration, yet it belongs to struct1 like the
      // components above it; it is the last component when bWithDependOnSlot is false.
      valueTypeName = "std:BOOL";
      description = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_COMPLETE, ETCConstants.CAN_PARAMETER_SDO_COMPLETE);
      struct1.AddComponent(ETCConstants.CAN_PARAMETER_SDO_COMPLETE, valueTypeName, null as IBuilderValueType,
                                   description).SetDescription(description);

      // With the flag false, the struct has nine components; with it true, it has eleven.
      if (bWithDependOnSlot) {
        valueTypeName = "std:BOOL";
        description = builder.AddStringRef(null, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT);
        struct1.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, valueTypeName, null as IBuilderValueType,
                                     description).SetDescription(description);

        // valueTypeName is not reassigned here and still holds "std:BOOL" from the component
        // above, so both slot-dependency components share that type, and changing it there changes
        // both.
        description = builder.AddStringRef(null, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP);
        struct1.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, valueTypeName, null as IBuilderValueType,
                                     description).SetDescription(description);
      }
    }    
  }
}
