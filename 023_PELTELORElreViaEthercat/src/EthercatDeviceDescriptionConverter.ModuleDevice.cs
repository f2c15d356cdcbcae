/*
 * Builds a device description for one EtherCAT module and writes it to the given stream.
 * CreateModuleDevice first sets the builder's local string, type and file namespaces. It then
 * creates the identification, name, description and vendor strings and an optional safety icon,
 * and from them a device with one slot adapter and one child connector. The connector gets a
 * general parameter section, Rx and Tx PDO sections filled through CreatePdoStructs and
 * FillPdoStructs, and an SDO section built from the module's CoE init commands when there are any.
 * A safety module also gets a linked logical device, and the last call serializes everything built
 * so far into the stream.
 */
using System;
using System.IO;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4
    {
        /// <summary>
        /// The module's Module and Vendor fields are read without checks, and Vendor must carry at
        /// least one name, because Vendor.Name[0] is indexed directly. The builder must also
        /// implement IBuilder2, since the device is created through a cast to it.
        /// </summary>
        public void CreateModuleDevice(Stream stream, ETCModule module)
        {
            IBuilder3 builder = APEnvironment.CreateDeviceDescriptionBuilder();
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            builder.SetFilesNamespace(PREFIX_LOCAL);
            if (builder is IBuilder5)
                (builder as IBuilder5).SetImportPluginVersion(EthercatImportVersion);
            
            // The identification uses the module type constant, the module's device id string and
            // the fixed version string "0".
            IBuilderDeviceIdentification identification = builder.CreateDeviceIdentification(ETCConstants.MODULE_TYPE, module.GetDeviceIdString(), "0");
           

            String helptoken = module.Module.Type.Value + ", ";
            foreach (EtherCATModuleClass.NameType nametype in module.Module.Name)
            {
                if (nametype.Value.StartsWith(helptoken))
                {
                    helptoken = string.Empty;
                }
            }
            // The device name string ref "devicename" is built by CreateNameType from the module's
            // Name entries.
            IBuilderStringRef deviceNameRef = CreateNameType(builder, "devicename", module.Module.Name);
            
            IBuilderStringRef devInstanceRef = null;
            if (module != null)
            {
                if(module.Module?.Type?.Value != null)
                {
                    // The instance name is set only when the module's Type value exists; otherwise
                    // a null ref reaches CreateDeviceInfo.
                    devInstanceRef = builder.AddStringRef(ETCConstants.LANG_E, "instancename", module.Module.Type.Value);
                }
            }


            // The description begins with a fixed prefix and the bare file name, for example
            // "EtherCAT Module imported from Slave XML: a.xml Device: ". It is passed to
            // CreateNameType together with the module names.
            string descriptiontext = "EtherCAT Module imported from Slave XML: ";
            descriptiontext += Path.GetFileName(module.sFileName);
            descriptiontext += " Device: ";

            IBuilderStringRef devDescriptionRef = CreateNameType(builder, "typedevicedescription", descriptiontext, module.Module.Name);
            // The first vendor name, with spaces removed, becomes the string id, while the
            // unchanged name stays the display text.
            string vendorName = module.Vendor.Name[0].Value.Replace(" ", "");
            IBuilderFileRef iconRef = null;
            // A safety icon is added only when the module has a safety parameter mapping. Any
            // exception while loading or building it leaves iconRef null, and the device is then
            // built without an icon.
            if(module.Module.SafetyParaMapping != null)
            {
                try
                {
                    string tmp = CreateDeviceIconFile(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Ethercat.Safety.Safety.ico"), "Safety.ico");
                    iconRef = BuildDeviceIcon(builder, tmp, false, true);
                }
                catch
                {
                    
                }
            }

            // Every character that is not an ASCII letter or digit becomes 'a', so "A.B. Tech"
            // turns into "A.B.Tech" and then into "AaBaTech".
            vendorName = System.Text.RegularExpressions.Regex.Replace(vendorName, "[^a-zA-Z0-9]", "a");
            IBuilderStringRef vendorRef = builder.AddStringRef(ETCConstants.LANG_E, vendorName, module.Vendor.Name[0].Value);
            IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(deviceNameRef, devDescriptionRef, vendorRef, module.Module.Type.Value, null, iconRef, devInstanceRef);
            // The bHide flag of the module is passed on as the device's first argument.
            IBuilderDevice2 device = (builder as IBuilder2).CreateDevice2(module.bHide, identification, deviceInfo);
 
            IBuilderSlotAdapter slotAdapter = device.CreateSlotAdapter(1, false);
            IBuilderConnector2 connector = null;
            string interfaceName = INTERFACE_ETHC;

            #region Version0
            // The interface name has the form INTERFACE_ETHC + "_" + vendor id in uppercase hex +
            // "_Module_" + ModuleIdent in decimal. A vendor id of 0x2 and a ModuleIdent of 0x1A
            // give INTERFACE_ETHC + "_2_Module_26".
            int hexHelp = 0;
            XMLFileHelper.GetHexValue(module.Vendor.Id, out hexHelp);
            interfaceName += "_" + hexHelp.ToString("X") + "_Module_";
            string alternativInterfaceName = string.Empty;

            // The alternative name uses the module class in place of the ident. It is added to the
            // connector as an additional interface only when the class is non-empty.
            if (!String.IsNullOrEmpty(module.Module.Type.ModuleClass))
            {
                alternativInterfaceName = interfaceName + module.Module.Type.ModuleClass;
            }

            int helphex;
            XMLFileHelper.GetHexValue(module.Module.Type.ModuleIdent, out helphex);
            interfaceName += helphex.ToString();
            // The connector is the device's only connector. It is a child with id 1, is not
            // explicit and has a host path of -1.
            connector = (IBuilderConnector2)device.AddConnector(ETCConstants.MODULE_TYPE, interfaceName, slotAdapter);
            connector.SetConnectorRole(ConnectorRole.Child);
            connector.SetExplicit(false);
            connector.SetHostPath(-1);
            connector.SetConnectorId(1);

            // Whatever the computed interface id is, the connector's displayed interface name is
            // always the string "Module".
            IBuilderStringRef interfaceNameStr = builder.AddStringRef(ETCConstants.LANG_E, "EtherCATModule", "Module");
            connector.SetInterfaceName(interfaceNameStr);
            if (!string.IsNullOrEmpty(alternativInterfaceName))
                (connector as IBuilderConnector4).AddAdditionalInterface(alternativInterfaceName);

            // Add parameter sections and parameters

            IBuilderStringRef sectionNameRefModule = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_GENERAL, ETCConstants.ETC_PARAMETERSECTION_GENERAL);
            // The general section holds ModuleIdent, ModuleClass and, when it is specified,
            // ModulePdoGroup.
            IBuilderParameterSection moduleSection = connector.AddParameterSection(sectionNameRefModule);

            IBuilderStringRef nameStrRefModuleIdent = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULEIDENT, ETCConstants.ETC_NAME_MODULEIDENT);
            IBuilderValueType typeModuleIdent = builder.CreateValueType(PREFIX_STD_DWORD);
            // The ident string goes through ConvertToIEC before it is stored as the DWORD default,
            // and this parameter is downloaded.
            typeModuleIdent.SetDefaultValue(System.Convert.ToString(ConvertToIEC(module.Module.Type.ModuleIdent)));
            IBuilderParameter paraModuleIdent = moduleSection.AddParameter(ETCConstants.ETC_MODULE_MODULEIDENT, PREFIX_STD_DWORD, nameStrRefModuleIdent, typeModuleIdent);
            paraModuleIdent.SetAttributeOfflineAccess(AccessRight.ReadAndWrite);
            paraModuleIdent.SetAttributeDownload(true);

            nameStrRefModuleIdent = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULECLASS, ETCConstants.ETC_NAME_MODULECLASS);
            typeModuleIdent = builder.CreateValueType(PREFIX_STD_STRING);
            // The class is wrapped in single quotes to form an IEC string literal. Unlike the
            // ident, it is not marked for download.
            typeModuleIdent.SetDefaultValue("'" + module.Module.Type.ModuleClass + "'");
            paraModuleIdent = moduleSection.AddParameter(ETCConstants.ETC_MODULE_MODULECLASS, PREFIX_STD_STRING, nameStrRefModuleIdent, typeModuleIdent);
            paraModuleIdent.SetAttributeOfflineAccess(AccessRight.ReadAndWrite);
            paraModuleIdent.SetAttributeDownload(false);

            #region CoEPDOAssignment
            // The PDO group parameter, a downloaded DINT, exists only when the XML specifies a
            // group.
            if (module.Module.Type.ModulePdoGroupSpecified == true)
            {
                nameStrRefModuleIdent = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULEPDOGROUP, ETCConstants.ETC_NAME_MODULEPDOGROUP);
                typeModuleIdent = builder.CreateValueType(PREFIX_STD_DINT);
                typeModuleIdent.SetDefaultValue(System.Convert.ToString(module.Module.Type.ModulePdoGroup));
                paraModuleIdent = moduleSection.AddParameter(ETCConstants.ETC_MODULE_MODULEPDOGROUP, PREFIX_STD_DINT, nameStrRefModuleIdent, typeModuleIdent);
                paraModuleIdent.SetAttributeOfflineAccess(AccessRight.ReadAndWrite);
                paraModuleIdent.SetAttributeDownload(true);
            }
            #endregion CoEPDOAssignment

            // Create Helperstructures, not depending on Version
            CreatePdoStructs(builder);

            #region Version1
            #region PDO

            // The Rx entry and info index constants are handed to FillPdoStructs, which places the
            // Rx PDO parameters under them.
            int RxPdoEntriesIndex = ETCConstants.ETC_RXPDO_ENTRIES;
            int RxPdoInfoIdIndex = ETCConstants.ETC_RXPDO_INFOENTRIES;
            IBuilderStringRef sectionNameRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX, ETCConstants.ETC_PARAMETERSECTION_RX);
            IBuilderParameterSection rxSection = connector.AddParameterSection(sectionNameRef);
            IBuilderStringRef nameStrRef = builder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfRx", "Number of RxPDOs of the Slave");
            IBuilderValueType numberOfRx = builder.CreateValueType(PREFIX_STD_DWORD);

            // The default count is the number of RxPdo elements, so three elements give "3"; a
            // missing array gives "0".
            if (module.Module.RxPdo != null)
                numberOfRx.SetDefaultValue(System.Convert.ToString(module.Module.RxPdo.Length));
            else
                numberOfRx.SetDefaultValue("0");

            IBuilderParameter para = rxSection.AddParameter(ETCConstants.ETC_NORXPDO, PREFIX_STD_DWORD, nameStrRef, numberOfRx);
            para.SetAttributeDownload(true);
            para.SetAttributeFunctional(false);
            para.SetDescription(nameStrRef);


            // The Rx section keeps only its count parameter when the module has no RxPdo array.
            if (module.Module.RxPdo != null)
            {
                FillPdoStructs(builder, connector, rxSection, module.Module.RxPdo, RxPdoEntriesIndex, RxPdoInfoIdIndex);
            }

            // The Tx side mirrors the Rx side, with its own section, index constants and count.
            int TxPdoEntriesIndex = ETCConstants.ETC_TXPDO_ENTRIES;
            int TxPdoInfoIdIndex = ETCConstants.ETC_TXPDO_INFOENTRIES;
            sectionNameRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_TX, ETCConstants.ETC_PARAMETERSECTION_TX);
            IBuilderParameterSection txSection = connector.AddParameterSection(sectionNameRef);
            nameStrRef = builder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfTx", "Number of TxPDOs of the Slave");
            IBuilderValueType numberOfTx = builder.CreateValueType(PREFIX_STD_DWORD);
            if (module.Module.TxPdo != null)
                numberOfTx.SetDefaultValue(System.Convert.ToString(module.Module.TxPdo.Length));
            else
                numberOfTx.SetDefaultValue("0");
            para = txSection.AddParameter(ETCConstants.ETC_NOTXPDO, PREFIX_STD_DWORD, nameStrRef, numberOfTx);
            para.SetAttributeDownload(true);
            para.SetAttributeFunctional(false);
            para.SetDescription(nameStrRef);

            // FillPdoStructs is called for Tx only when the TxPdo array exists.
            if (module.Module.TxPdo != null)
            {
                FillPdoStructs(builder, connector, txSection, module.Module.TxPdo, TxPdoEntriesIndex, TxPdoInfoIdIndex);
            }

            #endregion

            #region SDO as PDO
            // The SDO section is created only when Mailbox, CoE and a non-empty InitCmd array are
            // all present.
            if (module.Module.Mailbox != null && module.Module.Mailbox.CoE != null && module.Module.Mailbox.CoE.InitCmd != null && module.Module.Mailbox.CoE.InitCmd.Length != 0)
            {
            
                IConverterFromIEC converterfromiec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                // This converter, in Dword display mode, formats the index and subindex values of
                // each command.
                IConverterToIEC convtoIec = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Dword);

                // CreateSdoStructs runs before any parameter of type CAN_STRUCT_SDO is added
                // below.
                CreateSdoStructs(builder, true);
                IBuilderStringRef sdosection = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SDO, ETCConstants.ETC_PARAMETERSECTION_SDO);
                IBuilderParameterSection sdoconfigsection = connector.AddParameterSection(sdosection);

                IBuilderStringRef nameStrRefSDO = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SDO_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);

                // The number of SDO configs equals the number of init commands and is stored as a
                // UINT.
                string valuestring = System.Convert.ToString(module.Module.Mailbox.CoE.InitCmd.Length);

                IBuilderValueType type = builder.CreateValueType(PREFIX_STD_UINT);
                type.SetDefaultValue(valuestring);
                IBuilderParameter param = sdoconfigsection.AddParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, PREFIX_STD_UINT, nameStrRefSDO, type);
                param.SetAttributeDownload(true);
                param.SetAttributeFunctional(false);
                param.SetDescription(nameStrRefSDO);

                // z numbers the commands from 0. It is added to ETC_SDO_START_ADDRESS and
                // ETC_SDO_START_ADDRESS_EXTENDED for parameter ids, and appended to "Name" and
                // "Comment" for string ids.
                int z = 0;
                foreach (EtherCATModuleClass.ModuleTypeMailboxCoEInitCmd cmd in module.Module.Mailbox.CoE.InitCmd)
                {
                    UInt32 index = 0;
                    UInt16 subIndex = 0;
                    UInt32 value = 0;
                    UInt16 size = 0;
                    bool bComplete = false;

                    XMLFileHelper.GetHexValue(cmd.Index.Value, out index);
                    int subindexhelp = 0;
                    // The subindex is parsed into an int and then narrowed to UInt16.
                    XMLFileHelper.GetHexValue(cmd.SubIndex, out subindexhelp);
                    subIndex = (UInt16)subindexhelp;

                    // The size is in bits, so 4 data bytes give 32. The UInt16 cast wraps once
                    // there are 8192 or more bytes.
                    size = (UInt16)(cmd.Data.Value.Length * 8);
                    if (cmd.CompleteAccessSpecified && cmd.CompleteAccess)
                    {
                        bComplete = true;
                    }

                    // For non-complete access the bytes are packed little-endian, so data {0x34,
                    // 0x12} gives 0x1234 = 4660. With complete access the value stays 0, and the
                    // data is only carried in the byte-array parameter further down.
                    if (!bComplete)
                    {
                        for (int i = 0; i < cmd.Data.Value.Length; i++)
                        {
                            UInt32 helpvalue = 0;
                            try
                            {
                                helpvalue = (UInt32)cmd.Data.Value[i] << (i * 8);
                            }
                            catch
                            {
                            }
                            value |= helpvalue;
                        }
                    }

                    // Each command becomes one SDO struct value holding index, subindex, value and
                    // size. AbortIfError and JumpToLine are FALSE, the line is 0, and the complete
                    // flag is written by Convert.ToString as "True" or "False".
                    IBuilderValueType value_type = builder.CreateValueType(ETCConstants.CAN_STRUCT_SDO);
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_INDEX, convtoIec.GetInteger(index, TypeClass.UInt32));
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, convtoIec.GetInteger(subIndex, TypeClass.UInt16));
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_VALUE, System.Convert.ToString(value));
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SIZE, System.Convert.ToString(size));
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, "FALSE");
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, "FALSE");
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_LINE, System.Convert.ToString(0));
                    // The slot and slot-group dependency elements are added only when the XML
                    // specifies them.
                    if (cmd.Index.DependOnSlotSpecified)
                    {
                        value_type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, System.Convert.ToString(cmd.Index.DependOnSlot));
                    }
                    if (cmd.Index.DependOnSlotGroupSpecified)
                    {
                        value_type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, System.Convert.ToString(cmd.Index.DependOnSlotGroup));
                    }
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_COMPLETE, System.Convert.ToString(bComplete));

                    byte tmpTransistion = 0;
                    // Only the first listed transition is used: PS→0, SO→1, SP→2, OP→3, OS→4. An
                    // empty list or any other value leaves 0, the same code as PS.
                    if (cmd.Transition.Length != 0)
                    {
                        switch (cmd.Transition[0])
                        {
                            case (EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.PS):
                                {
                                    tmpTransistion = 0;
                                    break;
                                }
                            case (EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.SO):
                                {
                                    tmpTransistion = 1;
                                    break;
                                }
                            case (EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.SP):
                                {
                                    tmpTransistion = 2;
                                    break;
                                }
                            case (EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.OP):
                                {
                                    tmpTransistion = 3;
                                    break;
                                }
                            case (EtherCATModuleClass.ModuleTypeMailboxCoEInitCmdTransition.OS):
                                {
                                    tmpTransistion = 4;
                                    break;
                                }
                        }
                    }
                    value_type.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_TRANSITION, System.Convert.ToString(tmpTransistion));
                    string commentStr = cmd.Comment;
                    // A command without a comment is named after its position, for example
                    // "Command_0" for the first one.
                    if (string.IsNullOrEmpty(commentStr))
                    {
                        commentStr = string.Format("Command_{0}", z);
                    }

                    IBuilderStringRef nameStrRefCommand = builder.AddStringRef(ETCConstants.LANG_E, "Name" + z.ToString(), commentStr);
                    IBuilderParameter paramCommand = sdoconfigsection.AddParameter(ETCConstants.ETC_SDO_START_ADDRESS + z, ETCConstants.CAN_STRUCT_SDO, nameStrRefCommand, value_type);
                    // commentStr is never empty at this point, so every command parameter gets a
                    // description.
                    if (!string.IsNullOrEmpty(commentStr))
                    {
                        IBuilderStringRef descrref = builder.AddStringRef(ETCConstants.LANG_E, "Comment" + z.ToString(), commentStr);
                        paramCommand.SetDescription(descrref);
                    }

                    paramCommand.SetAttributeDownload(true);
                    paramCommand.SetAttributeFunctional(false);

                    // Data wider than 32 bits, or written with complete access, is added again as
                    // a byte-array parameter under the extended address. It reuses the command's
                    // name ref.
                    if (bComplete || size > 32)
                    {
                        string value_string = string.Empty;
                        // The bytes are written as hex without zero padding. Complete-access data
                        // {0x01, 0xAB} gives "[16#1,16#AB]" with the type "std:ARRAY[0..1] OF
                        // BYTE".
                        for (int i = 0; i < cmd.Data.Value.Length; i++)
                        {
                            if (value_string.Length > 0)
                            {
                                value_string += ",";
                            }
                            value_string += "16#" + cmd.Data.Value[i].ToString("X");
                        }
                        value_string = "[" + value_string + "]";
                        string typestring = string.Format("std:ARRAY[0..{0}] OF BYTE", cmd.Data.Value.Length - 1);

                        value_type = builder.CreateValueType(typestring);
                        value_type.SetDefaultValue(value_string);
                        paramCommand = sdoconfigsection.AddParameter(ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + z, typestring, nameStrRefCommand, value_type);
                        paramCommand.SetAttributeDownload(true);
                        paramCommand.SetAttributeFunctional(false);
                    }
                    z++;
                }
            }
            #endregion

            #region safety device

            // A safety module with a parameter mapping gets a linked logical FQuameVik device. It is
            // identified by device name + " FQuameVik", plus the CRC32 when present, and by revision
            // "Revision=16#"+stRevision. The same identity is used both for matching and as a
            // dependent device, so the two must stay equal.
            if (module.bIsSafetyModule == true)
            {
                if(module.Module.SafetyParaMapping != null)
                {
                    // The logical device is added only when the built device supports
                    // IBuilderAddLogicalDevice.
                    if (device is IBuilderAddLogicalDevice addlogdevice)
                    {
                    IBuilderLogicalDevice logicaldevice = addlogdevice.AddLogicalDevice();
                    logicaldevice.SetInsertAutoIndex(0);


                    String logidentify = module.stDeviceName + " FQuameVik";
                    // The CRC is appended only when the safety module's Type is set and its Crc32
                    // text is non-empty.
                    if (module.safetyModule.Type != null)
                    {
                        if(!String.IsNullOrEmpty(module.safetyModule.Crc32))
                            logidentify += " " + module.safetyModule.Crc32.ToString();
                    }
                    // A revision text of "0001" gives the version string "Revision=16#0001".
                    String logidentifyversion = "Revision=16#" + module.stRevision;
                    logicaldevice.AddMatchingLogicalDevice(ETCConstants.LOGICAL_TYPE, logidentify, logidentifyversion);
                    // The dependent-device entry is created only when the device also implements
                    // IBuilderDependentDevice.
                    if (device is IBuilderDependentDevice)
                    {
                        IBuilderDeviceIdentification identification1 = builder.CreateDeviceIdentification(ETCConstants.LOGICAL_TYPE, logidentify, logidentifyversion);
                        (device as IBuilderDependentDevice).AddDependentDevice(identification1);
                    }

                    }
                }
            }
            #endregion safety device

            #endregion Version1
            #endregion Version0

            // The source XML file is referenced under "local" and attached to the device info with
            // the common XML file key.
            IBuilderFileRef fileRef = builder.AddFileRef(null, "local", "XMLFile", module.sFileName);
            deviceInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML, fileRef);
            // The SDO, device information and I/O mapping editor pages are registered only when
            // the connector implements IBuilderConnector4.
            if (connector is IBuilderConnector4)
            {
                (connector as IBuilderConnector4).AddShowEditor("EthercatSDOEditorPage");
                (connector as IBuilderConnector4).AddShowEditor("DeviceInformation");
                (connector as IBuilderConnector4).AddShowEditor("IoMappingEditor");
            }

            // Serialization comes last, so every section, parameter and reference added above is
            // included in the stream.
            builder.BuildDeviceDescription(stream);
        }

    }

}
