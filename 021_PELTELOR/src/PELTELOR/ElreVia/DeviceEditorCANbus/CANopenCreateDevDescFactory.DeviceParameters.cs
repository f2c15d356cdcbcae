/*
 * Imports the CANopen settings that a DTM delivers as FDT bus XML into a device's host parameter
 * set. CreateDeviceParameters picks the UserDefinedBus that mentions the node id, reads
 * NetworkManagement flags and collects DeviceParam entries from a copy of it. It then reaches the
 * device through an open device editor or by taking the object for modification. For a device with
 * a connector it creates or updates parameters section by section, hands PDOs to PDOHelper,
 * resolves COB-ID expressions with the node id, fills the supported-functions bit field and
 * replaces the SDO list. An object it took for modification is persisted in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
    {
        #region IFdtCreateDevDescFactory3 Members

        /// <summary>
        /// Returns false only when no DeviceList is found or the main block throws. nProjectHandle
        /// and ObjectGuid address the device both for the read-only attribute check and for the
        /// later modification. xmlProcessChannels is only used for the PDO import.
        /// </summary>
        public bool CreateDeviceParameters(XmlDocument xml, int nProjectHandle, Guid ObjectGuid, List<XmlDocument> xmlProcessChannels)
        {
            // value and typeClass are scratch outputs of the IEC integer conversion in the
            // node-guarding section.
            object value = null;
            TypeClass typeClass = default(TypeClass);
            // device is only set when the object is taken for modification here. The finally block
            // checks it to decide whether to persist anything.
            IMetaObject device = null;
            IDeviceEditorFrame editor = null;
            IDeviceObject deviceObject = null;
            // Collects one ODObject per usable DeviceParam. At the very end this list replaces the
            // device's SDO list, so an empty list leaves no SDOs from this import.
            List<ODObject> ODObjectList = new List<ODObject>();

            // Stays empty when the DeviceList element has no prefix, and unprefixed names are then
            // searched.
            string strPrefix = string.Empty;
            // The XML can hold several UserDefinedBus elements. Only the first one whose inner XML
            // mentions canNodeID is used.
            XmlNodeList allNodes = xml.GetElementsByTagName("UserDefinedBus");
            XmlNode deviceListNode = null;

            // Node id from NetworkManagement. It stays 0 when that element is missing or not
            // unique, and it is later passed in when COB-ID expressions are turned into numbers.
            uint uiNodeID = 0;
            // The three flags end up in the supported-functions bit field and the simple boot-up
            // flag. They default to false when the XML does not set them.
            bool bGroupMessaging = false;
            bool bDynChannels = false;
            bool bSimpleBootUpSlave = false;

            // Used only to turn the node-guarding strings into integers for the download decision.
            IConverterFromIEC converterIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // This read-only lookup only checks the skip attribute. The object that gets changed
            // is fetched again further down.
            IDeviceObject currentDevice = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid));
            // If the device attribute ignoreDtmProcessChannels is "TRUE" (any case), the import is
            // skipped and reported as a success.
            if (currentDevice != null)
            {
                string ignoreDtmProcessChannels = currentDevice.Attributes["ignoreDtmProcessChannels"];
                if (ignoreDtmProcessChannels != null && ignoreDtmProcessChannels.ToUpperInvariant() == "TRUE")
                {
                    return true;
                }
            }

            // GetElementsByTagName finds matching elements at any depth, so nested bus elements
            // are included.
            if (allNodes != null && allNodes.Count >= 1)
            {
                foreach(XmlNode nodTemp in allNodes)
                {
                    // Contains is a plain substring test on the inner markup. Any attribute,
                    // element or text inside the bus that mentions canNodeID makes it match.
                    if (nodTemp.InnerXml.Contains("canNodeID") == true)//the node that contains the BUSparameter
                    {
                        foreach (XmlNode node in nodTemp.ChildNodes)//every BUSparameter
                        {
                            // A substring test on the qualified name, so the DeviceList element
                            // matches whatever its prefix is.
                            if (node.Name.Contains("DeviceList"))
                            {
                                // Every later element lookup is qualified with the namespace
                                // prefix of the DeviceList node.
                                strPrefix = node.GetPrefixOfNamespace(node.NamespaceURI);
                                // GetPrefixOfNamespace gives an empty string when no prefix maps
                                // to the namespace, and then no colon is added.
                                if (strPrefix != string.Empty) strPrefix += ":";
                                deviceListNode = node;
                                XmlDocument docTemp = new XmlDocument();
                                // The bus element is copied into its own document so that
                                // GetElementsByTagName only searches this bus group.
                                docTemp.LoadXml(nodTemp.OuterXml);
                                // The copy holds the whole bus element, so a NetworkManagement
                                // element outside DeviceList but inside this bus is counted too.
                                XmlNodeList nodesTemp = docTemp.GetElementsByTagName(strPrefix + "NetworkManagement");
                                // Network settings are only read when there is exactly one
                                // NetworkManagement element. Otherwise the node id stays 0 and the
                                // flags stay false.
                                if (nodesTemp != null && nodesTemp.Count == 1)
                                {
                                    foreach (XmlAttribute atTemp in nodesTemp[0].Attributes)
                                    {
                                        if (atTemp.Name.Equals("canNodeID"))
                                        {
                                            // If the node id does not parse, it becomes 0.
                                            uint.TryParse(atTemp.Value, out uiNodeID);
                                        }
                                        if (atTemp.Name.Equals("groupMessaging"))
                                        {
                                            // Only the exact text "1" switches a flag on. "true"
                                            // or any other value leaves it false.
                                            bGroupMessaging = (atTemp.Value == "1");
                                        }
                                        if (atTemp.Name.Equals("dynamicChannels"))
                                        {
                                            bDynChannels = (atTemp.Value == "1");
                                        }
                                        if (atTemp.Name.Equals("bootUpSlave"))
                                        {
                                            bSimpleBootUpSlave = (atTemp.Value == "1");
                                        }
                                    }//for evry attribute of the node// NetworkManagement
                                }
                                // DeviceParam elements are also looked up in the whole bus copy,
                                // at any depth.
                                XmlNodeList nodesTempOD = docTemp.GetElementsByTagName(strPrefix + "DeviceParam");
                                // When there are no DeviceParam elements, ODObjectList stays
                                // empty.
                                if (nodesTempOD != null && nodesTempOD.Count > 0)
                                {
                                    foreach (XmlNode nodeTemp in nodesTempOD)
                                    {
                                        // A fresh object per element, so values from one
                                        // DeviceParam never carry over into the next.
                                        ODObject currentOD = new ODObject();
                                        // Attributes are matched by exact, case-sensitive name,
                                        // and any other attribute is ignored.
                                        foreach (XmlAttribute atTemp in nodeTemp.Attributes)
                                        {
                                            if (atTemp.Name.Equals("index"))
                                            {
                                                // index and subIndex are parsed as decimal numbers.
                                                // Text that does not parse, such as a 0x-prefixed
                                                // value, leaves 0 through TryParse.
                                                uint.TryParse(atTemp.Value, out currentOD.uiIndex);
                                            }
                                            else if (atTemp.Name.Equals("subIndex"))
                                            {
                                                ushort.TryParse(atTemp.Value, out currentOD.usSubIndex);
                                            }
                                            else if (atTemp.Name.Equals("deviceParamValue"))
                                            {
                                                long lngValue = 0;
                                                // The length is taken from the raw text, so leading
                                                // zeros count toward the width. For example, "0012"
                                                // is treated as 16 bits and "00000012" as 32 bits.
                                                int iTempLength = atTemp.Value.Length;
                                                // The bit size comes only from the length of the hex
                                                // text: 1–2 digits give 8 bits, 3–4 give 16, and 5–8
                                                // give 32. Any other length falls back to 8 bits
                                                // with the text copied unchanged.
                                                switch (iTempLength)
                                                {
                                                    // A single byte has no byte order, so the text is
                                                    // kept as it is and only gets the IEC hex prefix.
                                                    case 1:
                                                    case 2:
                                                        currentOD.uiBitSize = 8;
                                                        //according to ETM - convert to hex
                                                        currentOD.sValue = "16#" + atTemp.Value;
                                                        break;
                                                    case 3:
                                                    case 4:
                                                        // AllowHexSpecifier accepts plain hex digits only. A
                                                        // "0x" prefix or a sign fails the parse and leads to
                                                        // the fallback branch.
                                                        currentOD.uiBitSize = 16;

                                                        //according to FDT - convert to hex
                                                        if (long.TryParse(atTemp.Value, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.InvariantInfo, out lngValue))
                                                        {
                                                            // Two hex digits are one byte in the device's
                                                            // little-endian order, so the pair is swapped to
                                                            // give the value the configuration expects. For
                                                            // example, "1234" parses as 0x1234 and becomes
                                                            // 0x3412, written as "16#3412".
                                                            lngValue = ((lngValue & 0xFF00) >> 8) +  // most significant byte moved to end
                                                                               ((lngValue & 0xFF) << 8);     // least significant byte goes here
                                                            // Convert.ToString with base 16 gives lower-case
                                                            // digits without leading zeros. For example, "3400"
                                                            // swaps to 0x0034 and is written as "16#34".
                                                            currentOD.sValue = "16#" + Convert.ToString(lngValue, 16);
                                                        }
                                                        else
                                                        {
                                                            // Debug.Fail only has an effect in debug builds. In
                                                            // every build the raw text is kept with the prefix.
                                                            Debug.Fail("Failed to parse unexpected 'DeviceParamValue' from DTM: " + atTemp.Value);
                                                            currentOD.sValue = "16#" + atTemp.Value;
                                                        }
                                                        break;
                                                    case 5:
                                                    case 6:
                                                    case 7:
                                                    case 8:
                                                        currentOD.uiBitSize = 32;

                                                        //according to FDT - convert to hex
                                                        if (long.TryParse(atTemp.Value, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.InvariantInfo, out lngValue))
                                                        {
                                                            // The four bytes are reversed from little-endian
                                                            // order. For example, "12345678" parses as
                                                            // 0x12345678 and becomes 0x78563412. Values of 5 to
                                                            // 7 digits are treated as if padded with leading
                                                            // zeros: "12345" is 0x00012345 and becomes
                                                            // 0x45230100.
                                                            lngValue = ((lngValue & 0xFF000000) >> 24) + // MSB 
                                                                            ((lngValue & 0x00FF0000) >> 8) + 
                                                                            ((lngValue & 0x0000FF00) << 8) +   
                                                                            ((lngValue & 0x000000FF) << 24);    // LSB 
                                                            // Example: "00000001" becomes 0x01000000 and is
                                                            // written as "16#1000000". A value like "ABCDEF01"
                                                            // is accepted because the parse target is a long.
                                                            currentOD.sValue = "16#" + Convert.ToString(lngValue, 16);
                                                        }
                                                        else
                                                        {
                                                            Debug.Fail("Failed to parse unexpected 'DeviceParamValue' from DTM: " + atTemp.Value);
                                                            currentOD.sValue = "16#" + atTemp.Value;
                                                        }
                                                        break;
                                                    // Lengths of 0 or more than 8 have no defined width.
                                                    // The raw text is kept so the entry is still
                                                    // created, and it is marked as 8 bits.
                                                    default:
                                                        Debug.Fail("Unexpected 'DeviceParamValue' from DTM: " + atTemp.Value);
                                                        currentOD.uiBitSize = 8;
                                                        //according to ETM - convert to hex
                                                        currentOD.sValue = "16#" + atTemp.Value;
                                                        break;

                                                }
                                            }
                                        }
                                        // Every DeviceParam gets a "16#"-prefixed value once
                                        // deviceParamValue is read, so only entries without that
                                        // attribute are dropped here.
                                        if (currentOD.sValue != string.Empty)
                                        {
                                            ODObjectList.Add(currentOD);
                                        }
                                    }//foreach
                                }//DeviceParameterlist
                                // Only the first DeviceList child of the chosen bus is used.
                                break;//the list was found - no need to loop further
                            }//DeviceList
                        }//foreach

                        break;//bus group was found - no need to loop further
                    }//canNodeID
                }
            }
            // Without a DeviceList there is nothing to import, so the method reports failure.
            if (deviceListNode == null)
            {
                return false;
            }

            //Update the device with the new data  - this loads it into the DeviceEditor and saves it if not loaded
            try
            {
                // Every open editor is checked, and the first one bound to this object decides the
                // path.
                IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
                bool bEditorFound = false;
                // If the device is open in an editor, the changes go through that editor's device
                // object. Otherwise the object is taken for modification and is persisted in the
                // finally block.
                foreach (IEditor editorTemp in editors)
                {
                    if (editorTemp.ObjectGuid == ObjectGuid)
                    {
                        //the device editor is active - this means we currently edit the device
                        editor = editorTemp as IDeviceEditorFrame;
                        // An editor for this object that is not a device editor frame stops the
                        // search with bEditorFound still false. The object is then taken for
                        // modification instead.
                        if (editor == null)
                        {
                            break;
                        }
                        bEditorFound = true;
                        break;
                    }
                }

                if (!bEditorFound)
                {
                    // If the object cannot be opened for modification, deviceObject stays null and
                    // no settings are applied, but the method still returns true.
                    try
                    {
                        // Taking the object for modification also sets device, which the finally
                        // block later writes back.
                        device = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, ObjectGuid);
                        deviceObject = CANHelper.GetDeviceObject(device);
                    }
                    catch
                    {
                        //fail silently
                    }
                }
                else
                {
                    // On this path device stays null, so the finally block persists nothing.
                    deviceObject = editor.GetDeviceObject(true);
                }


                IConnector connectorToRemote = null;
                // Settings are only applied to a device that has at least one connector.
                if (deviceObject != null && deviceObject.Connectors.Count > 0)
                {
                    //Check the settings from the CANopenManager if available
                    Version version = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(deviceObject));
                    connectorToRemote = CANHelper.GetRemoteDeviceConnector(deviceObject);

                    IParameterSet2 hostset = null;
                    IStringTable stringtable = null;
                    // A missing host parameter set leaves hostset and stringtable null. The
                    // sections below are then guarded by hostset != null.
                    try
                    {
                        // If HostParameterSet is not an IParameterSet2, the cast throws and the
                        // exception is swallowed, which also leaves hostset null.
                        hostset = (IParameterSet2)connectorToRemote.HostParameterSet;
                        stringtable = hostset.StringTable;
                    }
                    catch
                    { 
                    }

                    IParameter param;
                    // SupportedFunctions and CAN-Parameter are top-level sections. CAN-Parameter
                    // is the parent of the Heartbeating, Sync and Emergency subsections created
                    // below.
                    IParameterSection2 suppFunctionsSection = ParameterHelper.GetOrCreateSection(hostset, null, "SupportedFunctions", "Supported Functions");
                    IParameterSection2 Canparamsection = ParameterHelper.GetOrCreateSection(hostset, null, "CAN-Parameter");
                    IParameterSection2 ssection;//used for sub sections (e.g. for heartbeating or sync)
                    // The PDOs section is only created so that it exists. Its result is not kept.
                    ParameterHelper.GetOrCreateSection(hostset, null, "PDOs");

                    /** STANDARD **/
                    if (hostset != null && Canparamsection != null)
                    {
                        // The general options are only created on the first import. Existing
                        // values are kept.
                        if (!hostset.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
                        {
                            IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                            IStringRef nameStr = stringtable.CreateStringRef("", "", "General Options");
                            // Created with a local bitfield type. Four of its flags are cleared
                            // right after creation, and the others are not set here.
                            param = hostset.AddParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS, nameStr, datatypeStr, AccessRight.Read, AccessRight.ReadWrite,
                                ChannelType.Default, "localTypes:" + CANConstants.CAN_BITFIELD_FLAGS_Options, Canparamsection as IParameterSection);
                            if (param != null)
                            {
                                //%X2 has to be set to false for CAN_GENERALOPTIONS_FLAG_DCF_WRITE -> otherwise writing the CANDCF will fail because of length issues
                                param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE].Value = bool.FalseString;//bit 0
                                param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value = bool.FalseString;//bit 1
                                param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value = bool.FalseString;//bit 4
                                param.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value = bool.FalseString;//bit 5
                            }
                        }
                        // Created only when missing, so an existing expert-settings value and its
                        // download flag are left as they are.
                        if (!hostset.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
                        {
                            IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                            IStringRef nameStr = stringtable.CreateStringRef("", "", "Expert Settings");
                            param = hostset.AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS, nameStr, datatypeStr, AccessRight.Read, AccessRight.ReadWrite,
                                ChannelType.Default, "std:DWORD", Canparamsection as IParameterSection);
                            // Bit 0 of the expert settings is cleared and the parameter is never
                            // downloaded.
                            param.Value = bool.FalseString; //bit 0: doesn't DCF download for all modules in DeviceNet (for all nodes without DeviceDatabase)
                            // SetDownload is only reachable through IParameter4. Other parameter
                            // types keep their download setting.
                            if (param is IParameter4)
                            {
                                (param as IParameter4).SetDownload(false);
                            }
                        }
                    }

                    // These flags record what the XML offers and are written into the
                    // supported-functions bit field near the end. A flag stays false when the XML
                    // has no matching section.
                    bool guardtimeAvailable = false;
                    bool hearbeatConsumingAvailable = false;
                    bool heartbeatProducingAvailable = false;
                    bool heartbeatProducingWriteAccess = false;
                    bool syncSupported = false;
                    bool timestampSupported = false;
                    bool emergencySupported = false;
                    bool inhibittimeSupported = false;
                    // 128 is the starting SYNC COB-ID. Period and window length are parsed as
                    // signed 32-bit values and stay 0 when the XML has none.
                    uint syncCOBID = 128;
                    Int32 syncCommCylePeriod = 0;
                    Int32 syncWindowLength = 0;
                    bool syncWindowlengthAvailable = false;
                    bool syncWriteAccess = false;
                    uint timestampCOBID = 0;
                    bool timestampWriteAccess = false;
                    uint emcyCOBID = 0;
                    bool emcyWriteAccess = false;

                    //HEARTBEAT PRODUCING
                    XmlNode producerHeartbeatTimeNode = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "ProducerHeartbeatTime");
                    // The producer heartbeat is only handled when the DeviceList holds a
                    // ProducerHeartbeatTime node.
                    if (producerHeartbeatTimeNode != null)
                    {
                        string strProducerHeartbeatTimeXmlValue = string.Empty;
                        uint newProducerHeartbeatTime = 0;
                        
                        // A forced overwrite means the producer parameter does not exist yet. With
                        // no hostset the flag stays false.
                        bool bForceOverwrite = false;

                        // The attribute indexer returns null when the attribute is missing. The
                        // whole calculation is then skipped and heartbeatProducingAvailable stays
                        // false.
                        XmlAttribute producerHeartbeatTimeAttribute = producerHeartbeatTimeNode.Attributes["producerHeartbeatTime"];   

                        if (hostset != null)
                        {
                            if (!hostset.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                            {
                                bForceOverwrite = true;
                            }
                        }

                        // Without a CANopen manager the XML value is never parsed and write access
                        // stays false, so nothing is written. The heartbeat still counts as
                        // available, with the time string "0".
                        if (producerHeartbeatTimeAttribute != null)
                        {
                            CheckCANbusSettings check = new CheckCANbusSettings();//this class enables us to fetch informations from the CANopenManager or EDS files
                            // The manager's connector and its bus task supply both the reference
                            // heartbeat time and the cycle used for rounding.
                            IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(deviceObject);
                            if (manager != null)
                            {
                                //fine - we found the CANopenManager --> trigger adaption if necessary

                                //GetCycleTime dependend on that
                                Int32 iheartbeatGenerationTime = 0;
                                IConnector connectorManager = CANHelper.GetCANManagerConnector(manager);
                                // The manager's heartbeat time stays 0 when its parameter is
                                // missing, empty or not an integer.
                                if (connectorManager != null && connectorManager.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                                {
                                    IParameter paramTemp = connectorManager.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
                                    if (paramTemp != null && ! string.IsNullOrEmpty(paramTemp.Value))
                                    {
                                        Int32.TryParse(paramTemp.Value, out iheartbeatGenerationTime);
                                    }
                                }


                                // The bus task cycle time is divided by 1000 to get milliseconds.
                                // A cycle below 1 ms becomes 0, and the rounding below is then
                                // skipped so there is no division by zero.
                                Int64 cycleTime_ms = CANHelper.GetBusTaskCycleTime(manager as IDeviceObject2) / 1000; //-> millisec
                                if (cycleTime_ms != 0 && iheartbeatGenerationTime % cycleTime_ms != 0)
                                {
                                    // The manager's heartbeat time is rounded to the nearest
                                    // multiple of the bus task cycle, with halves rounding up. For
                                    // example, 25 ms at a 10 ms cycle gives (25 + 5) / 10 * 10 =
                                    // 30 ms.
                                    iheartbeatGenerationTime = (int)((iheartbeatGenerationTime + cycleTime_ms / 2) / cycleTime_ms * cycleTime_ms);
                                }

                                // A value that is not an unsigned integer leaves
                                // newProducerHeartbeatTime at 0 and grants no write access.
                                if (UInt32.TryParse(producerHeartbeatTimeAttribute.Value, out newProducerHeartbeatTime)) // "Heartbeat-Producer Time"
                                {
                                    // When the device has no producer-time parameter yet, the XML
                                    // value is always written. A value of 0 is replaced by the
                                    // manager's rounded heartbeat time. If the parameter already
                                    // exists, it is only rewritten when the XML value has to be
                                    // snapped to the cycle.
                                    if (bForceOverwrite)
                                    {
                                        //if the new value is 0 or there is no value in xml -> take time from the manager
                                        if (newProducerHeartbeatTime == 0)
                                        {
                                            // Example: an XML value of 0, with a manager heartbeat
                                            // of 25 ms on a 10 ms cycle, is replaced by 30.
                                            newProducerHeartbeatTime = (uint)iheartbeatGenerationTime;
                                        }
                                        heartbeatProducingWriteAccess = true;

                                    }
                                    else
                                    {
                                        // Example: with an existing parameter and a 10 ms cycle,
                                        // an XML value of 100 leaves the parameter untouched. A
                                        // value of 95 becomes (95 + 5) / 10 * 10 = 100 and is
                                        // written. With a cycle of 0 an existing parameter is
                                        // never rewritten.
                                        if (cycleTime_ms != 0 && newProducerHeartbeatTime % cycleTime_ms != 0)
                                        {
                                            // The value is snapped to the nearest multiple of the
                                            // cycle time in milliseconds, the same way as the
                                            // manager's time.
                                            newProducerHeartbeatTime = (UInt16)((newProducerHeartbeatTime + cycleTime_ms / 2) / cycleTime_ms * cycleTime_ms);
                                            // Write access is only granted when snapping actually
                                            // changed the value.
                                            heartbeatProducingWriteAccess = true;
                                        }
                                    }
                                }
                            }
                            // The string is built from the possibly adjusted number, so the
                            // parameter gets the rounded or manager-based time rather than the raw
                            // XML text.
                            strProducerHeartbeatTimeXmlValue = newProducerHeartbeatTime.ToString();
                            heartbeatProducingAvailable = true;
                        }
                        // The parameter is only created or changed when one of the write-access
                        // cases above was set. Otherwise an existing value is left untouched.
                        if (hostset != null && heartbeatProducingAvailable && heartbeatProducingWriteAccess)
                        {
                            // Heartbeating is a subsection of CAN-Parameter and is also used for
                            // the consumer entries.
                            ssection = ParameterHelper.GetOrCreateSection(hostset, Canparamsection, "Heartbeating");
                            if (ssection != null)
                            {
                                if (!hostset.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
                                {
                                    IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                    IStringRef nameStr = stringtable.CreateStringRef("", "", "Heartbeat-Producer Time");

                                    param = hostset.AddParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME, nameStr, datatypeStr, AccessRight.Read, AccessRight.ReadWrite,
                                        ChannelType.Default, "std:UINT", ssection as IParameterSection);
           
                                }
                                else
                                {
                                    // An existing producer parameter is fetched and overwritten
                                    // with the new value.
                                    param = hostset.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
                                }

                                

                                if (param != null)
                                {
                                    param.Value = strProducerHeartbeatTimeXmlValue;
                                    if (version >= new Version("3.5.1.0") && param is IParameter4)
                                    {
                                        (param as IParameter4).SetDownload((newProducerHeartbeatTime != 0));
                                    }
                                }
                            }
                        }
                    }

                    //CONSUMER HEARTBEAT
                    XmlNode consHeartbeatTimes = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "ConsumerHeartbeatTimeList");
                    if (consHeartbeatTimes != null)
                    {
                        // Consumer heartbeat counts as available as soon as the list node exists,
                        // even when it holds no entries.
                        hearbeatConsumingAvailable = true;

                        int iIndex = 0;
                        // Only children named ConsumerHeartbeatTime, with the prefix, are handled.
                        // Other children are skipped.
                        foreach (XmlNode node in consHeartbeatTimes)
                        {
                            if (node.Name == strPrefix + "ConsumerHeartbeatTime")
                            {
                                bool bHeartbeatEnable = false;
                                int consumingHeartbeatTimeMin = 0;
                                // The ratio is a percentage. 150 is used when no ratio value is
                                // found.
                                ushort usHeartBeatBaudRateRatio = 150;//according to canopenmanager 
                                ushort usHearteatNodeID = 0;
                                ushort usHearbeatTime = 0;

                                string strConsumerHeartbeatTimeXmlValue = string.Empty;

                                // Entries without the consumerHeartbeatTime attribute create no
                                // parameter.
                                XmlAttribute consumerHeartbeatTimeAttribute = node.Attributes["consumerHeartbeatTime"];
                                if (consumerHeartbeatTimeAttribute != null)
                                {
                                    // The counter only advances for nodes that carry the
                                    // attribute, so skipped nodes leave no gaps in the parameter
                                    // ids.
                                    iIndex++;

                                    // The XML text is kept as a string. Only an empty value or
                                    // exactly "0" is replaced below, so "00" is written unchanged.
                                    strConsumerHeartbeatTimeXmlValue = consumerHeartbeatTimeAttribute.Value;
                                    if (hostset != null)
                                    {
                                        // Heartbeating-Consuming is nested under Heartbeating,
                                        // which sits under CAN-Parameter.
                                        IParameterSection2 heartbeatingSection = ParameterHelper.GetOrCreateSection(hostset, Canparamsection, "Heartbeating");
                                        IParameterSection2 consumingSection = ParameterHelper.GetOrCreateSection(hostset, heartbeatingSection, "Heartbeating-Consuming");

                                        if (consumingSection != null)
                                        {
                                            // Consumer entries are spaced 0x10 apart, starting
                                            // from the first consumer parameter. For example, the
                                            // third ConsumerHeartbeatTime with the attribute goes
                                            // to CAN_DEVICE_HEARTBEATCONSUMER1 + 0x20.
                                            uint index = (uint)CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (uint)(iIndex - 1) * 0x10;

                                            // Existing consumer parameters are never overwritten.
                                            // Values are only filled in when a parameter is
                                            // created here.
                                            if (!hostset.Contains(index))
                                            {
                                                IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                                // Display names are numbered from 1, such as
                                                // Heartbeating-Consuming1 and
                                                // Heartbeating-Consuming2, matching the 0x10 spacing
                                                // of the ids.
                                                IStringRef nameStr = stringtable.CreateStringRef("", "", "Heartbeating-Consuming" + iIndex.ToString());
                                                param = hostset.AddParameter(index, nameStr, datatypeStr, AccessRight.Read, AccessRight.ReadWrite,
                                                    ChannelType.Default, "localTypes:" + CANConstants.CAN_STRUCT_HEARTBEAT, consumingSection as IParameterSection);

                                                // The manager values below are only read for newly
                                                // created entries, so an existing entry causes no
                                                // manager lookups.
                                                if (param != null)
                                                {
                                                    //get heartbeat time from CANopenManager depending on selected baud rate etc.
                                                    CheckCANbusSettings check = new CheckCANbusSettings();//this class enables us to fetch informations from the CANopenManager or EDS files
                                                    IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(deviceObject);
                                                    if (manager != null)
                                                    {
                                                        //fine - we found the CANopenManager --> trigger adaption if necessary
                                                        IConnector connectorManager = CANHelper.GetCANManagerConnector(manager);
                                                        if (connectorManager != null)
                                                        {
                                                            // Each manager value is only read when it is present
                                                            // and not empty. Anything missing or unparsable
                                                            // keeps the defaults set above.
                                                            if (connectorManager.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
                                                            {
                                                                IParameter paramTemp = connectorManager.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE);
                                                                if (!string.IsNullOrEmpty(paramTemp.Value))
                                                                {
                                                                    bool.TryParse(paramTemp.Value, out bHeartbeatEnable);
                                                                }
                                                            }
                                                            // The node id and the heartbeat time are parsed as
                                                            // ushort. A value above 65535 or a non-number gives
                                                            // 0.
                                                            if (connectorManager.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
                                                            {
                                                                IParameter paramTemp = connectorManager.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
                                                                if (!string.IsNullOrEmpty(paramTemp.Value))
                                                                {
                                                                    ushort.TryParse(paramTemp.Value, out usHearteatNodeID);
                                                                }
                                                            }
                                                            if (connectorManager.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
                                                            {
                                                                IParameter paramTemp = connectorManager.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
                                                                if (!string.IsNullOrEmpty(paramTemp.Value))
                                                                {
                                                                    ushort.TryParse(paramTemp.Value, out usHearbeatTime);
                                                                }
                                                            }
                                                            if (connectorManager.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
                                                            {
                                                                IParameter paramTemp = connectorToRemote.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO);
                                                                if (paramTemp != null && !string.IsNullOrEmpty(paramTemp.Value))
                                                                {
                                                                    ushort.TryParse(paramTemp.Value, out usHeartBeatBaudRateRatio);
                                                                }
                                                            }
                                                        }

                                                        // The cycle time is fetched again for every created
                                                        // consumer entry.
                                                        Int64 cycleTime_ms = CANHelper.GetBusTaskCycleTime(manager as IDeviceObject2) / 1000; //-> millisec
                                                        // The minimum consumer time is the manager's
                                                        // heartbeat time scaled by the ratio in percent.
                                                        // With the default 150 and a 100 ms heartbeat this
                                                        // gives 150 * 100 / 100 = 150 ms. That result is
                                                        // then snapped to the bus cycle.
                                                        consumingHeartbeatTimeMin = usHeartBeatBaudRateRatio * usHearbeatTime / 100;//heartbeat time for the profile
                                                        // Example: a ratio of 150 and a heartbeat of 25 ms
                                                        // give 3750 / 100 = 37 with integer division, which
                                                        // a 10 ms cycle snaps to (37 + 5) / 10 * 10 = 40.
                                                        if (cycleTime_ms != 0 && consumingHeartbeatTimeMin % cycleTime_ms != 0)
                                                        {
                                                            consumingHeartbeatTimeMin = (int)((consumingHeartbeatTimeMin + cycleTime_ms / 2) / cycleTime_ms * cycleTime_ms);
                                                        }
                                                    }

                                                    // An empty or zero consumer time from the XML is
                                                    // replaced by the computed minimum. If no manager
                                                    // was found, that minimum is 0.
                                                    if (strConsumerHeartbeatTimeXmlValue == string.Empty || strConsumerHeartbeatTimeXmlValue=="0")
                                                    {
                                                        strConsumerHeartbeatTimeXmlValue = consumingHeartbeatTimeMin.ToString();
                                                    }

                                                    // Every created consumer entry gets the manager's
                                                    // heartbeat node id, not a node id from the XML
                                                    // entry.
                                                    param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = usHearteatNodeID.ToString();
                                                    param.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = strConsumerHeartbeatTimeXmlValue;
                                                }
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                    //NODE GUARD
                    XmlNode guardtimeNode = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "GuardTime");
                    // Node guarding is only handled when a GuardTime node exists. A LifeTimeFactor
                    // node on its own is ignored.
                    if (guardtimeNode != null)
                    {
                        bool guardingWriteAccess = false;
                        string strGuardtime = string.Empty;
                        string strLifeTimeFactor = string.Empty;

                        // The same write-access flag is used for both guard time and life time
                        // factor. If the LifeTimeFactor node has its own flag, that flag overrides
                        // the one read from GuardTime.
                        XmlAttribute guardTimeAttributeWriteAccess = guardtimeNode.Attributes["fdt:writeAccess"];//value of this node also used for lifeTimeFactor
                        if (guardTimeAttributeWriteAccess != null)
                        {
                            // Only "1" grants write access, and a missing attribute means
                            // read-only.
                            guardingWriteAccess = (guardTimeAttributeWriteAccess.Value == "1");
                        }

                        // guardtimeAvailable depends on this attribute alone, and it later marks
                        // node guarding as supported.
                        XmlAttribute guardTimeAttribute = guardtimeNode.Attributes["guardTime"];
                        if (guardTimeAttribute != null)
                        {
                            strGuardtime = guardTimeAttribute.Value;
                            guardtimeAvailable = true;
                        }
                        // The life time factor is looked up in the whole DeviceList, not only next
                        // to the GuardTime node.
                        XmlNode lifetimeFactorNode = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "LifeTimeFactor");
                        if (lifetimeFactorNode != null)
                        {
                            guardTimeAttributeWriteAccess = lifetimeFactorNode.Attributes["fdt:writeAccess"];
                            if (guardTimeAttributeWriteAccess != null)
                            {
                                guardingWriteAccess = (guardTimeAttributeWriteAccess.Value == "1");
                            }

                            guardTimeAttribute = lifetimeFactorNode.Attributes["lifeTimeFactor"];
                            if (guardTimeAttribute != null)
                            {
                                strLifeTimeFactor = guardTimeAttribute.Value;
                            }
                        }
                        // Nothing is written without a guardTime attribute, even when a life time
                        // factor was found.
                        if (hostset != null && guardtimeAvailable && Canparamsection != null)
                        {
                            // The access right chosen here only applies when the parameter is
                            // created. An existing parameter keeps its access.
                            AccessRight writeAccess = AccessRight.ReadWrite;
                            if (!guardingWriteAccess)
                            {
                                writeAccess = AccessRight.Read;
                            }

                            if (!hostset.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
                            {
                                IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                IStringRef nameStr = stringtable.CreateStringRef("", "", "Nodeguarding");
                                param = hostset.AddParameter(CANConstants.CAN_DEVICE_NODEGUARDING, nameStr, datatypeStr, AccessRight.Read, writeAccess,
                                    ChannelType.Default, "localTypes:" + CANConstants.CAN_STRUCT_NODEGUARDING, Canparamsection as IParameterSection);
                            }
                            else
                            {
                                param = hostset.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
                            }

                            if (param != null)
                            {
                                // Both sub-elements are written on every import. A value missing
                                // from the XML is written as an empty string.
                                param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = strGuardtime;
                                param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = strLifeTimeFactor;

                                // Node guarding is only downloaded when both guard time and life
                                // time factor are nonzero. If a value cannot be converted, the
                                // download flag is left as it was.
                                if (version >= new Version("3.5.1.0") && param is IParameter4)
                                {
                                    try
                                    {
                                        // Example: a guard time of 100 with a factor of 3 switches
                                        // the download on, while a factor of 0 switches it off.
                                        // The conversions throw for negative or too large values.
                                        converterIEC.GetInteger(param.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value, out value, out typeClass);
                                        uint guardTime = Convert.ToUInt32(value);

                                        converterIEC.GetInteger(param.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value, out value, out typeClass);
                                        ushort lifeTimeFactor = Convert.ToUInt16(value);
                                        (param as IParameter4).SetDownload((guardTime != 0) && (lifeTimeFactor != 0));
                                    }
                                    catch { }
                                }
                            }

                        }
                    }

                    #region SYNC
                    // SYNC is only handled when the DeviceList contains a CobIdSyncMessage node.
                    XmlNode syncParams = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "CobIdSyncMessage");
                    if (syncParams != null)
                    {
                        // 128 (0x80) is the default SYNC COB-ID. It is used when no COBId child
                        // parses.
                        syncCOBID = 128;//default value
                        uint syncID = 0;
                        bool bXtended = false;
                        syncWriteAccess = false;
                        AccessRight writeAccess = AccessRight.ReadWrite;
                        // Every COBId child is read. With several children the last one's values
                        // win, and the access right turns read-only as soon as any child lacks
                        // write access.
                        foreach (XmlNode node in syncParams)
                        {
                            if (node.Name == strPrefix + "COBId")
                            {
                                if (CANopenCreateDevDescFactory.GetCobId(node, strPrefix, out syncCOBID, out bXtended, out syncID, out syncWriteAccess))
                                {
                                    syncSupported = true;
                                }
                                if (!syncWriteAccess)
                                {
                                    writeAccess = AccessRight.Read;
                                }
                                
                            }
                        }
                        // The period is searched in the whole DeviceList, not only inside
                        // CobIdSyncMessage.
                        XmlNode syncCommCylePeriodNode = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "CommunicationCyclePeriod");
                        if (syncCommCylePeriodNode != null)
                        {
                            string strSyncCommCyclePeriodXmlValue;
                            // The write-access flag from the period and window-length nodes
                            // overwrites the one from the COB-ID. The access right was already
                            // fixed from the COB-ID before this point.
                            if (CANopenCreateDevDescFactory.GetDataObjectValue(syncCommCylePeriodNode, strPrefix, out strSyncCommCyclePeriodXmlValue, out syncWriteAccess))
                            {
                                // A period that does not parse gives 0, because TryParse
                                // overwrites the target.
                                Int32.TryParse(strSyncCommCyclePeriodXmlValue, out syncCommCylePeriod);
                            }

                        }
                        XmlNode syncWindowLengthNode = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "SynchronousWindowLength");
                        if (syncWindowLengthNode != null)
                        {
                            string strSyncWindowLengthXmlValue;
                            // The window length counts as available once the value node is read,
                            // even when the number does not parse and 0 results.
                            if (CANopenCreateDevDescFactory.GetDataObjectValue(syncWindowLengthNode, strPrefix, out strSyncWindowLengthXmlValue, out syncWriteAccess))
                            {
                                syncWindowlengthAvailable = true;
                                Int32.TryParse(strSyncWindowLengthXmlValue, out syncWindowLength);
                            }
                        }
                        // Without a COB-ID that parsed, neither the SYNC parameter nor the window
                        // length is written, even when period and window values were found.
                        if (hostset != null && syncSupported)
                        {
                            ssection = ParameterHelper.GetOrCreateSection(hostset, Canparamsection, "Sync");
                            if (ssection != null)
                            {
                                if (!hostset.Contains(CANConstants.CAN_DEVICE_SYNC))
                                {
                                    IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                    IStringRef nameStr = stringtable.CreateStringRef("", "", "Sync-General Parameters");
                                    // Both access rights are fixed at creation, and an existing
                                    // parameter keeps its own.
                                    AccessRight readAccess = AccessRight.ReadWrite;
                                    param = hostset.AddParameter(CANConstants.CAN_DEVICE_SYNC, nameStr, datatypeStr, readAccess, writeAccess,
                                            ChannelType.Default, "localTypes:" + CANConstants.CAN_STRUCT_SYNC, ssection as IParameterSection);
                                }
                                else
                                {
                                    param = hostset.GetParameter(CANConstants.CAN_DEVICE_SYNC);
                                }

                                if (param != null)
                                {
                                    // The COB-ID is written as IEC hex. For example, 128 becomes
                                    // "16#80".
                                    param.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value = "16#" + Convert.ToString(syncCOBID, 16);
                                    param.SubElements[CANConstants.CAN_SYNC_COMMCYCLEPERIOD].Value = syncCommCylePeriod.ToString();
                                }
                                // The window-length parameter is created in the CAN-Parameter
                                // section, not in the Sync subsection.
                                if (!hostset.Contains(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH))
                                {
                                    IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                    IStringRef nameStr = stringtable.CreateStringRef("", "", "Synchronous Window Length");
                                    AccessRight readAccess = AccessRight.ReadWrite;
                                    param = hostset.AddParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH, nameStr, datatypeStr, readAccess, writeAccess,
                                            ChannelType.Default, "std:UDINT", Canparamsection as IParameterSection);
                                }
                                else
                                {
                                    param = hostset.GetParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH);
                                }

                                if (param != null)
                                {
                                    // The window length is written whenever SYNC is supported. It
                                    // is 0 when no SynchronousWindowLength node exists or its
                                    // value does not parse.
                                    param.Value = syncWindowLength.ToString();
                                }
                            }
                        }
                    }
                    #endregion

                    #region TIMESTAMP
                    XmlNode timestampParams = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "CobIdTimeStampObject");
                    if (timestampParams != null)
                    {
                        timestampCOBID = 0;
                        uint timestampID=0;
                        bool bXtended = false;
                        timestampWriteAccess = false;
                        // As with SYNC, the last COBId child wins, and timestampSupported stays
                        // true once any child parsed.
                        foreach (XmlNode node in timestampParams)
                        {
                            if (node.Name == strPrefix + "COBId")
                            {
                                if (CANopenCreateDevDescFactory.GetCobId(node, strPrefix, out timestampCOBID, out bXtended, out timestampID, out timestampWriteAccess))
                                {
                                    timestampSupported = true;
                                }
                            }
                        }

                        // The time stamp parameter is only written when the COB-ID parsed and the
                        // CAN-Parameter section exists.
                        if (hostset != null && timestampSupported && Canparamsection!=null)
                        {
                            AccessRight writeAccess = AccessRight.ReadWrite;
                            if (!timestampWriteAccess)
                            {
                                writeAccess = AccessRight.Read;
                            }

                            if (!hostset.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
                            {
                                IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                IStringRef nameStr = stringtable.CreateStringRef("", "", "Time Stamp");
                                param = hostset.AddParameter(CANConstants.CAN_DEVICE_TIMESTAMP, nameStr, datatypeStr, AccessRight.Read, writeAccess,
                                    ChannelType.Default, "localTypes:" + CANConstants.CAN_STRUCT_TIMESTAMP, Canparamsection as IParameterSection);
                            }
                            else
                            {
                                param = hostset.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
                            }

                            if (param != null)
                            {
                                // Example: a COB-ID of 256 is written as "16#100".
                                param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value = "16#" + Convert.ToString(timestampCOBID, 16);

                                //Standard EDS files set bytes 31,30 to 0 - this means that object AND consuming compliant devices are possible
                                param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value = bool.FalseString;//does not consume time info
                                // Both enable flags are cleared on every import, including for a
                                // parameter that already existed.
                                param.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value = bool.FalseString;//not producing device
                            }
                        }
                    }
                    #endregion

                    #region EMERGENCY
                    XmlNode emergencyParams = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "CobIdEMCY");
                    if (emergencyParams != null)
                    {
                        emcyCOBID = 0;
                        uint emcyID=0;
                        bool bXtended = false;
                        emcyWriteAccess = false;
                        // Emergency is handled only when the DeviceList contains a CobIdEMCY node.
                        foreach (XmlNode node in emergencyParams)
                        {
                            if (node.Name == strPrefix + "COBId")
                            {
                                // The return value is ignored. bXtended and emcyID keep the last
                                // child's values and decide the form of the generic COB-ID below.
                                CANopenCreateDevDescFactory.GetCobId(node, strPrefix, out emcyCOBID, out bXtended, out emcyID, out emcyWriteAccess);
                                // Emergency counts as supported for any COBId child, even if the
                                // COB-ID did not parse. In that case emcyCOBID keeps whatever
                                // GetCobId returned.
                                emergencySupported = true;
                            }
                        }
                        // The emergency parameters are created whenever CobIdEMCY exists. Only the
                        // enable flag depends on a COBId child being found.
                        if (hostset != null)
                        {
                            // Emergency is a subsection of CAN-Parameter and is shared with the
                            // inhibit time below.
                            ssection = ParameterHelper.GetOrCreateSection(hostset, Canparamsection, "Emergency");
                            if (ssection != null)
                            {
                                AccessRight writeAccess = AccessRight.ReadWrite;
                                if (!emcyWriteAccess)
                                {
                                    writeAccess = AccessRight.Read;
                                }

                                if (!hostset.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
                                {
                                    IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                    IStringRef nameStr = stringtable.CreateStringRef("", "", "Emergency-General Parameters");

                                    // Unlike most sections, here the first access right also
                                    // follows the XML write-access flag.
                                    AccessRight readAccess = AccessRight.Read;
                                    if (emcyWriteAccess)
                                    {
                                        readAccess = AccessRight.ReadWrite;
                                    }

                                    param = hostset.AddParameter(CANConstants.CAN_DEVICE_EMERGENCY, nameStr, datatypeStr, readAccess, writeAccess,
                                        ChannelType.Default, "localTypes:" + CANConstants.CAN_STRUCT_EMERGENCY, ssection as IParameterSection);
                                    // The enable flag is only set when the parameter is created,
                                    // so an existing parameter keeps its enable value.
                                    if (param != null && emergencySupported)
                                    {
                                        param.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value = bool.TrueString;
                                    }
                                }
                                else
                                {
                                    param = hostset.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                                }

                                if (param != null)
                                {
                                    // The COB-ID sub-element is written on every import, whether
                                    // the parameter is new or existing.
                                    param.SubElements[CANConstants.CAN_EMERGENCY_EMCYCOBID].Value = "16#" + Convert.ToString(emcyCOBID, 16);
                                }

                                // The generic COB-ID is a string parameter, so it can hold either
                                // a plain hex value or an expression with $NODEID.
                                if (!hostset.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
                                {
                                    AccessRight readAccess = AccessRight.Read;
                                    IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                    IStringRef nameStr = stringtable.CreateStringRef("", "", "Generic Emergency COBID");

                                    if (emcyWriteAccess)
                                    {
                                        readAccess = AccessRight.ReadWrite;
                                    }
                                    param = hostset.AddParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID, nameStr, datatypeStr, readAccess, writeAccess,
                                        ChannelType.Default, "std:STRING", ssection as IParameterSection);
                                }
                                else
                                {
                                    param = hostset.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);
                                }
                                if (param != null)
                                {
                                    // An extended COB-ID is stored as an expression relative to
                                    // the node id, so it follows later node-id changes. Otherwise
                                    // the absolute COB-ID is written.
                                    if (bXtended)
                                    {
                                        // Example: an emcyID of 138 gives '$NODEID+16#8A', with
                                        // the single quotes and upper-case hex digits.
                                        param.Value = "'$NODEID+16#" + Convert.ToString(emcyID, 16).ToUpperInvariant() + "'";
                                    }
                                    else
                                    {
                                        // Here the digits stay lower case, so 0x8A is written as
                                        // "16#8a". When CobIdEMCY has no COBId child, bXtended is
                                        // false and emcyCOBID is 0, giving "16#0".
                                        param.Value = "16#" + Convert.ToString(emcyCOBID, 16);
                                    }

                                    // The generic COB-ID is only a source for the calculation
                                    // below and is never downloaded itself.
                                    if (param is IParameter5)
                                    {
                                        (param as IParameter5).SetDownload(false);
                                    }
                                }
                            }
                        }
                    }

                    //EMERGENCY INHIBIT TIME
                    XmlNode emcyInhibitnode = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "InhibitTimeEMCY");
                    if (emcyInhibitnode != null)
                    {
                        // The inhibit time is handled only when an InhibitTimeEMCY node exists.
                        // Its write-access flag is independent of the emergency COB-ID.
                        bool bInhibitWriteAccess = false;
                        XmlAttribute inhibitWriteAccess = emcyInhibitnode.Attributes["fdt:writeAccess"];
                        if (inhibitWriteAccess != null)
                        {
                            bInhibitWriteAccess = (inhibitWriteAccess.Value == "1");
                        }

                        // The same variable is reused for the value attribute. Without that
                        // attribute, nothing is written and inhibit time is not marked as
                        // supported.
                        inhibitWriteAccess = emcyInhibitnode.Attributes["inhibitTimeEMCY"];
                        if (inhibitWriteAccess != null)
                        {
                            ushort inhibitTimeEMC;
                            // A non-numeric time, or one above 65535, becomes 0 through TryParse.
                            UInt16.TryParse(inhibitWriteAccess.Value, out inhibitTimeEMC);
                            
                            inhibittimeSupported = true;

                            if (hostset != null)
                            {
                                ssection = ParameterHelper.GetOrCreateSection(hostset, Canparamsection, "Emergency");
                                if (ssection != null)
                                {
                                    AccessRight writeAccess = AccessRight.ReadWrite;
                                    if (!bInhibitWriteAccess)
                                    {
                                        writeAccess = AccessRight.Read;
                                    }
                                    if (!hostset.Contains(CANConstants.CAN_DEVICE_EMCYINHIBITTIME))
                                    {
                                        IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                                        IStringRef nameStr = stringtable.CreateStringRef("", "", "Inhibit Time");
                                        // Here both access rights come from the XML flag.
                                        param = hostset.AddParameter(CANConstants.CAN_DEVICE_EMCYINHIBITTIME, nameStr, datatypeStr, writeAccess, writeAccess,
                                            ChannelType.Default, "std:UINT", ssection as IParameterSection);
                                    }
                                    else
                                    {
                                        param = hostset.GetParameter(CANConstants.CAN_DEVICE_EMCYINHIBITTIME);
                                    }

                                    if (param != null)
                                    {
                                        // The value is written as a decimal string on every
                                        // import.
                                        param.Value = inhibitTimeEMC.ToString();

                                        //Download for inhibit time for emcy is here always set to false
                                        if (param is IParameter4)
                                        {
                                            (param as IParameter4).SetDownload(false);
                                        }
                                    }

                                }
                            }
                        }
                    }
                    #endregion

                    /**  PDOs **/
                    bool PDOreceiveAvailable = false;
                    // These flags only go into the supported-functions bit field. Receive and
                    // transmit each set both the PDO flag and the mapping flag together.
                    bool PDOreceiveMappingAvailable = false;
                    bool PDOtransmitAvailable = false;
                    bool PDOtransmitMappingAvailable = false;
                    PDOHelper pdoreceiveHelper;
                    PDOHelper pdotransmitHelper;

                    // ReadPDOSettings gets the converted process channels and fills the receive
                    // and transmit PDO lists from the DeviceList. Either list may come back null
                    // or empty.
                    List<DTMProcessChannel> processChannels = GetProcessChannels(xmlProcessChannels);
                    List<PDO> lRxPDOs;
                    List<PDO> lTxPDOs;
                    ReadPDOSettings(deviceListNode, processChannels, strPrefix, out lRxPDOs, out lTxPDOs);
                    // A null or empty list leaves both matching flags false.
                    if (lRxPDOs != null && lRxPDOs.Count > 0)
                    {
                        PDOreceiveMappingAvailable = true;
                        PDOreceiveAvailable = true;
                    }
                    if (lTxPDOs != null && lTxPDOs.Count > 0)
                    {
                        PDOtransmitAvailable = true;
                        PDOtransmitMappingAvailable = true;
                    }
                    // The receive helper, created with true, and the transmit helper, created with
                    // false, run in the same order: I/O mapping first, then saving to the remote
                    // connector. The COB-ID pass below reads what they stored.
                    pdoreceiveHelper = new PDOHelper(true, deviceObject, lRxPDOs, null);
                    pdoreceiveHelper.CreateIOMapping(connectorToRemote);
                    pdoreceiveHelper.SaveToConfig(connectorToRemote);
                    pdotransmitHelper = new PDOHelper(false, deviceObject, lTxPDOs, null);
                    pdotransmitHelper.CreateIOMapping(connectorToRemote);
                    pdotransmitHelper.SaveToConfig(connectorToRemote);

                    // This runs after the PDO helpers have saved their data. It recomputes the
                    // emergency COB-ID from the stored generic expression, using the node id read
                    // from NetworkManagement. The quotes of the string literal are removed first.
                    if (hostset.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
                    {
                        IParameter Temp = hostset.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                        if (Temp != null)
                        {
                            // The emergency check state follows whether a COBId child was present.
                            Tristate check = Tristate.off;
                            if (emergencySupported)
                            {
                                check = Tristate.on;
                            }
                            if (hostset.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
                            {
                                string tempString = hostset.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID).Value;
                                // An empty or missing generic expression skips the calculation,
                                // and the COB-ID written earlier stays.
                                if (tempString != null && tempString != "")
                                {
                                    tempString = tempString.Replace("'", "");
                                    // The unquoted expression, the emergency parameter's COB-ID
                                    // sub-element, the check state and the node id from
                                    // NetworkManagement (0 when absent) are handed to CalcCobID,
                                    // and emcyCOBID receives its output.
                                    CobIDHelper.CalcCobID(false, tempString, Temp, CANConstants.CAN_EMERGENCY_EMCYCOBID, check, uiNodeID, out emcyCOBID);
                                }
                            }
                        }
                    }
                    // PDO parameters may be spread out with gaps, so for each supported PDO the
                    // scan moves forward by the per-PDO increment until a slot whose address + 1
                    // exists is found. It gives up after 512 steps. Address + 1 holds the COB-ID
                    // expression and the address itself holds the PDO parameter that receives it.
                    if (hostset.Contains(CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED))
                    {
                        Int32 tempInt;
                        // A count that is missing or does not parse gives 0 and no iterations.
                        Int32.TryParse(hostset.GetParameter(CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED).Value, out tempInt);
                        Int32 j2 = 0;
                        for (Int32 i = 0; i < tempInt; i++)
                        {
                            // Example: if only the slots for j2 = 0 and j2 = 2 hold a COB-ID, the
                            // first PDO uses slot 0 and the second skips slot 1 and uses slot 2.
                            long address = CANConstants.CAN_PDORECEIVE_START_ADDRESS + j2 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
                            // After 512 empty steps the scan stops moving. Any remaining
                            // iterations then test the same address and do nothing.
                            while (!hostset.Contains(address + 1) && j2 < 512)
                            {
                                j2++;
                                address = CANConstants.CAN_PDORECEIVE_START_ADDRESS + j2 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
                            }
                            if (hostset.Contains(address + 1))
                            {
                                string tempString = hostset.GetParameter(address + 1).Value;
                                if (!string.IsNullOrEmpty(tempString))
                                {
                                    // Quotes are removed before the expression is evaluated. A
                                    // null or empty value is passed on unchanged.
                                    tempString = tempString.Replace("'", "");
                                }
                                if (hostset.Contains(address))
                                {
                                    IParameter tempParam = hostset.GetParameter(address);
                                    if (tempParam != null)
                                    {
                                        // emcyCOBID is reused here only as a scratch output for
                                        // the PDO COB-ID. The emergency value was already written
                                        // above.
                                        bool bSuccess = CobIDHelper.CalcCobID(false, tempString, tempParam, CANConstants.CAN_PARAMETER_PDO_COBID, Tristate.tristate, uiNodeID, out emcyCOBID);
                                        if (!bSuccess)//min requirement to fullfill the 'EDS' file format
                                        {
                                            CobIDHelper.CheckPDOCobID(emcyCOBID);
                                        }
                                    }
                                }
                                // Moving past the slot that was used keeps the next PDO from
                                // matching the same address again.
                                j2++;
                            }
                        }
                    }
                    if (hostset.Contains(CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED))
                    {
                        Int32 tempInt = 0;
                        // The transmit count is parsed the same way, and 0 means no iterations.
                        Int32.TryParse(hostset.GetParameter(CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED).Value, out tempInt);
                        Int32 j2 = 0;
                        for (Int32 i = 0; i < tempInt; i++)
                        {
                            // The transmit scan uses the same per-PDO increment as the receive
                            // scan, but starts at the transmit start address.
                            long address = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS + j2 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
                            while (!hostset.Contains(address + 1) && j2 < 512)
                            {
                                j2++;
                                address = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS + j2 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO;
                            }
                            if (hostset.Contains(address + 1))
                            {
                                string tempString = hostset.GetParameter(address + 1).Value;
                                if (!string.IsNullOrEmpty(tempString))
                                {
                                    tempString = tempString.Replace("'", "");
                                }
                                if (hostset.Contains(address))
                                {
                                    IParameter tempParam = hostset.GetParameter(address);
                                    if (tempParam != null)
                                    {
                                        bool bSuccess = CobIDHelper.CalcCobID(false, tempString, tempParam, CANConstants.CAN_PARAMETER_PDO_COBID, Tristate.tristate, uiNodeID, out emcyCOBID);
                                        if (!bSuccess)//min requirement to fullfill the 'EDS' file format
                                        {
                                            CobIDHelper.CheckPDOCobID(emcyCOBID);
                                        }
                                    }
                                }
                                // As with receive PDOs, the used slot is skipped before the next
                                // PDO.
                                j2++;
                            }
                        }
                    }
                    if (hostset.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
                    {
                        param = hostset.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
                        if (param != null)
                        {
                            // Only a bit field that has the multiple-SDO sub-element is touched.
                            if (param.SubElements.Contains(CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS))
                            {
                                // A device that had multiple SDO channels switched off gets them
                                // switched on. A device that already had them on keeps them
                                // switched on.
                                if (param.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value == "FALSE")
                                {
                                    param.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value = "TRUE";

                                    // The flag is already switched on before this block, so any
                                    // failure here only writes a debug line and leaves the flag
                                    // on.
                                    try
                                    {
                                        //check channel access rights for client capability itself
                                        ICanEdsFile3 edsfileICanEds = new EDSFileHelper(((IObject)deviceObject).MetaObject).EDSFile as ICanEdsFile3;
                                        // Index 1 is the second SDO server channel in the list the
                                        // device's EDS returns.
                                        List<int> accessRightsCh2 = edsfileICanEds.GetSDOServerChannelAccessRights();
                                        // The second SDO server channel is only configured when
                                        // the EDS lists it with an access right other than 0 and
                                        // 5.
                                        if (accessRightsCh2 != null && accessRightsCh2.Count >= 2 && accessRightsCh2[1] != 0 && accessRightsCh2[1] != 5)
                                        {
                                            //create host parameter which gives the option to change the SDOChannelConfig
                                            CheckCANbusSettings check = new CheckCANbusSettings();//this class enables us to fetch informations from the CANopenManager or EDS files
                                            List<byte> sdoIdsAvailable = check.GetFreeNodeIDs(CANHelper.GetCanOpenManagerDevice(deviceObject));
                                            // The SDO channel parameters are only created once.
                                            // They take the last free node id reported for the
                                            // manager.
                                            if (sdoIdsAvailable != null && sdoIdsAvailable.Count > 0 && !hostset.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) && !hostset.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG))
                                            {
                                                // The string table is taken from hostset here rather
                                                // than from the stringtable variable.
                                                IStringRef datatypeStr = hostset.StringTable.CreateStringRef("", "", "");
                                                IStringRef nameStr = hostset.StringTable.CreateStringRef("", "", "SDOChannelConfigLength");
                                                param = hostset.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH, nameStr, datatypeStr, AccessRight.Read, AccessRight.Read,
                                                    ChannelType.Default, "std:USINT", Canparamsection as IParameterSection);
                                                // The length is fixed at 1 to match the one-element
                                                // array type ARRAY[0..0] below.
                                                param.Value = "1";

                                                string datatypestr = "std:ARRAY[0..0] OF USINT";
                                                datatypeStr = hostset.StringTable.CreateStringRef("", "", "");
                                                nameStr = hostset.StringTable.CreateStringRef("", "", "SDOChannelConfig");
                                                param = hostset.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG, nameStr, datatypeStr, AccessRight.Read, AccessRight.Read,
                                                    ChannelType.Default, datatypestr, Canparamsection as IParameterSection);
                                                //find a valid, not used node ID -> take from back
                                                string tmpString = ConvertHelper.ConvertArrayToString(new byte[] { sdoIdsAvailable[sdoIdsAvailable.Count - 1] });
                                                // The array parameter holds the single chosen node
                                                // id, converted to array text by
                                                // ConvertArrayToString.
                                                param.Value = tmpString;
                                                
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        System.Diagnostics.Debug.WriteLine("Failed to create additional ODObject channel: " + ex.Message);

                                    }
                                }
                                else
                                {
                                    // Any value other than exactly "FALSE", including an empty
                                    // one, is written as the bool true string, and the SDO channel
                                    // setup is skipped.
                                    param.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value = bool.TrueString;
                                }
                            }
                        }
                    }
                    // On the first import this creates the supported-functions parameter. That
                    // happens after the multiple-SDO block above, so that block only acts on a
                    // later import.
                    if (hostset != null && suppFunctionsSection != null)
                    {
                        // The bit field is created with read-only rights in the SupportedFunctions
                        // section.
                        if (!hostset.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
                        {
                            IStringRef nameStr = stringtable.CreateStringRef("", "", "Supported Functions");
                            IStringRef datatypeStr = stringtable.CreateStringRef("", "", "SupportedFunctions");
                            param = hostset.AddParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS, datatypeStr, nameStr, AccessRight.Read, AccessRight.Read,
                                ChannelType.Default, "localTypes:" + CANConstants.CAN_BITFIELD_SUPPORTED_FUNCTIONS, suppFunctionsSection as IParameterSection);
                        }
                        else
                        {
                            param = hostset.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
                        }
                        // The bit field is only filled when the XML lists SupportedBaudRates.
                        // Without that list, all flags keep their previous values.
                        XmlNode baudRatesXml = CANopenCreateDevDescFactory.FindXmlNodeRecursive(deviceListNode, strPrefix + "SupportedBaudRates");
                        if (param != null && baudRatesXml != null)
                        {
                            // The PDO flags are true exactly when ReadPDOSettings returned a
                            // non-empty list for that direction.
                            param.SubElements[CANConstants.CAN_SUPPORTED_RXPDOS].Value = PDOreceiveAvailable.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_RXPDOMAPPING].Value = PDOreceiveMappingAvailable.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_TXPDOS].Value = PDOtransmitAvailable.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_TXPDOMAPPING].Value = PDOtransmitMappingAvailable.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value = guardtimeAvailable.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value = hearbeatConsumingAvailable.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value = heartbeatProducingAvailable.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value = timestampSupported.ToString();//based on sub element - otherwise downloading the value will fail
                            param.SubElements[CANConstants.CAN_SUPPORTED_TIME29BITCOBID].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_TIMEHIGHRESOLUTION].Value = bool.FalseString;
                            
                            param.SubElements[CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED].Value = syncSupported.ToString();
                            // The 29-bit flags stay false. The existing comment notes that the
                            // download of this parameter fails otherwise.
                            param.SubElements[CANConstants.CAN_SUPPORTED_SYNC29BITCOBID].Value = bool.FalseString;//otherwise download of parameter fails (19 = 0x13)
                            param.SubElements[CANConstants.CAN_SUPPORTED_SYNCWINDOWLENGTHAVAILABLE].Value = syncWindowlengthAvailable.ToString();
                            
                            param.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value = emergencySupported.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_INHIBITTIME_AVAILABLE].Value = inhibittimeSupported.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_EMCY29BITCOBID].Value = bool.FalseString;
                            
                            // Simple boot-up master is always marked as supported. The slave flag
                            // comes from NetworkManagement.
                            param.SubElements[CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPMASTER].Value = bool.TrueString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPSLAVE].Value = bSimpleBootUpSlave.ToString();

                            // All baud rates are cleared first, so only the rates listed in the
                            // XML end up set. Names that are not recognised set nothing.
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_10].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_20].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_50].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_100].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_125].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_250].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_500].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_800].Value = bool.FalseString;
                            param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_1000].Value = bool.FalseString;

                            // Dynamic channels and group messaging come from the NetworkManagement
                            // attributes read at the start. Both are false when that element was
                            // missing or not unique.
                            param.SubElements[CANConstants.CAN_SUPPORTED_DYNAMICCHANNELSSUPPORTED].Value = bDynChannels.ToString();
                            param.SubElements[CANConstants.CAN_SUPPORTED_GROUPMESSAGINGSUPPORTED].Value = bGroupMessaging.ToString();

                            // Only direct BaudRate children are read. A rate listed twice simply
                            // sets the same flag again.
                            foreach (XmlNode node in baudRatesXml.ChildNodes)
                            {
                                if (node.Name == strPrefix + "BaudRate")
                                {
                                    XmlAttribute fdtBaudRate = node.Attributes["baudRateValue"];
                                    if (fdtBaudRate != null)
                                    {
                                        // Matching is exact and case-sensitive, so "125kbps" or
                                        // "125 Kbps" sets nothing.
                                        switch (fdtBaudRate.Value)
                                        {
                                            case "10Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_10].Value = bool.TrueString;
                                                break;
                                            case "20Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_20].Value = bool.TrueString;
                                                break;
                                            case "50Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_50].Value = bool.TrueString;
                                                break;
                                            case "100Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_100].Value = bool.TrueString;
                                                break;
                                            case "125Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_125].Value = bool.TrueString;
                                                break;
                                            case "250Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_250].Value = bool.TrueString;
                                                break;
                                            case "500Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_500].Value = bool.TrueString;
                                                break;
                                            case "800Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_800].Value = bool.TrueString;
                                                break;
                                            case "1000Kbps":
                                                param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_1000].Value = bool.TrueString;
                                                break;
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // The device type is written only when the CAN-Parameter section exists.
                    if (hostset != null && Canparamsection!=null)
                    {
                        if (!hostset.Contains(CANConstants.CAN_DEVICE_DEVICETYPE))//Device Type
                        {
                            IStringRef datatypeStr = stringtable.CreateStringRef("", "", "");
                            IStringRef nameStr = stringtable.CreateStringRef("", "", "Device-Type");
                            AccessRight readAccess = AccessRight.Read;
                            param = hostset.AddParameter(CANConstants.CAN_DEVICE_DEVICETYPE, nameStr, datatypeStr, readAccess, readAccess,
                                ChannelType.Default, "std:UDINT", Canparamsection as IParameterSection);
                        }
                        else
                        {
                            param = hostset.GetParameter(CANConstants.CAN_DEVICE_DEVICETYPE);
                        }
                        if (param != null)
                        {
                            // The value is reset to 0 on every import, whether the parameter is
                            // new or existing.
                            param.Value = "0";//UDINT
                        }
                    }

                    // SDO generation reads the device's EDS through EDSFileHelper.
                    SDOHelper sdohelper = new SDOHelper(deviceObject, false, new EDSFileHelper(((IObject)deviceObject).MetaObject));

                    // Existing SDOs are loaded first. The list is then replaced by the DeviceParam
                    // entries from the XML before the SDOs are generated and saved.
                    sdohelper.LoadSDOFromConfig(false, false);

                    // If the XML had no usable DeviceParam entries, the list set here is empty.
                    sdohelper.SDOList = ODObjectList;
                    sdohelper.GenerateAndSaveSDOs();
                }

                // Also reached when no device object or connector was found, in which case none of
                // the parameter work above ran.
                return true;
            }
            catch
            {
                //if the device is deleted or otherwise unavailable - fail silently here
                return false;
            }
            finally
            {
                // This only runs for an object opened for modification here. It is saved even when
                // an exception occurred.
                if (device != null && device.IsToModify)
                {
                    // Saving is forced so that the change becomes visible.
                    APEnvironment.ObjectMgr.SetObject(device, true, null);//force persist this time to show that something changed
                }
            }
        }

        #endregion
    }
}
