/*
 * Reads one EtherCAT device description XML file into device and module descriptions, using two
 * passes. A typed pass opens the file again by its name and deserializes it into an EtherCATInfo
 * tree. A DOM pass over fsSource then walks each Device element and fills an ETCDevice from its
 * Info, Eeprom, Profile, Type, Sm, Fmmu, Dc, Mailbox, ESC, Slots, RxPdo and TxPdo parts. A file
 * whose root is EtherCATModule goes to ReadEthercatModuleFile instead, and any other root is
 * reported with ShowError. Device nodes and typed devices are paired by position, and modules
 * found through slots are passed to AddDeviceDesc while the device is still being read. The device
 * itself, and a logical device per matching safety module, is registered only when its Physics
 * attribute starts with Y or K, after its HideType entries have marked matching devices already in
 * _devdescbuilders as hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Ethercat.EtherCATModuleClass;
using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using ModuleType = PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.ModuleType;
using NameType = PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.NameType;
using PdoType = PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.PdoType;
using PdoTypeEntry = PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.PdoTypeEntry;

namespace PELTELOR.ElreVia.Ethercat
{
	#region EthercatDeviceDescriptionConverter

	/// ----------------------------------------------------------------------------------------------
	/// <summary>
	/// Converts ethercat xml files to device descriptions.
	/// </summary>
    public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4
	{
        #region private methods
        /// ------------------------------------------------------------------------------------------
        private void ReadEthercatXMLFile(Stream fsSource, string fsName)
        {
            // ethercatInf stays null unless the typed pass below succeeds. The descriptionDevice
            // pairing, the inline module safety lookup and the final safety step all read from
            // this tree. The null check inside the device loop skips the pairing when the tree is
            // missing.
            EtherCATInfo ethercatInf = null;
            {
                // The reader used by the serializer skips comments and whitespace, so only element
                // content reaches XmlSerializer. These settings apply only to this first pass and
                // not to the XmlTextReader used for the DOM load.
                XmlReaderSettings connSettings = new XmlReaderSettings();
                connSettings.IgnoreComments = true;
                connSettings.IgnoreWhitespace = true;
                // The typed pass opens the file again by its name through AuthFile rather than
                // reading fsSource. fsName and fsSource must therefore hold the same content, or
                // the position-based pairing of typed devices with Device nodes goes out of step.
                // The using block closes this second stream whether or not deserialization
                // succeeds.
                using (AuthFileStream stream = AuthFile.OpenRead(fsName))
                {
                    XmlReader reader = XmlReader.Create(stream, connSettings);
                    if (reader != null)
                    {
                        if (fsSource != null)
                        {
                            XmlSerializer ser = new XmlSerializer(typeof(EtherCATInfoClass.EtherCATInfo));
                            // CanDeserialize checks whether the reader is positioned on a root
                            // element that the EtherCATInfo serializer accepts. For an
                            // EtherCATModule root or an unrelated root it returns false, nothing
                            // is deserialized, and ethercatInf stays null.
                            if (ser.CanDeserialize(reader))
                            {
                                object retObj = ser.Deserialize(reader);
                                Type retType = retObj.GetType();
                                // Only an EtherCATInfo result is kept; any other returned object
                                // leaves ethercatInf null.
                                if (retObj is EtherCATInfo) ethercatInf = (EtherCATInfo)retObj;
                            }
                        }
                        // Rewinding puts fsSource at its start, so the XmlDocument load below
                        // reads the whole stream from the first byte.
                        fsSource.Position = 0;
                    }
                }
            }

            try
            {
               // converterIEC turns IEC literals such as 16#1600 into numbers. It is used for PDO
               // indices, for entry indices during the OSMax expansion, and for the safety module
               // idents compared at the end.
               IConverterFromIEC converterIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                
                XmlTextReader reader = new XmlTextReader(fsSource);
                // With no resolver, the reader fetches no external DTDs or entities while the
                // document loads, so only fsSource itself is read.
                reader.XmlResolver = null;
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(reader);
                // A module description has EtherCATModule as its root. The stream is rewound
                // because Load has consumed it, the module reader takes over, and no device is
                // built from this file.
                if (xdoc["EtherCATModule"] != null)
                {
                    fsSource.Position = 0;
                    ReadEthercatModuleFile(fsSource, fsName);
                    return;
                }
                // Any root other than EtherCATInfo is rejected with an error message, and the
                // method returns without registering anything.
                XmlNode partentNode = xdoc["EtherCATInfo"];
                if (partentNode == null)
                {
                    ShowError(Strings.NotEtherCATXML);
                    reader.Close();
                    return;
                }

                // The reader is closed once the document is in memory; everything after this works
                // on xdoc alone.
                reader.Close();
                reader = null;

                // Each InfoReference child contributes its text as a file name relative to the
                // source file's directory. The same list instance is assigned to every device
                // below. The slot handling reads it again and opens each name as an external
                // module file.
                List<string> infoReferences = new List<string>();
                foreach (XmlNode xnode in partentNode.ChildNodes)
                {
                    if (xnode.Name == "InfoReference")
                    {
                        infoReferences.Add(xnode.InnerText);
                    }
                }

                XmlNode xmlDescriptions = partentNode["Descriptions"];
                XmlNode xmlNodeDevices = null;
                if (xmlDescriptions != null)
                {
                    // Devices is looked up only under Descriptions. The same xmlDescriptions node
                    // is read again in the slot handling to find an inline Modules section.
                    xmlNodeDevices = xmlDescriptions["Devices"];
                }

                // The Vendor element is read once and shared by all devices. Its Id and Name give
                // every device of the file the same vendor values. Its outer XML is copied into
                // the in-memory module document built for inline modules.
                XmlNode xmlVendor = partentNode["Vendor"];
                // iDevice counts Device children that are not XML comments and becomes 1 for the
                // first one, so iDevice - 1 indexes the typed Devices array. Example: children
                // comment, A, B give A typed index 0 and B typed index 1, matching the serializer,
                // whose reader ignores comments.
                int iDevice = 0;
                foreach (XmlNode xmlNodeDevice in xmlNodeDevices)
                {
                    // Comments are skipped before iDevice is incremented; counting them would
                    // shift every later device onto the wrong typed entry.
                    if (xmlNodeDevice is XmlComment)
                        continue;
                    // Each device starts with the product code check on and visible. Later, the
                    // Invisible attribute or a missing ProductCode attribute can turn the check
                    // off.
                    ETCDevice _deviceItem = new ETCDevice();
                    iDevice++;
                    // The InfoReference list is shared by reference, so all devices of this file
                    // point at the same list object.
                    _deviceItem.liInfoReferences = infoReferences;
                    _deviceItem.bCheckProductCode = true;
                    _deviceItem.bInvisible = false;
                    // The stored file name is the absolute path, so devices and modules from one
                    // file carry the same name whatever relative form fsName had.
                    string namePath = Path.GetFullPath(fsName);
                    _deviceItem.sFileName = namePath;

                    // Name is the one child every Device must have. A Device without it aborts the
                    // rest of the file at the return below, which drops this device and all later
                    // ones. Devices already passed to AddDeviceDesc are not taken back here.
                    if(xmlNodeDevice["Name"] != null)
                    {
                        _deviceItem.sfullName = xmlNodeDevice["Name"].InnerText;
                    }
                    else
                    {
                        ShowError(string.Format(Strings.ErrorXmlNameMissing, fsName));
                        return;
                    }
                    // The whole typed tree is attached to the device. The inline module merge and
                    // the final safety step read Descriptions.Modules through this reference.
                    _deviceItem.ethercatInfo = ethercatInf;

                    if (ethercatInf != null)
                    {
                        try
                        {
                            // The bounds check and the surrounding empty catch keep a typed tree
                            // with fewer devices, or with null members, from stopping the read. In
                            // that case descriptionDevice simply stays unset.
                            if (ethercatInf.Descriptions.Devices.Length > iDevice - 1)
                            {
                                _deviceItem.descriptionDevice = ethercatInf.Descriptions.Devices[iDevice - 1];
                                if (_deviceItem.descriptionDevice != null)
                                {
                                    if (_deviceItem.descriptionDevice.Type != null)
                                    {
                                        if (_deviceItem.descriptionDevice.Type.Value != null)
                                        {
                                            // A device whose typed Type value is el6900 in any
                                            // letter case is dropped with continue before any
                                            // other field is read. iDevice has already been
                                            // incremented, so the following devices keep their
                                            // correct typed index.
                                            if (_deviceItem.descriptionDevice.Type.Value.ToLowerInvariant() == "el6900") // EL6900 has wrong descripition 
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                      
                 
                    XmlNode xmlProfileNode = xmlNodeDevice["Profile"];
                    XmlNode xmlInfoNode = xmlNodeDevice["Info"];
                    // The state machine timeouts are parsed as decimal uint. TryParse writes 0 on
                    // failure, so a malformed value such as #x100 stores 0 instead of leaving the
                    // field untouched. Element names are matched exactly as written, including
                    // SafeopOpTimeout.
                    if (xmlInfoNode != null)
                    {
                        XmlNode infoStatemachineNode = xmlInfoNode["StateMachine"];
                        if (infoStatemachineNode != null)
                        {
                            XmlNode infoTimeoutNode = infoStatemachineNode["Timeout"];
                            if (infoTimeoutNode != null)
                            {
                                XmlNode preopTimeout = infoTimeoutNode["PreopTimeout"];
                                if (preopTimeout != null)
                                {
                                    uint.TryParse(preopTimeout.InnerText, out _deviceItem.uiPreOpTimeout);
                                }
                                XmlNode safeopTimeout = infoTimeoutNode["SafeopOpTimeout"];
                                if (safeopTimeout != null)
                                {
                                    uint.TryParse(safeopTimeout.InnerText, out _deviceItem.uiSafeOpTimeout);
                                }
                                XmlNode backToInitTimeout = infoTimeoutNode["BackToInitTimeout"];
                                if (backToInitTimeout != null)
                                {
                                    uint.TryParse(backToInitTimeout.InnerText, out _deviceItem.uiBackToInitTimeout);
                                }
                                XmlNode backToSafeopTimeout = infoTimeoutNode["BackToSafeopTimeout"];
                                if (backToSafeopTimeout != null)
                                {
                                    uint.TryParse(backToSafeopTimeout.InnerText, out _deviceItem.uiBackToSafeopTimeout);
                                }
                            }
                        }
                        // Only the mailbox ResponseTimeout is read here. It uses the same decimal
                        // parse, and a bad value gives 0.
                        XmlNode infoMailboxNode = xmlInfoNode["Mailbox"];
                        if (infoMailboxNode != null)
                        {
                            XmlNode infoTimeoutNode = infoMailboxNode["Timeout"];
                            if (infoTimeoutNode != null)
                            {
                                XmlNode response = infoTimeoutNode["ResponseTimeout"];
                                if (response != null)
                                {
                                    uint.TryParse(response.InnerText, out _deviceItem.uiMailboxTimeout);
                                }
                            }
                        }
                    }

                    // BootStrap and ConfigData text is turned into bytes by GetBytes. ByteSize is
                    // parsed as a decimal uint and becomes 0 on failure.
                    XmlNode xmlEepromNode = xmlNodeDevice["Eeprom"];
                    if (xmlEepromNode != null)
                    {
                        int eepromDecoded32Bitvalues;
                        XmlNode bootStrapNode = xmlEepromNode["BootStrap"];
                        if (bootStrapNode != null)
                        {
                            _deviceItem.uiEepromBootstrap = GetBytes(bootStrapNode.InnerText, out eepromDecoded32Bitvalues);
                        }

                        XmlNode byteSizeNode = xmlEepromNode["ByteSize"];
                        if (byteSizeNode != null)
                        {
                            uint.TryParse(byteSizeNode.InnerText, out _deviceItem.uiEepromByteSize);
                        }

                        XmlNode eepromConfigDataNode = xmlEepromNode["ConfigData"];
                        if (eepromConfigDataNode != null)
                        {
                            _deviceItem.uiEepromConfigData = GetBytes(eepromConfigDataNode.InnerText, out eepromDecoded32Bitvalues);
                        }

                        // AssignToPdi is an attribute of Eeprom, not a child element, and goes
                        // through GetBoolValue like the other flag attributes.
                        XmlAttribute assignedToPDIAttrib = xmlEepromNode.Attributes["AssignToPdi"];
                        if (assignedToPDIAttrib != null)
                        {
                            _deviceItem.bAssignToPDI = GetBoolValue(assignedToPDIAttrib.Value);
                        }
                    }

                    // get dictionary file
                    XmlNodeList dataTypeNodeList = null;
                    // Profile fills the profile list in document order: first the direct
                    // ProfileNo, then the ProfileNo of each ChannelInfo child. Non-numeric values
                    // are skipped and duplicates are kept, so ProfileNo 5001 with two ChannelInfo
                    // entries of 402 gives [5001, 402, 402]. AddInfo goes to its own list.
                    if (xmlProfileNode != null)
                    {
                        XmlNode xProfileNumberNode = xmlProfileNode["ProfileNo"];
                        if (xProfileNumberNode != null)
                        {
                            int profileNo;
                            if (int.TryParse(xProfileNumberNode.InnerText, out profileNo))
                                _deviceItem.liProfileNumber.Add(profileNo);
                        }
                        XmlNode xAddInfoNode = xmlProfileNode["AddInfo"];
                        if (xAddInfoNode != null)
                        {
                            int addInfo;
                            if (int.TryParse(xAddInfoNode.InnerText, out addInfo))
                                _deviceItem.liAddInfo.Add(addInfo);
                        }
                        // Only direct children of Profile are scanned, so a ChannelInfo nested
                        // deeper is not seen.
                        foreach (XmlNode channelNode in xmlProfileNode)
                        {
                            if (channelNode.Name == "ChannelInfo")
                            {
                                xProfileNumberNode = channelNode["ProfileNo"];
                                if (xProfileNumberNode != null)
                                {
                                    int profileNo;
                                    if (int.TryParse(xProfileNumberNode.InnerText, out profileNo))
                                        _deviceItem.liProfileNumber.Add(profileNo);
                                }
                            }
                        }
                        // ChannelCount is only a first value for iNbrChannels. CoE DS402Channels
                        // and then QuameVik ChannelCount, both read later, overwrite it when present.
                        XmlNode xChannelCountNode = xmlProfileNode["ChannelCount"];
                        int channelCount;
                        if (xChannelCountNode != null && int.TryParse(xChannelCountNode.InnerText, out channelCount))
                            _deviceItem.iNbrChannels = channelCount;

                        // DictionaryFile is stored trimmed, so whitespace or line breaks around
                        // the element text do not become part of the file name.
                        XmlNode dictionaryFileNode = xmlProfileNode["DictionaryFile"];
                        if (dictionaryFileNode != null)
                        {
                            _deviceItem.stDictionaryFile = dictionaryFileNode.InnerText.Trim();
                        }
                        // The inline dictionary's DataType nodes are kept for this device only.
                        // RxPdo and TxPdo entries whose DataType starts with DT are resolved
                        // against them. Without a Dictionary or DataTypes element the list stays
                        // null, and such types pass through unresolved.
                        XmlNode dictionaryNode = xmlProfileNode["Dictionary"];
                        if (dictionaryNode != null)
                        {
                            XmlNode dataTypesNode = dictionaryNode["DataTypes"];
                            if (dataTypesNode != null)
                            {
                                dataTypeNodeList = dataTypesNode.SelectNodes("DataType");
                            }
                        }

                    }

                    #region attributes
                    // Physics decides whether the device is registered: only a value starting with
                    // Y or K at the end of the loop leads to AddDeviceDesc for this device.
                    if (xmlNodeDevice.Attributes["Physics"] != null)
                    {
                        _deviceItem.sdevicePhys = xmlNodeDevice.Attributes["Physics"].Value;
                    }

                    // Invisible true hides the device and switches the product code check off. An
                    // explicit false only sets visibility and leaves the check as it was.
                    if (xmlNodeDevice.Attributes["Invisible"] != null)
                    {
                        bool bInvisible = GetBoolValue(xmlNodeDevice.Attributes["Invisible"].Value);
                        if (bInvisible)
                        {
                            _deviceItem.bCheckProductCode = false;
                            _deviceItem.bInvisible = true;
                        }
                        else
                        {
                            _deviceItem.bInvisible = false;
                        }
                    }
                    #endregion attributes
                    // Vendor
                    if ((xmlVendor["Id"] != null) && (xmlVendor["Name"] != null))
                    {
                        // Vendor values are set only when both Id and Name exist. The Id goes
                        // through GetStringValueHex and then loses its leading '0' characters, so
                        // a returned 00000002 becomes 2.
                        _deviceItem.sID = GetStringValueHex(xmlVendor["Id"].InnerText).TrimStart('0');
                        _deviceItem.sVendorName = xmlVendor["Name"].InnerText;
                    }

                    // sName repeats the Name text already held in sfullName. It serves as the
                    // fallback instance name and as the input for a generated product code.
                    XmlNode tmpNode = xmlNodeDevice["Name"];
                    if (tmpNode != null)
                        _deviceItem.sName = tmpNode.InnerText;
     
                    // Type is optional. Without it the device has no instance name, product code
                    // or revision, and the product code check stays on.
                    XmlNode deviceTypeNode = xmlNodeDevice["Type"];
                    if(deviceTypeNode != null)
                    { 
                        // The Type text becomes the instance name, and an empty Type falls back to
                        // the device name.
                        _deviceItem.sInstanceName = deviceTypeNode.InnerText;
                        if (_deviceItem.sInstanceName == string.Empty)
                        {
                            _deviceItem.sInstanceName = _deviceItem.sName;
                        }

                        // Without a ProductCode attribute, an id is generated from the device name
                        // by genProductID. The product code check is switched off, since there is
                        // no code from the file to compare against.
                        XmlAttribute attrib = deviceTypeNode.Attributes["ProductCode"];
                        if (attrib != null)
                        {
                            _deviceItem.sProductCode = GetStringValueHex(attrib.Value);
                        }
                        else
                        {
                            _deviceItem.bCheckProductCode = false;
                            string generatedId = genProductID(_deviceItem.sName);
                            _deviceItem.sProductCode = generatedId;
                        }
                        attrib = deviceTypeNode.Attributes["RevisionNo"];
                        if (attrib != null)
                        {
                            // RevisionNo is padded to eight characters with '0', so 1A becomes
                            // 0000001A. HideType revisions are padded the same way, so the plain
                            // string comparison in the HideType step matches both.
                            _deviceItem.sProductRevisionNo = GetStringValueHex(attrib.Value).PadLeft(8, '0');
                        }

                        attrib = deviceTypeNode.Attributes["ProductRevision"];
                        if (attrib != null)
                        {
                            _deviceItem.sProductRevision = GetStringValueHex(attrib.Value);
                        }

                        attrib = deviceTypeNode.Attributes["SerialNo"];
                        if (attrib != null)
                        {
                            _deviceItem.sSerialNo = GetStringValueHex(attrib.Value);
                        }
                        _deviceItem.sSerialNo = "0";
                        attrib = deviceTypeNode.Attributes["CheckProductCode"];
                        if (attrib != null)
                        {
                            // Only eq, in any letter case, keeps the product check on. Any other
                            // value, such as none, sets bNoProductCheck.
                            _deviceItem.bNoProductCheck = attrib.Value.ToLowerInvariant() == "eq" ? false : true;
                        }

                        attrib = deviceTypeNode.Attributes["CheckRevisionNo"];
                        if (attrib != null)
                        {
                            // Values are upper-cased before matching, so eq_or_g and EQ_OR_G map
                            // to the same check. An unknown value leaves RevisionCheck at whatever
                            // the device held before.
                            switch (attrib.Value.ToUpperInvariant())
                            {
                                case "NONE":
                                    _deviceItem.RevisionCheck = DeviceTypeTypeCheckRevisionNo.NONE;
                                    break;
                                case "EQ":
                                    _deviceItem.RevisionCheck = DeviceTypeTypeCheckRevisionNo.EQ;
                                    break;
                                case "EQ_OR_G":
                                    _deviceItem.RevisionCheck = DeviceTypeTypeCheckRevisionNo.EQ_OR_G;
                                    break;
                                case "LW_EQ":
                                    _deviceItem.RevisionCheck = DeviceTypeTypeCheckRevisionNo.LW_EQ;
                                    break;
                                case "LW_EQ_HW_EQ_OR_G":
                                    _deviceItem.RevisionCheck = DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G;
                                    break;
                                case "HW_EQ":
                                    _deviceItem.RevisionCheck = DeviceTypeTypeCheckRevisionNo.HW_EQ;
                                    break;
                                case "HW_EQ_LW_EQ_OR_G":
                                    _deviceItem.RevisionCheck = DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G;
                                    break;
                            }

                        }
                        attrib = deviceTypeNode.Attributes["UseLrdLwr"];
                        if (attrib != null)
                        {
                            _deviceItem.bUseLrdLwr = GetBoolValue(attrib.Value);
                        }
                        

                    }

                    // The Sm count is stored before the loop and includes every Sm element.
                    // MinSize, MaxSize and DefaultSize keep their text with the XML hex prefix
                    // replaced by the IEC one, so #x0080 becomes 16#0080 and a decimal 128 stays
                    // 128. StartAddress and ControlByte go through GetStringValueHex instead.
                    XmlNodeList sm = xmlNodeDevice.SelectNodes("Sm");
                    _deviceItem.nNumberofSYNCMs = sm.Count;

                    foreach (XmlNode xmlNodeSm in sm)
                    {
                        ETCSM _SMItem = new ETCSM();
                        if (xmlNodeSm.Attributes["MinSize"] != null)
                        {
                            _SMItem.sMinSize = xmlNodeSm.Attributes["MinSize"].Value.Replace("#x", "16#");
                        }
                        if (xmlNodeSm.Attributes["MaxSize"] != null)
                        {
                            _SMItem.sMaxSize = xmlNodeSm.Attributes["MaxSize"].Value.Replace("#x", "16#");
                        }
                        if (xmlNodeSm.Attributes["DefaultSize"] != null)
                        {
                            _SMItem.sDefaultSize = xmlNodeSm.Attributes["DefaultSize"].Value.Replace("#x", "16#");
                        }
                        if (xmlNodeSm.Attributes["StartAddress"] != null)
                        {
                            _SMItem.sStartAddress = GetStringValueHex(xmlNodeSm.Attributes["StartAddress"].Value);
                        }
                        if (xmlNodeSm.Attributes["ControlByte"] != null)
                        {
                            _SMItem.sControlByte = GetStringValueHex(xmlNodeSm.Attributes["ControlByte"].Value);
                        }
                        if (xmlNodeSm.Attributes["Enable"] != null)
                        {
                            _SMItem.sEnable = xmlNodeSm.Attributes["Enable"].Value;
                        }
                        if (xmlNodeSm.Attributes["Virtual"] != null)
                        {
                            _SMItem.sVirtual = xmlNodeSm.Attributes["Virtual"].Value;
                        }

                        // The Sm text is trimmed and compared upper-cased, and each MBoxIn or
                        // MBoxOut adds one mailbox entry. Sm elements MBoxOut, MBoxIn, Outputs and
                        // Inputs therefore leave uiMlbxEntries at 2.
                        _SMItem.sType = xmlNodeSm.InnerText.Trim();
                        if (_SMItem.sType.ToUpperInvariant() == "MBOXIN" || _SMItem.sType.ToUpperInvariant() == "MBOXOUT")
                        {
                            _deviceItem.uiMlbxEntries++;
                        }
                        _deviceItem.sm.Add(_SMItem);
                    }

                    // FMMUs are stored in document order, and Sm and Su are kept as raw attribute
                    // text. An Fmmu whose text is MBoxState, in any letter case, marks the device
                    // as having a mailbox state FMMU.
                    XmlNodeList FMMUNodes = xmlNodeDevice.SelectNodes("Fmmu");
                    _deviceItem.nNumberofFMMUs = FMMUNodes.Count;

                    foreach (XmlNode xmlNodeFMMU in FMMUNodes)
                    {
                        ETCFMMU fmmu = new ETCFMMU();
                        if (xmlNodeFMMU.Attributes["OpOnly"] != null)
                        {
                            fmmu.sOpOnly = xmlNodeFMMU.Attributes["OpOnly"].Value;
                        }

                        fmmu.sType = xmlNodeFMMU.InnerText;
                        if (xmlNodeFMMU.InnerText.ToUpperInvariant() == "MBOXSTATE")
                        {
                            _deviceItem.bhasMailboxState = true;
                        }

                        if (xmlNodeFMMU.Attributes["Sm"] != null)
                        {
                            fmmu.sSm = xmlNodeFMMU.Attributes["Sm"].Value;
                        }

                        if (xmlNodeFMMU.Attributes["Su"] != null)
                        {
                            fmmu.sSu = xmlNodeFMMU.Attributes["Su"].Value;
                        }

                        _deviceItem.fmmu.Add(fmmu);
                    }

                    // Every OpMode must contain Name, Desc and AssignActivate children. The
                    // indexer returns null for a missing child, and reading InnerText from it
                    // throws, which ends the whole read through the final catch.
                    XmlNode dc = xmlNodeDevice.SelectSingleNode("Dc");
                    if (dc != null)
                    {
                        XmlNodeList opmodes = dc.SelectNodes("OpMode");
                        foreach (XmlNode xmlNodeOpmode in opmodes)
                        {
                            DCOPMODE opmode = new DCOPMODE();

                            if (xmlNodeOpmode["Name"].InnerText != null)
                            {
                                if (xmlNodeOpmode["Name"].InnerText != null)
                                {
                                    opmode.sName = xmlNodeOpmode["Name"].InnerText;
                                }
                            }

                            if (xmlNodeOpmode["Desc"].InnerText != null)
                            {
                                if (xmlNodeOpmode["Desc"].InnerText != null)
                                {
                                    opmode.sDesc = xmlNodeOpmode["Desc"].InnerText;
                                }
                            }

                            if (xmlNodeOpmode["AssignActivate"].InnerText != null)
                            {
                                if (xmlNodeOpmode["AssignActivate"].InnerText != null)
                                {
                                    opmode.sAssignActivate = xmlNodeOpmode["AssignActivate"].InnerText;
                                }
                            }
                            _deviceItem.dc.Add(opmode);
                        }
                    }

                    // A Mailbox element yields exactly one MLBX entry, whatever protocols it
                    // lists. EdsFile starts empty, so a mailbox without a CoE EdsFile still has a
                    // defined value.
                    XmlNode xmlMailbox = xmlNodeDevice.SelectSingleNode("Mailbox");
                    if (xmlMailbox != null)
                    {
                        MLBX _mlbxSettings = new MLBX();
                        _mlbxSettings.stEDSFile = string.Empty;

                        // EoE only sets its flag and an SdoInfo value. CoE is read next and
                        // overwrites sSdoInfo when it carries one too.
                        XmlNode coeNode = xmlMailbox["EoE"];
                        if(coeNode != null)
                        {
                            _deviceItem.bHasEoE = true;

                            
                            if (coeNode.Attributes["SdoInfo"] != null)
                            {
                                _mlbxSettings.sSdoInfo = coeNode.Attributes["SdoInfo"].Value;
                            }
                        }

                        coeNode = xmlMailbox["CoE"];
                        if (coeNode != null)
                        {
                            _deviceItem.bHasCoE = true;
                            _mlbxSettings.bIsCoE = true;

                            if (coeNode.Attributes["SdoInfo"] != null)
                            {
                                _mlbxSettings.sSdoInfo = coeNode.Attributes["SdoInfo"].Value;
                            }

                            // DS402Channels replaces the Profile ChannelCount. A non-numeric value
                            // gives 0, because TryParse resets its output, so the channel count
                            // becomes 0 rather than keeping the profile value.
                            if (coeNode.Attributes["DS402Channels"] != null)
                            {
                                _mlbxSettings.sDS402Channels = coeNode.Attributes["DS402Channels"].Value;

                                int iDS402;
                                iDS402 = 0;
                                int.TryParse(_mlbxSettings.sDS402Channels, out iDS402);
                                _deviceItem.iNbrChannels = iDS402;
                            }


                            if (coeNode.Attributes["PdoAssign"] != null)
                            {
                                _mlbxSettings.sPdoAssign = coeNode.Attributes["PdoAssign"].Value;
                            }
                            if (coeNode.Attributes["PdoConfig"] != null)
                            {
                                _mlbxSettings.sPdoConfig = coeNode.Attributes["PdoConfig"].Value;
                            }

                            if (coeNode.Attributes["EdsFile"] != null)
                            {
                                _mlbxSettings.stEDSFile = coeNode.Attributes["EdsFile"].Value;
                            }

                            if (coeNode.Attributes["CompleteAccess"] != null)
                            {
                                _mlbxSettings.sCompleteAccess = coeNode.Attributes["CompleteAccess"].Value;
                            }

                            // The init command array is sized to the number of InitCmd elements
                            // and filled in document order. Transition, Index, SubIndex and Data
                            // are required children, because reading InnerText of a missing one
                            // throws; Comment is optional. Index and SubIndex are converted with
                            // HexParseString.
                            XmlNodeList _initCmdNodes = coeNode.SelectNodes("InitCmd");
                            // INIT CMDS
                            _mlbxSettings.CoeInitcomand = new XMLCOEINITCMDS[_initCmdNodes.Count];
                            int iInitCmd = 0;
                            foreach (XmlNode _xmlInitCMDNode in _initCmdNodes)
                            {
                                if (_xmlInitCMDNode != null)
                                {
                                    _mlbxSettings.CoeInitcomand[iInitCmd] = new XMLCOEINITCMDS();

                                    if (_xmlInitCMDNode.Attributes["CompleteAccess"] != null)
                                    {
                                        // CompleteAccess is first tried with bool.TryParse, which
                                        // accepts true or false in any letter case. Anything else,
                                        // such as 1, is left to GetBoolValue.
                                        string stValue = _xmlInitCMDNode.Attributes["CompleteAccess"].InnerText;
                                        bool bValue = false;
                                        if (!bool.TryParse(stValue, out bValue))
                                        {
                                            bValue = GetBoolValue(stValue);
                                        }
                                        _mlbxSettings.CoeInitcomand[iInitCmd].bCompleteAccess = bValue;
                                    }


                                    if (_xmlInitCMDNode["Transition"].InnerText != null)
                                    {
                                        _mlbxSettings.CoeInitcomand[iInitCmd].sTransition = _xmlInitCMDNode["Transition"].InnerText;
                                    }
                                    if (_xmlInitCMDNode["Index"].InnerText != null)
                                    {
                                        _mlbxSettings.CoeInitcomand[iInitCmd].sIndex = XmlStrToIecStrConv.HexParseString(_xmlInitCMDNode["Index"].InnerText);
                                    }
                                    if (_xmlInitCMDNode["SubIndex"].InnerText != null)
                                    {
                                        _mlbxSettings.CoeInitcomand[iInitCmd].sSubIndex = XmlStrToIecStrConv.HexParseString(_xmlInitCMDNode["SubIndex"].InnerText);
                                    }
                                    if (_xmlInitCMDNode["Data"].InnerText != null)
                                    {
                                        _mlbxSettings.CoeInitcomand[iInitCmd].sData = _xmlInitCMDNode["Data"].InnerText;
                                    }
                                    if ((_xmlInitCMDNode["Comment"] != null) && _xmlInitCMDNode["Comment"].InnerText != null)
                                    {
                                        _mlbxSettings.CoeInitcomand[iInitCmd].sComment = _xmlInitCMDNode["Comment"].InnerText;
                                    }
                                    iInitCmd++;
                                }
                            }
                        }

                        // FoE, AoE and VoE flags are set only when the element has child nodes, so
                        // an empty FoE element leaves the flag false.
                        XmlNode foeNode = xmlMailbox.SelectSingleNode("FoE");
                        if (foeNode != null && foeNode.HasChildNodes)
                        {
                            _deviceItem.bHasFoE = true;
                            string stFoESdoinfo = foeNode.Attributes["SdoInfo"].Value;

                        }

                        XmlNode aoeNode = xmlMailbox.SelectSingleNode("AoE");
                        if (aoeNode != null && aoeNode.HasChildNodes)
                        {
                            _deviceItem.bHasAoE = true;
                        }

                        XmlNode voeNode = xmlMailbox.SelectSingleNode("VoE");
                        if (voeNode != null && voeNode.HasChildNodes)
                        {
                            _deviceItem.bHasVoE = true;

                        }

                        // QuameVik is read last. Its ChannelCount overrides both the profile count and
                        // DS402Channels, and a bad value becomes 0.
                        XmlNode quamevikNode = xmlMailbox["QuameVik"];
                        if (quamevikNode != null)
                        {
                            if (quamevikNode.Attributes["ChannelCount"] != null)
                            {
                                int iDS301;
                                iDS301 = 0;
                                int.TryParse(quamevikNode.Attributes["ChannelCount"].InnerText, out iDS301);
                                _deviceItem.iNbrChannels = iDS301;
                            }

                            _deviceItem.bHasQuameVik = true;
                            _mlbxSettings.bIsQuameVik = true;

                            // An QuameVik device always gets PdoConfig "1", replacing any value set
                            // from CoE.
                            _mlbxSettings.sPdoConfig = "1";


                            // QuameVik init commands are sized and filled like the CoE ones.
                            // Transition, IDN and Data are required children.
                            XmlNodeList _initCmdNodes = quamevikNode.SelectNodes("InitCmd");
                            // INIT CMDS
                            _mlbxSettings.QuamevikInitcomand = new SOEINITCMDS[_initCmdNodes.Count];
                            int iInitCmd = 0;
                            foreach (XmlNode _xmlInitCMDNode in _initCmdNodes)
                            {
                                if (_xmlInitCMDNode != null)
                                {
                                    _mlbxSettings.QuamevikInitcomand[iInitCmd] = new SOEINITCMDS();
                                    // Chn is a decimal channel number. A bad value gives 0, and a
                                    // missing attribute leaves the field at its default.
                                    if (_xmlInitCMDNode.Attributes["Chn"] != null)
                                    {
                                        int.TryParse(_xmlInitCMDNode.Attributes["Chn"].InnerText, out _mlbxSettings.QuamevikInitcomand[iInitCmd].iChn);
                                    }
                                    if (_xmlInitCMDNode["Transition"].InnerText != null)
                                    {
                                        _mlbxSettings.QuamevikInitcomand[iInitCmd].sTransition = _xmlInitCMDNode["Transition"].InnerText;
                                    }
                                    if (_xmlInitCMDNode["IDN"].InnerText != null)
                                    {
                                        // IDN goes through HexParseString like the CoE Index.
                                        // Unlike a CoE command, a QuameVik command has no SubIndex
                                        // and no CompleteAccess.
                                        _mlbxSettings.QuamevikInitcomand[iInitCmd].sIDN = XmlStrToIecStrConv.HexParseString(_xmlInitCMDNode["IDN"].InnerText);
                                    }
 
                                    if (_xmlInitCMDNode["Data"].InnerText != null)
                                    {
                                        _mlbxSettings.QuamevikInitcomand[iInitCmd].sData = _xmlInitCMDNode["Data"].InnerText;
                                    }
                                    if ((_xmlInitCMDNode["Comment"] != null) && _xmlInitCMDNode["Comment"].InnerText != null)
                                    {
                                        _mlbxSettings.QuamevikInitcomand[iInitCmd].sComment = _xmlInitCMDNode["Comment"].InnerText;
                                    }
                                    iInitCmd++;
                                }
                            }


                        }
                        // The MLBX entry is added after all protocols are read, so the QuameVik
                        // PdoConfig override is already in place.
                        _deviceItem.mlbx.Add(_mlbxSettings);
                    }


                    // Each of the three ESC registers is optional. A present one is stored as 16#
                    // followed by the GetStringValueHex result, so a result of 09C2 becomes
                    // 16#09C2. A WATCHDOG is added whenever ESC exists, even if none of the
                    // registers is present.
                    XmlNode eSCNode = xmlNodeDevice.SelectSingleNode("ESC");
                    if (eSCNode != null)
                    {
                        WATCHDOG watchDog = new WATCHDOG();
                        if (eSCNode["Reg0400"] != null)
                        {
                            if (eSCNode["Reg0400"].InnerText != null)
                            {
                                watchDog.stReg0400 = "16#" + (GetStringValueHex(eSCNode["Reg0400"].InnerText));
                            }
                        }
                        if (eSCNode["Reg0410"] != null)
                        {
                            if (eSCNode["Reg0410"].InnerText != null)
                            {
                                watchDog.stReg0410 = "16#" + (GetStringValueHex(eSCNode["Reg0410"].InnerText));
                            }
                        }
                        if (eSCNode["Reg0420"] != null)
                        {
                            if (eSCNode["Reg0420"].InnerText != null)
                            {
                                watchDog.stReg0420 = "16#" + (GetStringValueHex(eSCNode["Reg0420"].InnerText));
                            }
                        }

                        _deviceItem.watchdog.Add(watchDog);
                    }

                    // slot information
                    XmlNode slotsNode = xmlNodeDevice.SelectSingleNode("Slots");
                    if (slotsNode != null)
                    {
                        // moduleByFilename collects module descriptions for this device. Keys are
                        // InfoReference names, or the source file name for inline modules;
                        // duplicate keys are ignored, and the later loops walk the list in key
                        // order.
                        SortedList<string, EtherCATModule> moduleByFilename = new SortedList<string, EtherCATModule>();

                        // An empty DownloadModuleIdentList attribute is ignored and leaves the
                        // device default in place.
                        if (slotsNode.Attributes["DownloadModuleIdentList"] != null)
                        {
                            string boolValue = slotsNode.Attributes["DownloadModuleIdentList"].Value;
                            if (!string.IsNullOrEmpty(boolValue))
                            {
                                _deviceItem.bDownloadModuleIdentList = GetBoolValue(boolValue);
                            }
                        }

                        // Only ModulePdoGroup and Slot children are handled. Slots are processed
                        // one after another, and module lookup and registration happen inside each
                        // slot's pass.
                        foreach (XmlNode moduleChild in slotsNode)
                        {
                            if (moduleChild.Name == "ModulePdoGroup")
                            {
                                // Alignment is kept as text, while the RxPdo and TxPdo attributes
                                // are converted with ConvertToIEC.
                                ETCModulePdoGroup modulePdoGroup = new ETCModulePdoGroup();
                                if (moduleChild.Attributes["Alignment"] != null)
                                {
                                    modulePdoGroup.stAlignment = moduleChild.Attributes["Alignment"].InnerText;
                                }
                                if (moduleChild.Attributes["RxPdo"] != null)
                                {
                                    modulePdoGroup.stRxPdo = ConvertToIEC(moduleChild.Attributes["RxPdo"].InnerText);
                                }
                                if (moduleChild.Attributes["TxPdo"] != null)
                                {
                                    modulePdoGroup.stTxPdo = ConvertToIEC(moduleChild.Attributes["TxPdo"].InnerText);
                                }
                                _deviceItem.liModulePdoGroup.Add(modulePdoGroup);
                            }

                            if (moduleChild.Name == "Slot")
                            {
                                ETCSlot slot = new ETCSlot();

                                
                                if (moduleChild.Attributes["MinInstances"] != null)
                                {
                                    // MinInstances and MaxInstances are read with
                                    // XMLFileHelper.GetHexValue, the same parser used for module
                                    // idents below.
                                    XMLFileHelper.GetHexValue(moduleChild.Attributes["MinInstances"].InnerText, out slot.uiMinInstances);
                                }
                                if (moduleChild.Attributes["MaxInstances"] != null)
                                {
                                    XMLFileHelper.GetHexValue(moduleChild.Attributes["MaxInstances"].InnerText, out slot.uiMaxInstances);
                                }

                                // TreeView equal to slot, in any letter case, sets bUseSlots;
                                // other values leave it false.
                                if (moduleChild.Attributes["TreeView"] != null)
                                {
                                    string treeViewValue = moduleChild.Attributes["TreeView"].InnerText.ToLowerInvariant();
                                    if (treeViewValue == "slot")
                                    {
                                        slot.bUseSlots = true;
                                    }

                                }

                                foreach (XmlNode slotChild in moduleChild)
                                {
                                    if (slotChild.Name == "ModuleIdent")
                                    {
                                        // A ModuleIdent with a non-zero Default attribute makes
                                        // its own text the slot's default ident. With several such
                                        // idents the last one wins; bHasDefault is set only then,
                                        // and uiDefaultModuleIndent stays 0 otherwise.
                                        if (slotChild.Attributes["Default"] != null)
                                        {
                                            uint defaultValue;
                                            XMLFileHelper.GetHexValue(slotChild.Attributes["Default"].InnerText, out defaultValue);
                                            if (defaultValue != 0)
                                            {
                                                slot.bHasDefault = true;
                                                uint uiDefaultModuleIndent;
                                                XMLFileHelper.GetHexValue(slotChild.InnerText, out uiDefaultModuleIndent);
                                                slot.uiDefaultModuleIndent = uiDefaultModuleIndent;

                                            }
                                        }
                                        // Idents are deduplicated by exact text only, so #x10 and
                                        // #x0010 are both kept as separate strings.
                                        if (!slot.liModuleIdent.Contains(slotChild.InnerText))
                                        {
                                            slot.liModuleIdent.Add(slotChild.InnerText);
                                        }
                                    }

                                    if (slotChild.Name == "ModuleClass")
                                    {
                                        // A ModuleClass contributes its Class text and every Name
                                        // with its LcId, and a Name without LcId is given 1031.
                                        // The collected names can later replace the Name array of
                                        // a module matched by class.
                                        ETCModuleClass moduleClass = new ETCModuleClass();
                                        foreach (XmlNode xnode in slotChild)
                                        {
                                            if (xnode.Name == "Class")
                                            {
                                                moduleClass.stClass = xnode.InnerText;
                                            }

                                            if (xnode.Name == "Name")
                                            {
                                                NameType tmpName = new NameType();
                                                tmpName.Value = xnode.InnerText;
                                                if (xnode.Attributes["LcId"] != null)
                                                {
                                                    tmpName.LcId = xnode.Attributes["LcId"].InnerText;
                                                }
                                                else
                                                {
                                                    tmpName.LcId = "1031";
                                                }
                                                moduleClass.liNames.Add(tmpName);
                                            }

                                        }

                                        slot.liClasses.Add(moduleClass);
                                    }
                                }

                                // The slot joins liSlotInfo before module lookup. The assignment
                                // loop for inline modules therefore sees this slot and the slots
                                // read before it, but not later ones.
                                _deviceItem.liSlotInfo.Add(slot);

                                if (infoReferences != null)
                                {
                                    if (infoReferences.Count > 0)
                                    {
                                        // Each InfoReference file is looked up in the source
                                        // file's directory, and files that do not exist are
                                        // skipped without a message. The files are opened again
                                        // for every slot, but ContainsKey keeps only the first
                                        // module read under each name.
                                        string currentDir = Path.GetDirectoryName(fsName);
                                        foreach (string s in infoReferences)
                                        {
                                            string fullfileNam = Path.Combine(currentDir, s);
                                            if (AuthFile.Exists(fullfileNam))
                                            {
                                                AuthFileStream fsmod = (AuthFileStream)AuthFile.Open(fullfileNam, FileMode.Open, FileAccess.Read);
                                                if (fsmod != null)
                                                {
                                                    EtherCATModule tmpModule = ReadModuleFile(fsmod);
                                                    if (tmpModule != null)
                                                    {
                                                        if (!moduleByFilename.ContainsKey(s))
                                                        {
                                                            moduleByFilename.Add(s, tmpModule);
                                                        }
                                                    }
                                                    fsmod.Close();
                                                }
                                            }
                                        }
                                    }
                                }

                                // Inline modules of the same file are wrapped, together with the
                                // Vendor element, into an in-memory EtherCATModule document. They
                                // then go through ReadModuleFile just like external module files.
                                if (xmlDescriptions["Modules"] != null)
                                {
                                    // merge if module in different device file
                                    try
                                    {
                                        // Any exception inside this merge is caught and dropped.
                                        // Modules registered before the failure stay registered,
                                        // and the slot handling continues with the class and
                                        // default lookups.
                                        MemoryStream ms = new MemoryStream();
                                        XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);
                                        xtw.Formatting = Formatting.Indented;
                                        xtw.WriteStartDocument(false);
                                        xtw.WriteStartElement("EtherCATModule");
                                        if (xmlVendor != null)
                                        {
                                            xtw.WriteRaw(xmlVendor.OuterXml);
                                        }

                                        xtw.WriteStartElement("Modules");
                                        xtw.WriteRaw(xmlDescriptions["Modules"].InnerXml);
                                        xtw.WriteEndElement();
                                        xtw.WriteEndElement();
                                        xtw.WriteEndDocument();
                                        xtw.Flush();

                                        // GetBuffer returns the whole internal buffer, which can
                                        // be longer than the written data. The new stream is
                                        // therefore limited to ms.Position bytes, the end of the
                                        // written XML.
                                        MemoryStream mr = new MemoryStream(ms.GetBuffer(), 0, (int)ms.Position);

                                        EtherCATModule tmpModule = ReadModuleFile(mr);
                                        if (tmpModule != null)
                                        {
                                            // Each inline module becomes an ETCModule tied to this
                                            // device's instance name and padded revision. If the
                                            // module has a SafetyParaMapping, the typed
                                            // Descriptions module with the same ModuleIdent text
                                            // is attached as its safety module. That comparison is
                                            // on raw strings, not parsed numbers.
                                            foreach (PELTELOR.ElreVia.Ethercat.EtherCATModuleClass.ModuleType moduleType in tmpModule.Modules)
                                            {
                                                ETCModule etcModule = new ETCModule();

                                                etcModule.Vendor = tmpModule.Vendor;
                                                etcModule.Module = moduleType;
                                                etcModule.stDeviceName = _deviceItem.sInstanceName;
                                                etcModule.stRevision = _deviceItem.sProductRevisionNo;
                                                etcModule.sFileName = Path.GetFullPath(fsName);

                                                if ((moduleType.SafetyParaMapping != null) && _deviceItem.ethercatInfo.Descriptions.Modules != null)
                                                {
                                                    foreach (PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule tmpModuleInfo in _deviceItem.ethercatInfo.Descriptions.Modules)
                                                    {
                                                        if (tmpModuleInfo.Type.ModuleIdent == moduleType.Type.ModuleIdent)
                                                        {
                                                            etcModule.safetyModule = tmpModuleInfo;
                                                            etcModule.bIsSafetyModule = true;
                                                        }
                                                    }
                                                }

                                                // A module is registered only if a slot read so far
                                                // accepts it. It must match the slot default ident,
                                                // match a listed ModuleIdent after both are parsed
                                                // by GetHexValue, or have a ModuleClass equal to a
                                                // slot class ignoring case. A default match also
                                                // makes this module that slot's defaultModule.
                                                bool bAssignToSlot = false;
                                                foreach (ETCSlot slotTmp in _deviceItem.liSlotInfo)
                                                {
                                                    uint uiValue1;
                                                    XMLFileHelper.GetHexValue(moduleType.Type.ModuleIdent, out uiValue1);
                                                    if (uiValue1 == slotTmp.uiDefaultModuleIndent)
                                                    {
                                                        slotTmp.defaultModule = etcModule;
                                                        bAssignToSlot = true;
                                                    }

                                                    foreach (string s in slotTmp.liModuleIdent)
                                                    {
                                                        uint uiValue2;
                                                        XMLFileHelper.GetHexValue(s, out uiValue2);
                                                        // Contains keeps the same ETCModule from being
                                                        // listed twice in one slot when two of the slot's
                                                        // idents parse to the same number.
                                                        if ((uiValue1 == uiValue2) && !slotTmp.liModules.Contains(etcModule))
                                                        {
                                                            slotTmp.liModules.Add(etcModule);
                                                            bAssignToSlot = true;
                                                        }
                                                    }

                                                    foreach (ETCModuleClass classModule in slotTmp.liClasses)
                                                    {
                                                        if (!string.IsNullOrEmpty(classModule.stClass) && moduleType != null)
                                                        {
                                                            if (moduleType.Type != null)
                                                            {
                                                                if (moduleType.Type.ModuleClass != null)
                                                                {
                                                                    if (string.Compare(classModule.stClass, moduleType.Type.ModuleClass,
                                                                                       StringComparison.InvariantCultureIgnoreCase) == 0)
                                                                    {
                                                                        bAssignToSlot = true;
                                                                        // The break leaves only the class loop of the
                                                                        // current slot; the remaining slots are still
                                                                        // checked.
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }

                                                    }
                                                }
                                                if (bAssignToSlot == true)
                                                {
                                                    AddDeviceDesc(etcModule);
                                                }
                                            }
                                        }

                                        // The buffer is parsed a second time, and that result is
                                        // stored under the source file name. The class and default
                                        // lookups below therefore also find the inline modules.
                                        mr = new MemoryStream(ms.GetBuffer(), 0, (int)ms.Position);
                                        tmpModule = ReadModuleFile(mr);
                                        if (tmpModule != null)
                                        {
                                            if (!moduleByFilename.ContainsKey(fsName))
                                            {
                                                moduleByFilename.Add(fsName, tmpModule);
                                            }
                                        }
                                        ms.Close();
                                    }
                                    catch
                                    {
                                    }
                                }

                                // modulesAdded is keyed by the parsed module ident and is created
                                // fresh for each slot. A module is registered at most once per
                                // slot, but it can be registered again for another slot.
                                Hashtable modulesAdded = new Hashtable();

                                // A slot with no classes, in a file without inline Modules,
                                // registers only its default module from the external files. Every
                                // other slot is matched by class; with inline Modules and no
                                // classes, the class loop has nothing to iterate.
                                if ((slot.liClasses.Count == 0) && (xmlDescriptions["Modules"] == null))
                                {

                                    // A slot whose default ident is 0, that is one without a
                                    // non-zero Default, adds nothing in this branch.
                                    if (slot.uiDefaultModuleIndent != 0)
                                    {
                                        foreach (KeyValuePair<string, EtherCATModule> keyValuePair in moduleByFilename)
                                        {
                                            foreach (ModuleType moduleType in keyValuePair.Value.Modules)
                                            {
                                                uint uiValue1;

                                                XMLFileHelper.GetHexValue(moduleType.Type.ModuleIdent, out uiValue1);
                                                if (!modulesAdded.Contains(uiValue1))
                                                {
                                                    if (uiValue1 == slot.uiDefaultModuleIndent)
                                                    {
                                                        modulesAdded.Add(uiValue1, moduleType);
                                                        ETCModule etcModule = new ETCModule();

                                                        etcModule.Vendor = keyValuePair.Value.Vendor;
                                                        etcModule.Module = moduleType;
                                                        etcModule.sFileName = keyValuePair.Key;
                                                        // Modules found this way are registered hidden. They
                                                        // carry the key they were read under as file name,
                                                        // not the device file path.
                                                        etcModule.bHide = true;
                                                        // Safety data, device name and revision are set only
                                                        // when a typed Descriptions module with the same
                                                        // ident text exists; otherwise stDeviceName and
                                                        // stRevision stay unset.
                                                        if ((moduleType.SafetyParaMapping != null) && _deviceItem.ethercatInfo.Descriptions.Modules != null)
                                                        {
                                                            foreach (PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule tmpModuleInfo in _deviceItem.ethercatInfo.Descriptions.Modules)
                                                            {
                                                                if (tmpModuleInfo.Type.ModuleIdent == moduleType.Type.ModuleIdent)
                                                                {
                                                                    etcModule.stDeviceName = _deviceItem.sInstanceName;
                                                                    etcModule.stRevision = _deviceItem.sProductRevisionNo;
                                                                    etcModule.safetyModule = tmpModuleInfo;
                                                                    etcModule.bIsSafetyModule = true;
                                                                }
                                                            }
                                                        }
                                                        // Every slot whose default ident equals this
                                                        // module's ident, including earlier slots of the
                                                        // device, gets this module as defaultModule.
                                                        foreach (ETCSlot slotItem in _deviceItem.liSlotInfo)
                                                        {
                                                            if (uiValue1 == slotItem.uiDefaultModuleIndent)
                                                            {
                                                                slotItem.defaultModule = etcModule;
                                                            }
                                                        }
                                                        AddDeviceDesc(etcModule);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Each class of the slot is checked against every module of
                                    // every collected file. A matched ident is registered once per
                                    // slot, even when several classes or files offer it.
                                    foreach (ETCModuleClass moduleClass in slot.liClasses)
                                    {
                                        foreach (KeyValuePair<string, EtherCATModule> keyValuePair in moduleByFilename)
                                        {
                                            foreach (ModuleType moduleType in keyValuePair.Value.Modules)
                                            {
                                                // Class matching here is exact and case-sensitive,
                                                // unlike the case-insensitive comparison used for
                                                // inline modules.
                                                if (moduleType.Type.ModuleClass == moduleClass.stClass)
                                                {
                                                    uint uiValue1;
                                                    XMLFileHelper.GetHexValue(moduleType.Type.ModuleIdent, out uiValue1);
                                                    if (!modulesAdded.Contains(uiValue1))
                                                    {
                                                        modulesAdded.Add(uiValue1, moduleType);
                                                        if (moduleClass.liNames.Count > 0)
                                                        {
                                                            // The slot's class names replace the Name array of
                                                            // the ModuleType object held in moduleByFilename.
                                                            // Later lookups of that module object within this
                                                            // device therefore see the class names.
                                                            moduleType.Name = new NameType[moduleClass.liNames.Count];
                                                            moduleClass.liNames.CopyTo(moduleType.Name);
                                                        }
                                                        ETCModule etcModule = new ETCModule();

                                                        etcModule.Vendor = keyValuePair.Value.Vendor;
                                                        etcModule.Module = moduleType;
                                                        etcModule.sFileName = keyValuePair.Key;
                                                        etcModule.bHide = true;
                                                        if ((moduleType.SafetyParaMapping != null) && _deviceItem.ethercatInfo.Descriptions.Modules != null)
                                                        {
                                                            foreach (PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule tmpModuleInfo in _deviceItem.ethercatInfo.Descriptions.Modules)
                                                            {
                                                                if (tmpModuleInfo.Type.ModuleIdent == moduleType.Type.ModuleIdent)
                                                                {
                                                                    etcModule.stDeviceName = _deviceItem.sInstanceName;
                                                                    etcModule.stRevision = _deviceItem.sProductRevisionNo;
                                                                    etcModule.safetyModule = tmpModuleInfo;
                                                                    etcModule.bIsSafetyModule = true;
                                                                }
                                                            }
                                                        }

                                                        foreach (ETCSlot slotItem in _deviceItem.liSlotInfo)
                                                        {
                                                            if (uiValue1 == slotItem.uiDefaultModuleIndent)
                                                            {
                                                                slotItem.defaultModule = etcModule;
                                                            }
                                                        }
                                                        AddDeviceDesc(etcModule);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // After all slots are read, a module with a SafetyParaMapping that matches
                        // a slot class or slot ident marks the device as safety. Each match
                        // appends the module to liSafetyModuleIds, so a module found both ways is
                        // appended twice. A mapping entry with index 10e0 also sets
                        // bSupportsSafeCRC.
                        if (_deviceItem.liSlotInfo.Count > 0)
                        {
                            foreach (ETCSlot slot in _deviceItem.liSlotInfo)
                            {
                                // create safety 
                                foreach (ETCModuleClass moduleClass in slot.liClasses)
                                {
                                    foreach (KeyValuePair<string, EtherCATModule> keyValuePair in moduleByFilename)
                                    {
                                        foreach (ModuleType moduleType in keyValuePair.Value.Modules)
                                        {
                                            if (moduleType != null)
                                            {
                                                if (moduleType.Type != null)
                                                {
                                                    if (moduleType.Type.ModuleClass != null)
                                                    {
                                                        if (moduleType.Type.ModuleClass == moduleClass.stClass)
                                                        {
                                                            if (moduleType.SafetyParaMapping != null)
                                                            {
                                                                _deviceItem.liSafetyModuleIds.Add(moduleType);
                                                                _deviceItem.bIsSafety = true;

                                                                foreach (PdoType pdotype in moduleType.SafetyParaMapping)
                                                                {
                                                                    foreach (PdoTypeEntry item in pdotype.Entry)
                                                                    {
                                                                        uint uiTestValue;
                                                                        XMLFileHelper.GetHexValue(item.Index.Value, out uiTestValue);
                                                                        if (uiTestValue == 0x10e0) // CRC defined with index 10e0 ~ CRC_0
                                                                        {
                                                                            _deviceItem.bSupportsSafeCRC = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // create safety 
                                foreach (string s in slot.liModuleIdent)
                                {
                                    // Idents are compared here through the int overload of
                                    // GetHexValue, while the slot matching above uses the uint
                                    // overload.
                                    int iResultValue;
                                    XMLFileHelper.GetHexValue(s, out iResultValue);
                                    foreach (KeyValuePair<string, EtherCATModule> keyValuePair in moduleByFilename)
                                    {
                                        foreach (ModuleType moduleType in keyValuePair.Value.Modules)
                                        {
                                            if (moduleType.SafetyParaMapping != null)
                                            {
                                                int iTestValue;
                                                XMLFileHelper.GetHexValue(moduleType.Type.ModuleIdent, out iTestValue);
                                                if (iResultValue == iTestValue)
                                                {
                                                    _deviceItem.liSafetyModuleIds.Add(moduleType);
                                                    _deviceItem.bIsSafety = true;
                                                }

                                                foreach (PdoType pdotype in moduleType.SafetyParaMapping)
                                                {
                                                    foreach (PdoTypeEntry item in pdotype.Entry)
                                                    {
                                                        uint uiTestValue;
                                                        XMLFileHelper.GetHexValue(item.Index.Value, out uiTestValue);
                                                        if (uiTestValue == 0x10e0) // CRC defined with index 10e0 ~ CRC_0
                                                        {
                                                            _deviceItem.bSupportsSafeCRC = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // RxPdos
                    XmlNodeList rxpdo = xmlNodeDevice.SelectNodes("RxPdo");
                    // The RxPdo count starts at the number of RxPdo elements and is lowered for
                    // every PDO skipped below. Copies made by the OSMax expansion do not change
                    // it.
                    _deviceItem.nNumberofRxPDOs = rxpdo.Count;

                    foreach (XmlNode xmlNodeRX_PDO in rxpdo)
                    {
                        // OSMax and OSIndexInc default to 0, which means the PDO is added once,
                        // exactly as read.
                        int osMax = 0;
                        int osOIndexInc = 0;

                        RXTXPDO _RXTXPDOs = new RXTXPDO();
                        _RXTXPDOs.Type = PDOTYPE.RX;
                        bool bAdded = false;

                        // OverwrittenByModule is tried with GetBoolValue first and with
                        // bool.TryParse as a fallback. A PDO marked this way is skipped when the
                        // device has slots and is not a safety device. The skip relies on
                        // bIsSafety having been set by the slot step, which runs before the PDOs.
                        if (xmlNodeRX_PDO.Attributes["OverwrittenByModule"] != null)
                        {
                            bool bOverwrittenByModule;
                            if (GetBoolValue(xmlNodeRX_PDO.Attributes["OverwrittenByModule"].Value))
                            {
                                bOverwrittenByModule = true;
                            }
                            else
                            {
                                bool.TryParse(xmlNodeRX_PDO.Attributes["OverwrittenByModule"].Value, out bOverwrittenByModule);
                            }
                            _RXTXPDOs.bOverwrittenByModule = bOverwrittenByModule;
                            if (bOverwrittenByModule && (_deviceItem.liSlotInfo.Count > 0))
                            {
                                if (_deviceItem.bIsSafety == false)
                                {
                                    _deviceItem.nNumberofRxPDOs--;
                                    continue;
                                }
                            }
                        }

                        if (xmlNodeRX_PDO.Attributes["Fixed"] != null)
                        {
                            string sValue = xmlNodeRX_PDO.Attributes["Fixed"].Value.ToLowerInvariant();
                            _RXTXPDOs.bFixed = GetBoolValue(sValue);
                        }

                        if (xmlNodeRX_PDO.Attributes["Mandatory"] != null)
                        {
                            string sValue = xmlNodeRX_PDO.Attributes["Mandatory"].Value.ToLowerInvariant();
                            _RXTXPDOs.bMandatory = GetBoolValue(sValue);
                        }

                        if (xmlNodeRX_PDO.Attributes["Virtual"] != null)
                        {
                            string sValue = xmlNodeRX_PDO.Attributes["Virtual"].Value.ToLowerInvariant();
                            _RXTXPDOs.bVirtual = GetBoolValue(sValue);
                        }

                        // With an Sm attribute the PDO counts as assigned. Every entry BitLen is
                        // added to the device's default output bit size, and the last entry Name
                        // becomes the default output description; entries with BitLen 16 and 8 add
                        // 24. BitLen is parsed as decimal, so a hex form such as #x10 raises an
                        // error that is shown and then skipped.
                        if (xmlNodeRX_PDO.Attributes["Sm"] != null)
                        {
                            try
                            {
                                // An Sm value that is not a decimal Int16 is reported and leaves
                                // iSm at its previous value, but the PDO still counts as assigned.
                                _RXTXPDOs.iSm = Convert.ToInt16(xmlNodeRX_PDO.Attributes["Sm"].Value);
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex.ToString());
                            }
                            bAdded = true;
                            XmlNodeList entryNodes = xmlNodeRX_PDO.SelectNodes("Entry");
                            foreach (XmlNode xmlItem in entryNodes)
                            {
                                if (xmlItem != null)
                                {
                                    if ((xmlItem["BitLen"] != null) && (xmlItem["BitLen"].InnerText != null))
                                    {
                                        try
                                        {
                                            _deviceItem.uidefaultOutputBitsize = _deviceItem.uidefaultOutputBitsize + (Convert.ToUInt16(xmlItem["BitLen"].InnerText));
                                        }
                                        catch (Exception ex)
                                        {
                                            ShowError(ex.ToString());
                                        }
                                    }
                                    if ((xmlItem["Name"] != null) && (xmlItem["Name"].InnerText != null))
                                    {
                                        _deviceItem.sdefaultOutputDesc = xmlItem["Name"].InnerText;
                                    }
                                }
                            }
                        }

                        // Without Su, the sync unit equals iSm, which is its value before the Sm
                        // attribute when Sm is absent or invalid.
                        if (xmlNodeRX_PDO.Attributes["Su"] != null)
                        {
                            try
                            {
                                _RXTXPDOs.iSu = Convert.ToInt16(xmlNodeRX_PDO.Attributes["Su"].Value);
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex.ToString());
                            }
                        }
                        else
                        {
                            _RXTXPDOs.iSu = _RXTXPDOs.iSm;
                        }

                        // The PDO index goes through HexParseString and is then turned into a
                        // ushort by converterIEC. DependOnSlot and DependOnSlotGroup go through
                        // bool.TryParse, so text other than true or false leaves the flag false.
                        if (xmlNodeRX_PDO["Index"] != null)
                        {
                            if (xmlNodeRX_PDO["Index"].InnerText != null)
                            {
                                XmlNode index = xmlNodeRX_PDO["Index"];
                                string result = XmlStrToIecStrConv.HexParseString(index.InnerText);
                                ushort uintOut32;
                                ConvertHelper.ConvertToUInt16(converterIEC, result, out uintOut32);
                                _RXTXPDOs.uiIndex = uintOut32;
                                if(index.Attributes["DependOnSlot"] != null)
                                {
                                    bool.TryParse(index.Attributes["DependOnSlot"].Value, out _RXTXPDOs.bDependOnSlot);
                                }
                                if (index.Attributes["DependOnSlotGroup"] != null)
                                {
                                    bool.TryParse(index.Attributes["DependOnSlotGroup"].Value, out _RXTXPDOs.bDependOnSlotGroup);
                                }
                            }
                        }

                        if (xmlNodeRX_PDO["Name"] != null)
                        {
                            if (xmlNodeRX_PDO["Name"].InnerText != null)
                            {
                                _RXTXPDOs.sName = xmlNodeRX_PDO["Name"].InnerText;
                            }
                        }

                        // OSMax and OSIndexInc are parsed as decimal. A bad value sets them to 0,
                        // because TryParse resets its output, and the PDO is then not expanded.
                        if (xmlNodeRX_PDO.Attributes["OSMax"] != null)
                        {
                            if (xmlNodeRX_PDO.Attributes["OSMax"].InnerText != null)
                            {
                                int.TryParse(xmlNodeRX_PDO.Attributes["OSMax"].InnerText, out osMax);
                            }
                        }

                        if (xmlNodeRX_PDO.Attributes["OSIndexInc"] != null)
                        {
                            if (xmlNodeRX_PDO.Attributes["OSIndexInc"].InnerText != null)
                            {
                                int.TryParse(xmlNodeRX_PDO.Attributes["OSIndexInc"].InnerText, out osOIndexInc);
                            }
                        }
                        // Exclude values are converted with HexParseString and stored in document
                        // order in an array sized to the Exclude count.
                        XmlNodeList excludeList = xmlNodeRX_PDO.SelectNodes("Exclude");
                        _RXTXPDOs.iExcludeCount = excludeList.Count;
                        _RXTXPDOs.Exclude = new String[excludeList.Count];
                        int nk = 0;
                        foreach (XmlNode xmlNode in excludeList)
                        {
                            if (xmlNode.InnerText != null)
                            {
                                if (xmlNode.InnerText != null)
                                {
                                    _RXTXPDOs.Exclude[nk] = XmlStrToIecStrConv.HexParseString(xmlNode.InnerText);
                                    nk++;
                                }

                            }
                        }

                        // The Entry array is sized to the number of Entry elements. Each Entry
                        // must have an Index child, or the InnerText access throws and ends the
                        // read. A Name is stored only when the converted index is neither 16#0 nor
                        // 0, so padding entries stay nameless.
                        XmlNodeList entryList = xmlNodeRX_PDO.SelectNodes("Entry");
                        int j = 0;
                        _RXTXPDOs.iPdoEntryCount = entryList.Count;
                        _RXTXPDOs.Entry = new XMLPDOENTRY[_RXTXPDOs.iPdoEntryCount];
                        foreach (XmlNode xmlItem in entryList)
                        {
                            if (xmlItem != null)
                            {
                                _RXTXPDOs.Entry[j] = new XMLPDOENTRY();
                                if ((xmlItem["Index"].InnerText != null) && (xmlItem["Index"].InnerText != null))
                                {
                                    XmlNode entryIndex = xmlItem["Index"];


                                    _RXTXPDOs.Entry[j].sIndex = XmlStrToIecStrConv.HexParseString(entryIndex.InnerText);
                                    if (entryIndex.Attributes["DependOnSlot"] != null)
                                    {
                                        bool.TryParse(entryIndex.Attributes["DependOnSlot"].Value, out _RXTXPDOs.Entry[j].bDependOnSlot);
                                    }
                                    if (entryIndex.Attributes["DependOnSlotGroup"] != null)
                                    {
                                        bool.TryParse(entryIndex.Attributes["DependOnSlotGroup"].Value, out _RXTXPDOs.Entry[j].bDependOnSlotGroup);
                                    }

                                }
                                if ((xmlItem["BitLen"] != null) && (xmlItem["BitLen"].InnerText != null))
                                {
                                    _RXTXPDOs.Entry[j].sSize = XmlStrToIecStrConv.HexParseString(xmlItem["BitLen"].InnerText);
                                }

                                if ((_RXTXPDOs.Entry[j].sIndex != "16#0") && (_RXTXPDOs.Entry[j].sIndex != "0"))
                                {
                                    if ((xmlItem["Name"] != null) && (xmlItem["Name"].InnerText != null))
                                    {
                                        _RXTXPDOs.Entry[j].sName = xmlItem["Name"].InnerText;
                                    }
                                }

                                if ((xmlItem["DataType"] != null) && (xmlItem["DataType"].InnerText != null))
                                {
                                    string stDataType = xmlItem["DataType"].InnerText;

                                    // A DataType starting with DT is looked up once in the inline
                                    // dictionary, and the first DataType with the same Name
                                    // supplies its BaseType. A type DTOutputs with BaseType UINT
                                    // thus becomes UINT. A BaseType that is itself a DT name is
                                    // not looked up again, and an unmatched name passes to
                                    // ConvertTypes unchanged.
                                    if (stDataType.ToUpperInvariant().StartsWith("DT") && dataTypeNodeList != null)
                                    {
                                        foreach (XmlNode xmlNode in dataTypeNodeList)
                                        {
                                            if (xmlNode["Name"].InnerText == stDataType)
                                            {
                                                XmlNode xmlBaseType = xmlNode["BaseType"];
                                                if (xmlBaseType != null)
                                                {
                                                    if (xmlBaseType.InnerText != null)
                                                    {
                                                        stDataType = xmlBaseType.InnerText;
                                                        break;
                                                    }

                                                }

                                            }

                                        }
                                    }
                                    if (!string.IsNullOrEmpty(stDataType))
                                    {
                                        _RXTXPDOs.Entry[j].sDataType = InOutType.ConvertTypes(stDataType);
                                    }

                                }
                                // test datatypelen
                                string stSize = _RXTXPDOs.Entry[j].sSize;
                                // A mismatch between data type and BitLen is reported with
                                // ShowError, but the entry is kept as read.
                                bool bvalidType = InOutType.CheckDataTypeLength(_RXTXPDOs.Entry[j]);
                                if (!bvalidType)
                                {
                                    string stError = string.Format(Strings.ErrorTypeMismatch, _RXTXPDOs.Entry[j].sDataType, stSize);
                                    ShowError(stError);
                                }
                                if ((xmlItem["SubIndex"] != null) && (xmlItem["SubIndex"].InnerText != null))
                                {
                                    _RXTXPDOs.Entry[j].sSubIndex = XmlStrToIecStrConv.HexParseString(xmlItem["SubIndex"].InnerText);
                                }
                                if ((xmlItem["Comment"] != null) && (xmlItem["Comment"].InnerText != null))
                                {
                                    _RXTXPDOs.Entry[j].sComment = xmlItem["Comment"].InnerText;
                                }

                                // sDefault records the Sm number as text only for PDOs with an Sm
                                // attribute, while sSU always records the sync unit.
                                if (bAdded)
                                {
                                    _RXTXPDOs.Entry[j].sDefault = Convert.ToString(_RXTXPDOs.iSm);
                                }
                                _RXTXPDOs.Entry[j].sSU = Convert.ToString(_RXTXPDOs.iSu);

                                j++;
                            }
                        }


                        // OSMax n turns the PDO into n copies. Copy i gets the PDO index plus i
                        // and a name suffix of a space and i, and each entry index from the clone
                        // is raised by i times OSIndexInc. For Index 16#1600, OSMax 3 and
                        // OSIndexInc 16, the PDOs are 16#1600 to 16#1602, and copy 2 raises its
                        // entry indices by 32. Only copy 0 keeps iSm and the entry defaults; later
                        // copies get iSm -1 and empty sDefault.
                        if (osMax > 0)
                        {
                            // The converter is created in hexadecimal display mode, so the raised
                            // entry indices are written back as IEC hex literals.
                            IConverterToIEC cToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

                            for (int i = 0; i < osMax; i++)
                            {
                                RXTXPDO rxtxPdo = new RXTXPDO();
                                rxtxPdo.Clone(_RXTXPDOs);
                                rxtxPdo.uiIndex = rxtxPdo.uiIndex + (uint)i;
                                rxtxPdo.sName = rxtxPdo.sName + " " + i.ToString();
                                if (i > 0)
                                {
                                    rxtxPdo.iSm = -1;
                                }
                                foreach (XMLPDOENTRY xmlpEntry in rxtxPdo.Entry)
                                {
                                    ushort uiValue;
                                    ConvertHelper.ConvertToUInt16(converterIEC, xmlpEntry.sIndex, out uiValue);
                                    uiValue = (ushort)(uiValue + (i * osOIndexInc));
                                    string stTmpIndex = cToIEC.GetInteger(uiValue, TypeClass.UInt);
                                    xmlpEntry.sIndex = stTmpIndex;
                                    xmlpEntry.sName = xmlpEntry.sName + " " + i.ToString();
                                    if (i > 0)
                                    {
                                        xmlpEntry.sDefault = string.Empty;
                                    }
                                }
                                _deviceItem.rxpdo.Add(rxtxPdo);
                            }
                        }
                        else
                        {
                            _deviceItem.rxpdo.Add(_RXTXPDOs);
                        }
                    }

                    // TxPdo elements follow the RxPdo rules with two differences: the PDO type is
                    // TX, and the summed BitLen and last entry Name go to the default input size
                    // and description.
                    XmlNodeList txpdo = xmlNodeDevice.SelectNodes("TxPdo");
                    _deviceItem.nNumberofTxPDOs = txpdo.Count;

                    foreach (XmlNode Node in txpdo)
                    {
                        int osMax = 0;
                        int osOIndexInc = 0;

                        RXTXPDO _RXTXPDOs = new RXTXPDO();
                        bool bAdded = false;
                        _RXTXPDOs.Type = PDOTYPE.TX;
                        if (Node.Attributes["OverwrittenByModule"] != null)
                        {
                            bool bOverwrittenByModule;
                            if (GetBoolValue(Node.Attributes["OverwrittenByModule"].Value))
                            {
                                bOverwrittenByModule = true;
                            }
                            else
                            {
                                bool.TryParse(Node.Attributes["OverwrittenByModule"].Value, out bOverwrittenByModule);
                            }
                            _RXTXPDOs.bOverwrittenByModule = bOverwrittenByModule;
                            // The same skip rule as for RxPdo applies, so the TxPdo count drops by
                            // one for each skipped PDO.
                            if (bOverwrittenByModule && (_deviceItem.liSlotInfo.Count > 0))
                            {
                                if (_deviceItem.bIsSafety == false)
                                {
                                    _deviceItem.nNumberofTxPDOs--;
                                    continue;
                                }
                            }

                        }

                        if (Node.Attributes["Fixed"] != null)
                        {
                            string sValue = Node.Attributes["Fixed"].Value.ToLowerInvariant();
                            _RXTXPDOs.bFixed = GetBoolValue(sValue);
                        }

                        if (Node.Attributes["Mandatory"] != null)
                        {
                            string sValue = Node.Attributes["Mandatory"].Value.ToLowerInvariant();
                            _RXTXPDOs.bMandatory = GetBoolValue(sValue);
                        }

                        if (Node.Attributes["Virtual"] != null)
                        {
                            string sValue = Node.Attributes["Virtual"].Value.ToLowerInvariant();
                            _RXTXPDOs.bVirtual = GetBoolValue(sValue);
                        }

                        if (Node.Attributes["Sm"] != null)
                        {
                            try
                            {
                                _RXTXPDOs.iSm = Convert.ToInt16(Node.Attributes["Sm"].Value);
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex.ToString());
                            }
                            bAdded = true;
                            XmlNodeList entryNodes = Node.SelectNodes("Entry");
                            foreach (XmlNode xmlItem in entryNodes)
                            {
                                if (xmlItem != null)
                                {
                                    if ((xmlItem["BitLen"] != null) && (xmlItem["BitLen"].InnerText != null))
                                    {
                                        try
                                        {
                                            // Input bit sizes add up over all TxPdos with an Sm
                                            // attribute, separately from the output sum built from
                                            // the RxPdos.
                                            _deviceItem.uidefaultInputBitsize = _deviceItem.uidefaultInputBitsize + (Convert.ToUInt16(xmlItem["BitLen"].InnerText));
                                        }
                                        catch (Exception ex)
                                        {
                                            ShowError(ex.ToString());
                                        }
                                    }
                                    if ((xmlItem["Name"] != null) && (xmlItem["Name"].InnerText != null))
                                    {
                                        _deviceItem.sdefaultInputputDesc = xmlItem["Name"].InnerText;
                                    }
                                }
                            }
                        }

                        // Without Su, the sync unit falls back to iSm, as on the RxPdo side.
                        if (Node.Attributes["Su"] != null)
                        {
                            try
                            {
                                _RXTXPDOs.iSu = Convert.ToInt16(Node.Attributes["Su"].Value);
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex.ToString());
                            }
                        }
                        else
                        {
                            _RXTXPDOs.iSu = _RXTXPDOs.iSm;
                        }

                        if (Node["Index"] != null)
                        {
                            if (Node["Index"].InnerText != null)
                            {
                                string result = XmlStrToIecStrConv.HexParseString(Node["Index"].InnerText);
                                ushort uintOut32;
                                ConvertHelper.ConvertToUInt16(converterIEC, result, out uintOut32);
                                _RXTXPDOs.uiIndex = uintOut32;
                                if (Node["Index"].Attributes["DependOnSlot"] != null)
                                {
                                    bool.TryParse(Node["Index"].Attributes["DependOnSlot"].Value, out _RXTXPDOs.bDependOnSlot);
                                }
                                if (Node["Index"].Attributes["DependOnSlotGroup"] != null)
                                {
                                    bool.TryParse(Node["Index"].Attributes["DependOnSlotGroup"].Value, out _RXTXPDOs.bDependOnSlotGroup);
                                }
                            }
                        }

                        if (Node["Name"] != null)
                        {
                            if (Node["Name"].InnerText != null)
                            {
                                _RXTXPDOs.sName = Node["Name"].InnerText;
                            }
                        }

                        if (Node.Attributes["OSMax"] != null)
                        {
                            if (Node.Attributes["OSMax"].InnerText != null)
                            {
                                int.TryParse(Node.Attributes["OSMax"].InnerText, out osMax);
                            }
                        }

                        if (Node.Attributes["OSIndexInc"] != null)
                        {
                            if (Node.Attributes["OSIndexInc"].InnerText != null)
                            {
                                int.TryParse(Node.Attributes["OSIndexInc"].InnerText, out osOIndexInc);
                            }
                        }

                        XmlNodeList excludeList = Node.SelectNodes("Exclude");
                        _RXTXPDOs.iExcludeCount = excludeList.Count;
                        _RXTXPDOs.Exclude = new string[excludeList.Count];
                        int k = 0;
                        foreach (XmlNode xmlNode in excludeList)
                        {
                            if (xmlNode.InnerText != null)
                            {
                                if (xmlNode.InnerText != null)
                                {
                                    _RXTXPDOs.Exclude[k] = XmlStrToIecStrConv.HexParseString(xmlNode.InnerText);

                                    k++;
                                }
                            }
                        }

                        // Entry parsing matches the RxPdo side: Index is required, names of
                        // zero-index entries are dropped, and DT types are resolved once through
                        // the inline dictionary. Length mismatches are reported, but the entries
                        // are kept.
                        XmlNodeList entryNodes1 = Node.SelectNodes("Entry");
                        int j = 0;
                        _RXTXPDOs.iPdoEntryCount = entryNodes1.Count;
                        _RXTXPDOs.Entry = new XMLPDOENTRY[_RXTXPDOs.iPdoEntryCount];
                        foreach (XmlNode xmlItem in entryNodes1)
                        {
                            if (xmlItem != null)
                            {
                                _RXTXPDOs.Entry[j] = new XMLPDOENTRY();
                                if ((xmlItem["Index"].InnerText != null) && (xmlItem["Index"].InnerText != null))
                                {
                                    _RXTXPDOs.Entry[j].sIndex = XmlStrToIecStrConv.HexParseString(xmlItem["Index"].InnerText);
                                    if (xmlItem["Index"].Attributes["DependOnSlot"] != null)
                                    {
                                        bool.TryParse(xmlItem["Index"].Attributes["DependOnSlot"].Value, out _RXTXPDOs.Entry[j].bDependOnSlot);
                                    }
                                    if (xmlItem["Index"].Attributes["DependOnSlotGroup"] != null)
                                    {
                                        bool.TryParse(xmlItem["Index"].Attributes["DependOnSlotGroup"].Value, out _RXTXPDOs.Entry[j].bDependOnSlotGroup);
                                    }
                                }
                                if ((xmlItem["BitLen"] != null) && (xmlItem["BitLen"].InnerText != null))
                                {
                                    _RXTXPDOs.Entry[j].sSize = XmlStrToIecStrConv.HexParseString(xmlItem["BitLen"].InnerText);
                                }

                                if ((_RXTXPDOs.Entry[j].sIndex != "16#0") && (_RXTXPDOs.Entry[j].sIndex != "0"))
                                {
                                    if ((xmlItem["Name"] != null) && (xmlItem["Name"].InnerText != null))
                                    {
                                        _RXTXPDOs.Entry[j].sName = xmlItem["Name"].InnerText;
                                    }
                                }

                                if ((xmlItem["DataType"] != null) && (xmlItem["DataType"].InnerText != null))
                                {
                                    // Convert to xml to iec type
                                    string stDataType = xmlItem["DataType"].InnerText;
                                    if (stDataType.ToUpperInvariant().StartsWith("DT") && dataTypeNodeList != null)
                                    {
                                        foreach (XmlNode xmlNode in dataTypeNodeList)
                                        {
                                            if (xmlNode["Name"].InnerText == stDataType)
                                            {
                                                XmlNode xmlBaseType = xmlNode["BaseType"];
                                                if (xmlBaseType != null)
                                                {
                                                    if (xmlBaseType.InnerText != null)
                                                    {
                                                        stDataType = xmlBaseType.InnerText;
                                                        break;
                                                    }

                                                }

                                            }

                                        }

                                    }

                                    if (!string.IsNullOrEmpty(stDataType))
                                    {
                                        _RXTXPDOs.Entry[j].sDataType = InOutType.ConvertTypes(stDataType);
                                    }


                                }
                                string stSize = _RXTXPDOs.Entry[j].sSize;
                                bool bvalidType = InOutType.CheckDataTypeLength(_RXTXPDOs.Entry[j]);
                                if (!bvalidType)
                                {
                                    string stError = string.Format(Strings.ErrorTypeMismatch, _RXTXPDOs.Entry[j].sDataType, stSize);
                                    ShowError(stError);
                                }

                                if ((xmlItem["SubIndex"] != null) && (xmlItem["SubIndex"].InnerText != null))
                                {
                                    _RXTXPDOs.Entry[j].sSubIndex = XmlStrToIecStrConv.HexParseString(xmlItem["SubIndex"].InnerText);
                                }

                                if ((xmlItem["Comment"] != null) && (xmlItem["Comment"].InnerText != null))
                                {
                                    _RXTXPDOs.Entry[j].sComment = xmlItem["Comment"].InnerText;
                                }
                                if (bAdded)
                                {
                                    _RXTXPDOs.Entry[j].sDefault = Convert.ToString(_RXTXPDOs.iSm);
                                }
                                _RXTXPDOs.Entry[j].sSU = Convert.ToString(_RXTXPDOs.iSu);
                                j++;
                            }

                        }


                        if (osMax > 0)
                        {
                            // The same OSMax expansion as for RxPdo applies: PDO index plus i,
                            // entry indices plus i times OSIndexInc, a numbered name suffix, and
                            // no Sm assignment from the second copy on.
                            IConverterToIEC cToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                            for (int i = 0; i < osMax; i++)
                            {
                                RXTXPDO rxtxPdo = new RXTXPDO();

                                rxtxPdo.Clone(_RXTXPDOs);
                                rxtxPdo.uiIndex = rxtxPdo.uiIndex + (uint)i;
                                rxtxPdo.sName = rxtxPdo.sName + " " + i.ToString();
                                if (i > 0)
                                {
                                    rxtxPdo.iSm = -1;
                                }
                                foreach (XMLPDOENTRY xmlpEntry in rxtxPdo.Entry)
                                {
                                    ushort uiValue;
                                    ConvertHelper.ConvertToUInt16(converterIEC, xmlpEntry.sIndex, out uiValue);
                                    uiValue = (ushort)(uiValue + (i * osOIndexInc));

                                    string stTmpIndex = cToIEC.GetInteger(uiValue, TypeClass.UInt);
                                    xmlpEntry.sIndex = stTmpIndex;
                                    xmlpEntry.sName = xmlpEntry.sName + " " + i.ToString();
                                    if (i > 0)
                                    {
                                        xmlpEntry.sDefault = string.Empty;
                                    }
                                }
                                _deviceItem.txpdo.Add(rxtxPdo);
                            }
                        }
                        else
                        {
                            _deviceItem.txpdo.Add(_RXTXPDOs);

                        }
                    }

                    // A device without a Physics value, or with one not starting with Y or K, is
                    // never registered, even though modules found through its slots may already
                    // have been.
                    if (_deviceItem.sdevicePhys != null)
                    {
                        if (_deviceItem.sdevicePhys != String.Empty)
                        {
                            if ((_deviceItem.sdevicePhys.StartsWith("Y")) || (_deviceItem.sdevicePhys.StartsWith("K")))
                            {
                                // Each HideType revision is padded to eight characters like
                                // RevisionNo and recorded with this device's product code in
                                // _alHideTypes. It hides every device already in _devdescbuilders
                                // with the same code and revision; devices read after this one are
                                // not touched here.
                                XmlNodeList hideTypeNodeList = xmlNodeDevice.SelectNodes("HideType");
                                foreach (XmlNode hideTypeNode in hideTypeNodeList)
                                {
                                    XmlAttribute revisionNumber = hideTypeNode.Attributes["RevisionNo"];
                                    if (revisionNumber != null)
                                    {
                                        string stHide = GetStringValueHex(revisionNumber.Value).PadLeft(8, '0');
                                        KeyValuePair<string, string> tmpKeyValue = new KeyValuePair<string, string>(_deviceItem.sProductCode, stHide);
                                        _alHideTypes.Add(tmpKeyValue);

                                        for (int iBuilder = 0; iBuilder < _devdescbuilders.Count; iBuilder++)
                                        {
                                            ETCDevice etcdevice = _devdescbuilders[iBuilder] as ETCDevice;
                                            if (etcdevice != null)
                                            {
                                                if ((etcdevice.sProductCode == _deviceItem.sProductCode) &&
                                                    (etcdevice.sProductRevisionNo == stHide))
                                                {
                                                    etcdevice.bHide = true;
                                                }
                                            }
                                        }

                                    }
                                }
                                // The device is registered before its safety modules, so each
                                // logical device is added after the device it refers to.
                                AddDeviceDesc(_deviceItem);
                                // Logical devices are built only when the typed device has
                                // Slots.Slot and the typed tree has Descriptions.Modules. Each
                                // module in liSafetyModuleIds is compared by number with the typed
                                // modules, after #X is replaced by 16# in the upper-cased ident
                                // text. Every match with a SafetyParaMapping becomes an
                                // ETCLogicalDevice built from this device and that module.
                                if (_deviceItem.bIsSafety == true)
                                {
                                    if (_deviceItem.descriptionDevice.Slots != null)
                                    {
                                        if (_deviceItem.descriptionDevice.Slots.Slot != null)
                                        {
                                            if (_deviceItem.ethercatInfo.Descriptions.Modules != null)
                                            {
                                                foreach (ModuleType moduleType in _deviceItem.liSafetyModuleIds)
                                                {
                                                    string stValue1 = moduleType.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                                    int iResult1 = 0;
                                                    ConvertHelper.ConvertToInt32(converterIEC, stValue1, out iResult1);
                                                    foreach (PELTELOR.ElreVia.Ethercat.EtherCATInfoClass.EtherCATInfoDescriptionsModule tmpModule in _deviceItem.ethercatInfo.Descriptions.Modules)
                                                    {
                                                        if (tmpModule.Type != null)
                                                        {
                                                            string stValue2 = tmpModule.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                                            int iResult2;
                                                            ConvertHelper.ConvertToInt32(converterIEC, stValue2, out iResult2);
                                                            if (iResult1 == iResult2)
                                                            {
                                                                if (tmpModule.SafetyParaMapping != null)
                                                                {
                                                                    ETCLogicalDevice _logicalDevice = new ETCLogicalDevice(_deviceItem, tmpModule);
                                                                    _deviceItem.liSafetyModule.Add(tmpModule);
                                                                    AddDeviceDesc(_logicalDevice);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the DOM pass are passed on to the caller. Devices and modules
                // already given to AddDeviceDesc are not taken back here.
                throw e;
            }
        }
        #endregion private methods
    }
    #endregion
}
