/*
 * Reads an EtherCAT device description from the device's repository files, picks the device entry
 * whose product code and revision match its connectors, and caches the mailbox, EEPROM, slot,
 * distributed clock and safety mapping data it declares. From that description, or from an EDS
 * file, it builds an object directory of SDOITEMs grouped by index and merges in plugged child
 * modules with slot-shifted indices. It loads and saves SDO and IDN start-up entries as connector
 * host parameters and decodes CoE diagnosis messages. Parsing is lazy and runs once; the load
 * methods copy types and enum texts from the directory, so the directory must be built first for
 * typed values.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;

using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Threading;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;


/// <summary>
/// ETC device support
/// </summary>
namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
	/// XMLFileHelper class
	/// </summary>
	public class XMLFileHelper
    {
        /// <summary>
        /// Setting another device does not reset the parsed description, the flags or the cached
        /// object directory, which keep describing the device that was read first.
        /// </summary>
        public IDeviceObject Device
        {
            get { return _device; }
            set { _device = value; }
        }
        #region Objects and members
        /// <summary>
        /// _device supplies the repository files, the connectors and their host parameter sets;
        /// every file-opening, device-matching, load and save method reads it, so it must be set
        /// for all of them.
        /// </summary>
        private IDeviceObject _device;

        /// <summary>
        /// These two flags are raised just before a stream is opened and lowered right after, so
        /// they stay true only if OpenFileStream threw; from then on the open methods return null
        /// without trying again.
        /// </summary>
        private bool _bXMLFileMissing;
        private bool _bXMLDictFileMissing;
        /// <summary>
        /// uiProductcode and uiRevision cache the identity read from the connectors; both being
        /// zero means not yet read, so DeviceFound reads the connectors again on every call while
        /// they stay zero.
        /// </summary>
        private UInt32 uiProductcode = 0;
        private UInt32 uiRevision = 0;
        /// <summary>
        /// _ethercatdevice holds the parsed description, and ReadDescription does nothing while it
        /// is non-null, which limits parsing to one success per helper. _ethercatmodule is the
        /// module entry whose ident matches the module connector.
        /// </summary>
        private EtherCATInfo _ethercatdevice;
        private EtherCATInfoDescriptionsModule _ethercatmodule;

        /// <summary>
        /// Capability flags filled by ReadDescriptionDevice from the mailbox, EEPROM and
        /// distributed clock sections; they are only ever set, never cleared, so a second matching
        /// device entry can add to them.
        /// </summary>
        private bool _bHasCanOpen;
        private bool _bHasDistributedClock;
        private bool _bHasAssignToPdi;
        private bool _bHasSercos;
        private bool _bHasEoE;
        private bool _bHasDiagHistory;
        private bool _bNeedsEoEIPAddress;
        private bool _bHasFileOverEtherCAT;
        private bool _bHasSdoInfo;
        private bool _bHasVoE;
        /// <summary>
        /// The channel count starts at 1 and the EEPROM size at 2048, and these remain when the
        /// description leaves them out. A ByteSize that fails to parse sets the size to 0, because
        /// TryParse writes 0 on failure.
        /// </summary>
        private int _iNbrQuameVikChannels = 1;
        private UInt32 _uiEEpromSize = 2048;
        /// <summary>
        /// Holds the EEPROM ConfigData bytes as deserialized; the ConfigData property hands out an
        /// empty array instead of null.
        /// </summary>
        private byte[] _byConfigData;
        private bool _bIdentificationReg134;
        /// <summary>
        /// Starts as "YY" and is replaced by the Physics value of each matching device, which may
        /// be null when the attribute is absent.
        /// </summary>
        private string _stPhysics = "YY";
        /// <summary>
        /// Filled only by CreateObjectDirectoryFromXML while it scans the device profiles;
        /// ReadDescription never sets it, so FindMessageText finds no texts before the directory
        /// has been built.
        /// </summary>
        private DiagnosticsType _DiagnosticsType;
        /// <summary>
        /// The object directory: an ArrayList of ArrayLists, one inner list per object index, each
        /// holding the SDOITEMs of that index's subindices. FindItemsInArray relies on the first
        /// item of each inner list carrying the list's index.
        /// </summary>
        private ArrayList _sdoarray;
        /// <summary>
        /// The distributed clock list is cleared and refilled for each matching device, while the
        /// slot data and module PDO group lists are only appended to.
        /// </summary>
        private List<DistributedClockItem> _listDistributedClockSettings = new List<DistributedClockItem>();
        private List<ModulePdoGroup> _liModulePdoGroup = new List<ModulePdoGroup>();
        private SlotsData _slotsData = new SlotsData();
        private List<SlotData> _liSlotData = new List<SlotData>();

        /// <summary>
        /// The EDS path uses these three fields: OpenEdsFile sets the stream and the parsed file,
        /// CloseEdsFile closes the stream, and the missing flag stops further attempts once an open
        /// has failed.
        /// </summary>
        private Stream _stream;
        private CanEdsFile _edsFile;
        private bool _bEDSFileMissing;
        /// <summary>
        /// Stays empty unless the matching device's Info gives a non-empty IdentificationAdo.
        /// </summary>
        private string _stIdentificationAdo = string.Empty;


        //  SDO
        private ArrayList _sdoList = new ArrayList();

        // IDN
        private ArrayList _idnList = new ArrayList();
        // Safety param mapping
        private bool _bHasSafetyParamMapping = false;
        /// <summary>
        /// These describe the last slot module found with a safety parameter mapping: the module,
        /// its own dictionary read as a separate object directory, and the mapped length in whole
        /// bytes.
        /// </summary>
        private EtherCATInfoDescriptionsModule _safetyModule;
        private ArrayList _safetyParams;
        private UInt32 _uiSafetyParamLength;

        #endregion

        #region constructor
        /// <summary>
        /// XMLFileHelper constructor
        /// </summary>
        /// <param name="device"></param>
        public XMLFileHelper(IDeviceObject device)
        {
            // Nothing is read here; the description is loaded on the first call of a member that
            // invokes ReadDescription.
            _device = device;
        }

        /// <summary>
        /// With a parsed description passed in, ReadDescription never opens a file, but _device
        /// stays null, so members that match devices or walk connectors need the device constructor
        /// instead.
        /// </summary>
        public XMLFileHelper(EtherCATInfo ethercatdevice)
        {
            _ethercatdevice = ethercatdevice;
        }
        #endregion
        #region IO methods
        /// <summary>
        /// OpenXMLFile method
        /// </summary>
        public Stream OpenXMLFile()
        {
            // Returns null when there is no device, no device info, no common XML entry, or an
            // earlier open attempt threw. The caller owns the returned stream and must close it.
            Stream rstream = null;
            if (_device != null && _device.DeviceInfo != null)
            {
                IRepositoryFileReference resourceinfo = _device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML];
                if (resourceinfo != null && _bXMLFileMissing == false)
                {
                    // The flag is raised before opening and lowered after it, so if OpenFileStream
                    // throws, the exception leaves it set and every later call skips the file.
                    _bXMLFileMissing = true;
                    rstream = resourceinfo.OpenFileStream();
					_bXMLFileMissing = false;
                }
            }
            return rstream;
        }

        /// <summary>
        /// OpenDictXMLFile method
        /// </summary>
        public Stream OpenDictXMLFile()
        {
            // Same pattern as OpenXMLFile for the separate dictionary file, which is read when a
            // profile names its dictionary by a string instead of embedding it.
            Stream rstream = null;
            if (_device != null && _device.DeviceInfo != null)
            {
                IRepositoryFileReference resourceinfo = _device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML_DICT];
                if (resourceinfo != null && _bXMLDictFileMissing == false)
                {
                    _bXMLDictFileMissing = true;
                    rstream = resourceinfo.OpenFileStream();
					_bXMLDictFileMissing = false;
                }
            }
            return rstream;
        }
		/// <summary>
		/// Decides whether a description device entry is the one configured here by comparing its
		/// product code and revision with the connector values; the device name is compared too,
		/// but a code and revision match alone is enough to return true.
		/// </summary>
		private bool DeviceFound(EtherCATInfoDescriptionsDevice device)
		{
			IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			// When several slave or logical connectors carry these parameters, the last one read
			// wins; a value that fails to convert leaves whatever ConvertToUInt32 writes.
			if(uiProductcode == 0 && uiRevision == 0)
			{
				foreach(IConnector con in _device.Connectors)
				{
					if(con.ModuleType == ETCConstants.SLAVE_TYPE || con.ModuleType == ETCConstants.LOGICAL_TYPE)
					{
						if(con.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE))
						{
							ConvertHelper.ConvertToUInt32(conv, ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE)).Value,
								out uiProductcode);
						}
						if(con.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
						{
							ConvertHelper.ConvertToUInt32(conv, ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE)).Value,
								out uiRevision);
						}
					}
				}
			}

			// Missing codes in the description count as 0. The XML form such as "#x1a" is
			// rewritten to "16#1A" so the IEC converter parses it as hexadecimal.
			String s_ProductCode = "0";
			if (String.IsNullOrEmpty(device.Type.ProductCode) == false)
			{
				s_ProductCode = ConvertToIEC(device.Type.ProductCode);
			}

			String s_RevisionNo = "0";
			if (String.IsNullOrEmpty(device.Type.RevisionNo) == false)
			{
				s_RevisionNo = ConvertToIEC(device.Type.RevisionNo);
			}

			uint ui_ProductCode, ui_RevisionNo;
			ConvertHelper.ConvertToUInt32(conv, s_ProductCode, out ui_ProductCode);
			ConvertHelper.ConvertToUInt32(conv, s_RevisionNo, out ui_RevisionNo);

			// Example: a connector with product code 16#1A and revision 16#2 matches a device
			// whose Type has ProductCode "#x1A" and RevisionNo "#x2", whatever its name.
			if ((device.Name[0].Value == _device.DeviceInfo.Name && uiProductcode == ui_ProductCode&& uiRevision == ui_RevisionNo) ||
				(                                                   uiProductcode == ui_ProductCode && uiRevision == ui_RevisionNo)
				)
			{
				return true;
			}


			// A device that declares HideType entries also matches on any of their revision
			// numbers, keeping its own product code, so one entry covers several revisions.
			if (device.HideType != null)
			{
				foreach (DeviceTypeHideType t in device.HideType)
				{
					if (t.RevisionNo != null)
					{
						s_RevisionNo = ConvertToIEC(t.RevisionNo);
						ConvertHelper.ConvertToUInt32(conv, s_RevisionNo, out ui_RevisionNo);

						if ((device.Name[0].Value == _device.DeviceInfo.Name && uiProductcode == ui_ProductCode && uiRevision == ui_RevisionNo) ||
							(                                                   uiProductcode == ui_ProductCode && uiRevision == ui_RevisionNo )
							)
						{
							return true;
						}
					}
				}
			}


			return false;
		}

        /// <summary>
        /// Reads the separate dictionary file and appends its objects to _sdoarray through
        /// ReadDictionary, so _sdoarray must already exist; CreateObjectDirectoryFromXML creates it
        /// before calling here. Any exception, including a missing file, is swallowed and keeps
        /// whatever was added so far.
        /// </summary>
        internal void ReadDictDescription()
        {
            try
            {
                Stream rstream = OpenDictXMLFile();
                if (rstream != null)
                {
                    XmlTextReader xmlTextReader = new XmlTextReader(rstream);
                    // A null XmlResolver keeps the reader from resolving external entities or DTD
                    // references.
                    xmlTextReader.XmlResolver = null;
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(EtherCATDict));
                    // CanDeserialize checks that the root element fits EtherCATDict; with another
                    // root nothing is read, and the streams are still closed.
                    if (xmlSerializer.CanDeserialize(xmlTextReader))
                    {
                        object Ddevice = xmlSerializer.Deserialize(xmlTextReader);
                        // The dictionary is only read when the file holds a Dictionary element; an
                        // EtherCATDict without one adds nothing.
                        if (Ddevice is EtherCATDict)
                        {
                            EtherCATDict dic = (EtherCATDict)Ddevice;
                            if (dic.Dictionary != null)
                            {
                                ReadDictionary(dic.Dictionary);
                            }
                        }
                    }
                    xmlTextReader.Close();
                    rstream.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Parses the main description once: while _ethercatdevice is null each call tries again,
        /// and once it is set every later call returns at once. Any failure is swallowed, so
        /// callers just see the default flag values.
        /// </summary>
        private void ReadDescription()
        {
            if (_ethercatdevice == null)
            {
                try
                {
                    Stream stream = OpenXMLFile();
                    if (stream != null)
                    {
                        // Comments are skipped and no resolver is used; the same settings are
                        // reused for the rebuilt module document below.
                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.IgnoreComments = true;
                        settings.XmlResolver = null;
                        XmlReader xmlTextReader = XmlReader.Create(stream, settings);
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(EtherCATInfo));
                        // deserialisation with schema
                        if (xmlSerializer.CanDeserialize(xmlTextReader))
                        {
                            // Only an EtherCATInfo root is accepted here; other roots fall through
                            // to the module-file path below.
                            Object Descriptions = xmlSerializer.Deserialize(xmlTextReader);
                            Type typ = Descriptions.GetType();
                            if (Descriptions is EtherCATInfo)
                            {
                                _ethercatdevice = (EtherCATInfo)Descriptions;
                            }
                        }

                        // if no description is given, wrap the modules into a description
                        if (_ethercatdevice == null)
                        {
                            // Module-file path: the reader's remaining content is loaded into a
                            // DOM, the Modules element under the EtherCATModule root is copied
                            // verbatim into a new EtherCATInfo/Descriptions wrapper written to
                            // memory, and that text is deserialized as an EtherCATInfo that has
                            // Modules but no Devices.
                            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                            doc.Load(xmlTextReader);
                            MemoryStream msw = new MemoryStream();

                            XmlTextWriter xmltextwriter = new XmlTextWriter(msw, System.Text.Encoding.UTF8);
                            xmltextwriter.Formatting = Formatting.Indented;
                            xmltextwriter.WriteStartDocument(false);
                            xmltextwriter.WriteStartElement("EtherCATInfo");
                            XmlNode module = doc["EtherCATModule"];

                            xmltextwriter.WriteStartElement("Descriptions");
                            // If there is no EtherCATModule root or no Modules child, the indexer
                            // yields null, the access throws, and the outer catch ends the read
                            // with no description.
                            xmltextwriter.WriteRaw(module["Modules"].OuterXml);

                            xmltextwriter.WriteEndElement();
                            xmltextwriter.WriteEndElement();

                            xmltextwriter.WriteEndDocument();
                            xmltextwriter.Flush();

                            // GetBuffer returns the whole internal buffer, so only the first
                            // Position bytes, the part actually written, are read back.
                            XmlReader xmlModuleReader = XmlReader.Create(new MemoryStream(msw.GetBuffer(), 0, (int)msw.Position), settings);
                            XmlSerializer xmlModuleSerializer = new XmlSerializer(typeof(EtherCATInfo));
                            // deserialisation with schema
                            if (xmlSerializer.CanDeserialize(xmlModuleReader))
                            {
                                Object Descriptions = xmlModuleSerializer.Deserialize(xmlModuleReader);
                                Type typ = Descriptions.GetType();
                                if (Descriptions is EtherCATInfo)
                                {
                                    _ethercatdevice = (EtherCATInfo)Descriptions;
                                }
                            }

                        }


                        if (_ethercatdevice != null && _ethercatdevice.Descriptions != null &&
                            _ethercatdevice.Descriptions.Modules != null)
                        {
                            // The module ident comes from the module connector; with several such
                            // connectors the last one read wins, and with none it stays 0.
                            UInt32 uiModuleIdent = 0;
                            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                            foreach (IConnector connector in _device.Connectors)
                            {
                                if (connector.ModuleType == ETCConstants.MODULE_TYPE && connector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEIDENT))
                                {
                                    ConvertHelper.ConvertToUInt32(converterFromIEC, ((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEIDENT)).Value, out uiModuleIdent);

                                }
                            }
                            // Each module's ident is normalized from "#x" to "16#" before
                            // conversion, so "#x10" and a connector value of 16#10 compare equal.
                            // If several modules match, the last one is kept.
                            foreach (EtherCATInfoDescriptionsModule module in _ethercatdevice.Descriptions.Modules)
                            {
                                if (module.Type != null)
                                {
                                    String stModuleIdent = module.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                    UInt32 uiModuleIdent2;
                                    ConvertHelper.ConvertToUInt32(converterFromIEC, stModuleIdent, out uiModuleIdent2);
                                    if (uiModuleIdent == uiModuleIdent2)
                                    {
                                        _ethercatmodule = module;
                                    }
                                }
                            }
                        }
                        if (_ethercatdevice != null && _ethercatdevice.Descriptions != null && _ethercatdevice.Descriptions.Devices != null)
                        {
                            // Every matching device entry is read, not only the first, so flags
                            // and slot lists can combine entries; CreateObjectDirectoryFromXML, by
                            // contrast, stops at the first match with a profile.
                            foreach (EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
                            {
                                if (DeviceFound(device))
                                {
                                    ReadDescriptionDevice(device);
                                }
                            }
                        }
                        xmlTextReader.Close();
                        stream.Close();

                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Copies one matching device entry into the helper's fields in a fixed order: safety
        /// mapping of its slot modules, identification, slot limits and per-slot data, module PDO
        /// groups, mailbox protocols, EEPROM data, and distributed clock operation modes.
        /// </summary>
        internal void ReadDescriptionDevice(EtherCATInfoDescriptionsDevice device)
        {
            if (device.Slots != null && device.Slots.Slot != null)
            {
                foreach (EtherCATInfoClass.SlotType slotType in device.Slots.Slot)
                {
                    if (slotType.Items != null)
                    {
                        for (int i = 0; i < slotType.Items.Length; i++)
                        {
                            // Each ModuleIdent item of a slot names a module that can be plugged
                            // there; the ident is normalized and looked up among the description's
                            // modules.
                            if (slotType.Items[i] is SlotTypeModuleIdent)
                            {
                                IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                                string sminstances = (slotType.Items[i] as SlotTypeModuleIdent).Value.ToUpperInvariant().Replace("#X", "16#");
                                uint module_ident_value = 0;
                                ConvertHelper.ConvertToUInt32(converterFromIEC, sminstances, out module_ident_value);
                                if (_ethercatdevice.Descriptions.Modules != null)
                                {
                                    foreach (EtherCATInfoDescriptionsModule module in _ethercatdevice.Descriptions.Modules)
                                    {
                                        if (module.Type != null)
                                        {
                                            String stModuleIdent = module.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                            UInt32 uiModuleIdent2;
                                            ConvertHelper.ConvertToUInt32(converterFromIEC, stModuleIdent, out uiModuleIdent2);
                                            if (module_ident_value == uiModuleIdent2)
                                            {
                                                // Only modules with a safety parameter mapping are
                                                // processed; if several slots reference such
                                                // modules, the later one replaces the safety module,
                                                // parameters and length.
                                                if (module.SafetyParaMapping != null)
                                                {
                                                    _safetyModule = module;
                                                    if (_safetyModule.Profile != null && _safetyModule.Profile.Item != null && module.Profile.Item is DictionaryType)
                                                    {
                                                        // ReadDictionary always appends to _sdoarray, so the
                                                        // field is swapped for a fresh list while the module
                                                        // dictionary is read, and the finally block restores
                                                        // the device's own directory even when reading
                                                        // throws.
                                                        ArrayList oldsdotable = _sdoarray;
                                                        try
                                                        {
                                                            _sdoarray = new ArrayList();
                                                            DictionaryType dict = (DictionaryType)_safetyModule.Profile.Item;
                                                            ReadDictionary(dict);
                                                            _safetyParams = _sdoarray;
                                                        }
                                                        finally
                                                        {
                                                            _sdoarray = oldsdotable;
                                                        }
                                                    }

                                                    // Mapping entries are laid out back to back: each
                                                    // counted entry takes BitLen bits from the running
                                                    // offset, and every dictionary item with its index
                                                    // and subindex records that range. Example: entries
                                                    // of 8 and 16 bits give bits 0..7 and 8..23.
                                                    int iBitOffset = 0;
                                                    if (_safetyModule.SafetyParaMapping != null)
                                                    {
                                                        foreach (PdoType pdoMap in _safetyModule.SafetyParaMapping)
                                                        {
                                                            foreach (PdoTypeEntry entry in pdoMap.Entry)
                                                            {
                                                                UInt32 index = 0;
                                                                UInt16 subindex = 0;

                                                                // A missing SubIndex leaves subindex 0, so such an
                                                                // entry matches the object's subindex 0 item.
                                                                String stIndex = ConvertToIEC(entry.Index.Value);
                                                                ConvertHelper.ConvertToUInt32(converterFromIEC, stIndex, out index);

                                                                if (String.IsNullOrEmpty(entry.SubIndex) == false)
                                                                {
                                                                    string stSubIndex = ConvertToIEC(entry.SubIndex);
                                                                    ConvertHelper.ConvertToUInt16(converterFromIEC, stSubIndex, out subindex);
                                                                }

                                                                // Entries at 0x9000 or above are neither matched nor
                                                                // counted, and no entry is counted while
                                                                // _safetyParams is null, so those take up no bits in
                                                                // the offset.
                                                                if (index < 0x9000 && _safetyParams != null)
                                                                {
                                                                    for (int L = 0; L < _safetyParams.Count; L++)
                                                                    {
                                                                        ArrayList sdoItems = _safetyParams[L] as ArrayList;
                                                                        // Each inner list is one object index; every item
                                                                        // with the same index and subindex is marked, and
                                                                        // any mark sets _bHasSafetyParamMapping.
                                                                        foreach (SDOITEM item in sdoItems)
                                                                        {
                                                                            if (item.uiIndex == index && item.usSubIndex == subindex)
                                                                            {
                                                                                item.uiStartBit = (uint)iBitOffset;
                                                                                item.uiEndBit = (uint)(iBitOffset + entry.BitLen - 1);
                                                                                item.bIsSafetyMapping = true;
                                                                                _bHasSafetyParamMapping = true;
                                                                            }
                                                                        }
                                                                    }
                                                                    iBitOffset += entry.BitLen;
                                                                }

                                                            }
                                                        }
                                                    }
                                                    // The length is rounded up to whole bytes: 24 bits
                                                    // give (24 + 7) / 8 = 3, and 25 bits give 4.
                                                    _uiSafetyParamLength = (uint)((iBitOffset + 7) / 8);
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

            // Only the distributed clock list is cleared here; slot data and PDO groups keep
            // growing when several devices match.
            _listDistributedClockSettings.Clear();
            _stPhysics = device.Physics;

            if (device.Info != null)
            {
                // Reg134 is copied only when the attribute was present, so an absent attribute
                // keeps the earlier value, false unless set before.
                if (device.Info.IdentificationReg134Specified == true)
                {
                    _bIdentificationReg134 = device.Info.IdentificationReg134;
                }
                if (String.IsNullOrEmpty(device.Info.IdentificationAdo) == false)
                {
                    _stIdentificationAdo = device.Info.IdentificationAdo;
                }
            }
            // Slot limits may be decimal or "#x" hex; GetHexValue returns false for missing or
            // unparsable text, and the field then keeps its value.
            if (device.Slots != null)
            {
                UInt32 uiTemp;
                if (GetHexValue(device.Slots.MaxSlotCount, out uiTemp) == true)
                {
                    _slotsData.uiMaxSlotCount = uiTemp;
                }
                if (GetHexValue(device.Slots.MaxSlotGroupCount, out uiTemp) == true)
                {
                    _slotsData.uiMaxSlotGroupCount = uiTemp;
                }
                if (GetHexValue(device.Slots.SlotPdoIncrement, out uiTemp) == true)
                {
                    _slotsData.uiSlotPdoIncrement = uiTemp;
                }
                if (GetHexValue(device.Slots.SlotGroupPdoIncrement, out uiTemp) == true)
                {
                    _slotsData.uiSlotGroupPdoIncrement = uiTemp;
                }
                if (GetHexValue(device.Slots.SlotIndexIncrement, out uiTemp) == true)
                {
                    _slotsData.uiSlotIndexIncrement = uiTemp;
                }
                if (GetHexValue(device.Slots.SlotGroupIndexIncrement, out uiTemp) == true)
                {
                    _slotsData.uiSlotGroupIndexIncrement = uiTemp;
                }

                if (device.Slots.Slot != null)
                {
                    foreach (EtherCATInfoClass.SlotType slot in device.Slots.Slot)
                    {
                        // Each slot starts from the device-wide increments and overrides only
                        // those it declares itself, so a slot's own "#x10" replaces the device
                        // value for that slot alone.
                        SlotData slotData = new SlotData();
                        slotData.uiSlotPdoIncrement = _slotsData.uiSlotPdoIncrement;
                        slotData.uiSlotGroupPdoIncrement = _slotsData.uiSlotGroupPdoIncrement;
                        slotData.uiSlotIndexIncrement = _slotsData.uiSlotIndexIncrement;
                        slotData.uiSlotGroupIndexIncrement = _slotsData.uiSlotGroupIndexIncrement;

                        if (GetHexValue(slot.MinInstances, out uiTemp) == true)
                        {
                            slotData.uiMinInstances = uiTemp;
                        }
                        if (GetHexValue(slot.MaxInstances, out uiTemp) == true)
                        {
                            slotData.uiMaxInstances = uiTemp;
                        }
                        if (GetHexValue(slot.SlotPdoIncrement, out uiTemp) == true)
                        {
                            slotData.uiSlotPdoIncrement = uiTemp;
                        }
                        if (GetHexValue(slot.SlotGroupPdoIncrement, out uiTemp) == true)
                        {
                            slotData.uiSlotGroupPdoIncrement = uiTemp;
                        }
                        if (GetHexValue(slot.SlotIndexIncrement, out uiTemp) == true)
                        {
                            slotData.uiSlotIndexIncrement = uiTemp;
                        }
                        if (GetHexValue(slot.SlotGroupIndexIncrement, out uiTemp) == true)
                        {
                            slotData.uiSlotGroupIndexIncrement = uiTemp;
                        }
                        // A slot without a parsable SlotGroup keeps SlotData's own default;
                        // CreateObjectDirectoryFromXML treats 0xffffffff as no group and uses this
                        // list by position, one entry per module slot.
                        if (GetHexValue(slot.SlotGroup, out uiTemp) == true)
                        {
                            slotData.uiSlotGroup = uiTemp;
                        }
                        _liSlotData.Add(slotData);
                    }
                }
                if (device.Slots.ModulePdoGroup != null)
                {
                    foreach (DeviceTypeSlotsModulePdoGroup modPdoGroup in device.Slots.ModulePdoGroup)
                    {
                        ModulePdoGroup modPdoGr = new ModulePdoGroup();
                        // The alignment is copied only when specified; RxPdo and TxPdo are parsed
                        // as signed values and truncated to 16 bits, so "#x1600" becomes 0x1600.
                        if (modPdoGroup.AlignmentSpecified)
                        {
                            modPdoGr.uiAlignment = (uint)modPdoGroup.Alignment;
                        }
                        int iSDOMask;
                        if (GetHexValue(modPdoGroup.RxPdo, out iSDOMask) == true)
                        {
                            modPdoGr.usRxPdo = (ushort)iSDOMask;
                        }
                        if (GetHexValue(modPdoGroup.TxPdo, out iSDOMask) == true)
                        {
                            modPdoGr.usTxPdo = (ushort)iSDOMask;
                        }
                        _liModulePdoGroup.Add(modPdoGr);
                    }
                }
            }

            // Each mailbox protocol present sets its flag; CoE also copies SdoInfo and DiagHistory
            // when they are specified, and the QuameVik element sets _bHasSercos and the channel
            // count.
            if (device.Mailbox != null)
            {
                if (device.Mailbox.CoE != null)
                {
                    _bHasCanOpen = true;
                    if (device.Mailbox.CoE.SdoInfoSpecified)
                    {
                        _bHasSdoInfo = device.Mailbox.CoE.SdoInfo;
                    }
                    if (device.Mailbox.CoE.DiagHistorySpecified)
                    {
                        _bHasDiagHistory = device.Mailbox.CoE.DiagHistory;
                    }

                }
                if (device.Mailbox.QuameVik != null)
                {
                    _bHasSercos = true;
                    // ChannelCount is taken as is; NbrSercosChannels turns zero or a negative
                    // count into 1.
                    _iNbrQuameVikChannels = device.Mailbox.QuameVik.ChannelCount;
                }
                if (device.Mailbox.FoE != null)
                {
                    _bHasFileOverEtherCAT = true;
                }
                if (device.Mailbox.EoE != null)
                {
                    _bHasEoE = true;
                    // EoE asks for an IP address only when the IP attribute is true.
                    if (device.Mailbox.EoE.IP == true)
                    {
                        _bNeedsEoEIPAddress = true;
                    }
                }
                if (device.Mailbox.VoE != null)
                {
                    _bHasVoE = true;
                }
            }

            // Items and ItemsElementName are parallel arrays: the element name at position i tells
            // whether Items[i] is a byte size or config data; other element kinds are ignored.
            if (device.Eeprom != null)
            {
                for (int i = 0; i < device.Eeprom.Items.Length; i++)
                {
                    switch (device.Eeprom.ItemsElementName[i])
                    {
                        case ItemsChoiceType2.ByteSize:
                            // Parsing uses plain decimal, so "2048" is taken, while "#x800" fails
                            // and sets the size to 0.
                            UInt32.TryParse(device.Eeprom.Items[i].ToString(), out _uiEEpromSize);
                            break;
                        case ItemsChoiceType2.ConfigData:
                            _byConfigData = device.Eeprom.Items[i] as byte[];
                            break;
                    }
                }
                if (device.Eeprom.AssignToPdiSpecified)
                {
                    _bHasAssignToPdi = device.Eeprom.AssignToPdi;
                }
            }
            // Each OpMode becomes one DistributedClockItem with name, description, sync cycle and
            // shift times, activation bits and per-sync-manager PDO data; a Factor is copied only
            // when specified, and the matching bool records that it was.
            if (device.Dc != null)
            {
                _bHasDistributedClock = true;
                foreach (DeviceTypeDCOpMode dcOpMode in device.Dc.OpMode)
                {
                    DistributedClockItem dcitem = new DistributedClockItem();
                    if (dcOpMode.Name != null)
                    {
                        dcitem.stName = dcOpMode.Name;
                    }
                    if (dcOpMode.Desc != null)
                    {
                        dcitem.stDescription = dcOpMode.Desc;
                    }
                    if (dcOpMode.CycleTimeSync0 != null)
                    {
                        if (dcOpMode.CycleTimeSync0.FactorSpecified == true)
                        {
                            dcitem.iCycleTimeSync0Factor = dcOpMode.CycleTimeSync0.Factor;
                            dcitem.bSync0FactorSpecified = true;
                        }
                        dcitem.iSync0Factor = dcOpMode.CycleTimeSync0.Value;
                    }
                    if (dcOpMode.CycleTimeSync1 != null)
                    {
                        if (dcOpMode.CycleTimeSync1.FactorSpecified == true)
                        {
                            dcitem.iCycleTimeSync1Factor = dcOpMode.CycleTimeSync1.Factor;
                            dcitem.bSync1FactorSpecified = true;
                        }
                        dcitem.iSync1Factor = dcOpMode.CycleTimeSync1.Value;
                    }
                    if (dcOpMode.ShiftTimeSync0 != null)
                    {
                        if (dcOpMode.ShiftTimeSync0.FactorSpecified == true)
                        {
                            dcitem.iShiftTimeSync0Factor = dcOpMode.ShiftTimeSync0.Factor;
                            dcitem.bShiftTime0FactorSpecified = true;
                        }
                        dcitem.iShiftTimeSync0 = dcOpMode.ShiftTimeSync0.Value;
                    }
                    if (dcOpMode.ShiftTimeSync1 != null)
                    {
                        if (dcOpMode.ShiftTimeSync1.FactorSpecified == true)
                        {
                            dcitem.iShiftTimeSync1Factor = dcOpMode.ShiftTimeSync1.Factor;
                            dcitem.bShiftTime1FactorSpecified = true;
                        }
                        dcitem.iShiftTimeSync1 = dcOpMode.ShiftTimeSync1.Value;
                    }
                    if (dcOpMode.AssignActivate != null)
                    {
                        // AssignActivate is split into three flags and the low byte. Example:
                        // "#x0300" becomes 16#0300 = 0x300, so the DC bit 0x100 and the Sync0 bit
                        // 0x200 are set, Sync1 (0x400) is not, and the cyclic unit control byte is
                        // 0x00.
                        string sactive = ConvertToIEC(dcOpMode.AssignActivate);
                        uint ui_active = 0;
                        ConvertHelper.ConvertToUInt32(APEnvironment.LanguageModelMgr.GetConverterFromIEC(),
                            sactive, out ui_active);

                        dcitem.bDCEnabled = (ui_active & 0x100) != 0;
                        dcitem.bSync0Enabled = (ui_active & 0x200) != 0;
                        dcitem.bSync1Enabled = (ui_active & 0x400) != 0;
                        dcitem.byCyclicUnitControl = (byte)(ui_active & 0xFF);

                    }
                    // For each sync manager, every listed PDO number is parsed and given the
                    // oversampling limits of the PDO with that index; an unparsable number becomes
                    // 0.
                    if (dcOpMode.Sm != null)
                    {
                        foreach (DeviceTypeDCOpModeSM deviceSm in dcOpMode.Sm)
                        {
                            DistributedClockSm dcSM = new DistributedClockSm();
                            dcSM.iNumber = deviceSm.No;
                            if (deviceSm.Pdo != null)
                            {
                                foreach (DeviceTypeDCOpModeSMPdo deviceSmPdo in deviceSm.Pdo)
                                {
                                    DistributedClockSmPdo dcSmPdo = new DistributedClockSmPdo();
                                    int iPDO = 0;
                                    GetHexValue(deviceSmPdo.Value, out iPDO);
                                    dcSmPdo.iPdo = iPDO;
                                    // Tx PDOs are searched first and Rx PDOs second, so if both
                                    // lists contain the index, the Rx limits overwrite the Tx
                                    // ones.
                                    FindRxTxForSm(dcSmPdo, device.TxPdo);
                                    FindRxTxForSm(dcSmPdo, device.RxPdo);

                                    if (deviceSmPdo.OSFacSpecified == true)
                                    {
                                        dcSmPdo.iPdoOsFac = deviceSmPdo.OSFac;
                                    }

                                    dcSM.liSmPdo.Add(dcSmPdo);
                                }
                            }
                            dcitem.liSm.Add(dcSM);
                        }
                    }
                    _listDistributedClockSettings.Add(dcitem);
                }
            }
        }

        /// <summary>
        /// Copies OSMin and OSMax from every PDO whose index parses to smPdo.iPdo; later matches
        /// overwrite earlier ones, and unspecified limits leave the current values.
        /// </summary>
        private void FindRxTxForSm(DistributedClockSmPdo smPdo, PdoType[] RxTxPdo)
        {
            if (RxTxPdo != null)
            {
                foreach (PdoType pdo in RxTxPdo)
                {
                    if (pdo.Index != null)
                    {
                        int iPdo = 0;
                        GetHexValue(pdo.Index.Value, out iPdo);
                        if (iPdo == smPdo.iPdo)
                        {
                            if (pdo.OSMinSpecified == true)
                            {
                                smPdo.iPdoOsMin = pdo.OSMin;
                            }
                            if (pdo.OSMaxSpecified == true)
                            {
                                smPdo.iPdoOsMax = pdo.OSMax;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uppercases, then rewrites the description's hex notation into IEC literal syntax: "#x1a"
        /// becomes "16#1A", while decimal text like "10" passes through. A null argument throws on
        /// ToUpperInvariant.
        /// </summary>
        internal static String ConvertToIEC(String stValue)
        {
            stValue = stValue.ToUpperInvariant().Replace("#X", "16#");
            return stValue;
        }

        /// <summary>
        /// Parses "#x" hex or plain decimal. Example: "#x1A" drops "#X" and parses "1A" as hex,
        /// giving 26; "26" parses as decimal 26; "#xFFFFFFFF" gives -1 in Int32. Null or empty
        /// returns false with 0.
        /// </summary>
        internal static bool GetHexValue(String stValue, out Int32 iValue)
        {
            iValue = 0;

            if (String.IsNullOrEmpty(stValue) == false)
            {
                stValue = stValue.ToUpperInvariant();
                if (stValue.Contains("#X"))
                {

                    stValue = stValue.Replace("#X", "");
                    return Int32.TryParse(stValue, System.Globalization.NumberStyles.HexNumber, null, out iValue);
                }
                else
                {
                    return Int32.TryParse(stValue, out iValue);
                }
            }
            return false;
        }

        /// <summary>
        /// Unsigned twin of the method above: "#xFFFFFFFF" gives 4294967295, while a decimal "-1"
        /// fails and returns false with 0.
        /// </summary>
        internal static bool GetHexValue(String stValue, out UInt32 uiValue)
        {

            uiValue = 0;

            if (String.IsNullOrEmpty(stValue) == false)
            {
                stValue = stValue.ToUpperInvariant();
                if (stValue.Contains("#X"))
                {

                    stValue = stValue.Replace("#X", "");
                    return UInt32.TryParse(stValue, System.Globalization.NumberStyles.HexNumber, null, out uiValue);
                }
                else
                {

                    return UInt32.TryParse(stValue, out uiValue);
                }
            }
            return false;
        }
        /// <summary>
        /// Like most capability getters, this triggers ReadDescription first, so the first call may
        /// parse the file.
        /// </summary>
        public bool HasCanOpen()
        {
            ReadDescription();
            return _bHasCanOpen;
        }
        /// <summary>
        /// Calling ReadDescription here only ensures parsing; the value itself appears once
        /// CreateObjectDirectoryFromXML has scanned the profiles.
        /// </summary>
        public DiagnosticsType DiagnosticsType
        {
            get
            {
                ReadDescription();
                return _DiagnosticsType;
            }
        }

        public bool HasSercos()
        {
            ReadDescription();
            return _bHasSercos;
        }
        public bool HasEoE()
        {
            ReadDescription();
            return _bHasEoE;
        }

        public bool HasDiagHistory()
        {
            ReadDescription();
            return _bHasDiagHistory;
        }

        public bool NeedsEoEIPAddress()
        {
            ReadDescription();
            return _bNeedsEoEIPAddress;
        }

        /// <summary>
        /// The channel count is at least 1 when QuameVik is present and 0 otherwise. This getter does
        /// not call ReadDescription, so it reflects only a description that has already been read.
        /// </summary>
        public int NbrSercosChannels
        {
            get
            {
                if (_bHasSercos)
                {
                    if (_iNbrQuameVikChannels > 0)
                    {
                        return _iNbrQuameVikChannels;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// This and IdentificationAdo, EEpromSize and DistributedClockSettings return stored values
        /// without parsing; they reflect only a description that some parsing member has already
        /// read.
        /// </summary>
        public bool HasIdentificationReg134
        {
            get
            {
                return _bIdentificationReg134;
            }
        }
        public string IdentificationAdo
        {
            get
            {
                return _stIdentificationAdo;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so changes by the caller affect this helper; without
        /// ConfigData a new empty array is returned.
        /// </summary>
        public byte[] ConfigData
        {
            get
            {
                if (_byConfigData != null)
                {
                    return _byConfigData;
                }
                else
                {
                    return new byte[0];
                }
            }
        }

        /// <summary>
        /// HasFoE and HasVoE skip ReadDescription, so they return false until some other member has
        /// parsed the description.
        /// </summary>
        public bool HasFoE()
        {
            return _bHasFileOverEtherCAT;
        }

        public bool HasVoE()
        {
            return _bHasVoE;
        }

        public bool AssignToPdi()
        {
            ReadDescription();
            return _bHasAssignToPdi;
        }

        public bool HasSdoInfo()
        {
            ReadDescription();
            return _bHasSdoInfo;
        }

        public bool HasDistributedClock()
        {
            ReadDescription();
            return _bHasDistributedClock;
        }

        public UInt32 EEpromSize
        {
            get
            {
                return _uiEEpromSize;
            }
        }

        public List<DistributedClockItem> DistributedClockSettings
        {
            get
            {
                return _listDistributedClockSettings;
            }
        }

        /// <summary>
        /// Triggers parsing and tests whether any module PDO group was collected; groups from every
        /// matching device count.
        /// </summary>
        public bool HasModulePdoGroup()
        {
            ReadDescription();
            if (_liModulePdoGroup.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The PDO group, slots data and slot data getters return the live collections without
        /// parsing; they are filled only after ReadDescription has run.
        /// </summary>
        public List<ModulePdoGroup> ModulePdoGroup
        {
            get
            {
                return _liModulePdoGroup;
            }
        }

        public SlotsData SlotsData
        {
            get
            {
                return _slotsData;
            }
        }

        public List<SlotData> SlotData
        {
            get
            {
                return _liSlotData;
            }
        }
        /// <summary>
        /// Lets callers read or replace the object directory; a non-empty list set here makes
        /// CreateObjectDirectoryFromXML return it without parsing.
        /// </summary>
        internal ArrayList SdoArray
        {
            get { return _sdoarray; }
            set { _sdoarray = value; }
        }

        /// <summary>
        /// Linear search for the inner list whose first item has the given index, or null when none
        /// exists. _sdoarray must be non-null, and empty inner lists are skipped.
        /// </summary>
        private ArrayList FindItemsInArray(UInt32 uiIndex)
        {
            for (int i = 0; i < _sdoarray.Count; i++)
            {
                ArrayList elements = (ArrayList)_sdoarray[i];
                if (elements.Count > 0 && ((SDOITEM)elements[0]).uiIndex == uiIndex)
                {
                    return elements;
                }
            }
            return null;
        }

        /// <summary>
        /// Groups items by object index: the item is appended to its index's list, which is created
        /// and added to _sdoarray on first use, so list order follows the first appearance of each
        /// index.
        /// </summary>
        private void AddSDOItem(SDOITEM item)
        {
            ArrayList elements = FindItemsInArray(item.uiIndex);
            if (elements == null)
            {
                elements = new ArrayList();
                _sdoarray.Add(elements);
            }
            elements.Add(item);
        }

        /// <summary>
        /// Turns a hex string of little-endian bytes into an IEC hex literal by reversing its
        /// two-character pairs. Example: "3412" gives "16#1234". An odd length makes Substring
        /// throw on the last character.
        /// </summary>
        private String GetDefaultValue(String stDefaultValue)
        {
            String stDefault = "16#";
            String stTemp = "";
            for (int i = 0; i < stDefaultValue.Length; i += 2)
            {
                stTemp = stDefaultValue.Substring(i, 2) + stTemp;
            }
            stDefault = stDefault + stTemp;
            return stDefault;
        }
        /// <summary>
        /// String types get one character per byte, so bytes 0x41 0x42 give "AB"; other types
        /// become a two-digit lowercase hex pair per byte, reversed by GetDefaultValue, so 0x34
        /// 0x12 give "16#1234".
        /// </summary>
        private void GetDefaultData(byte[] byDataArray, SDOITEM item)
        {
            String stDefault = String.Empty;

            // item.sDataType must already be set, since the string test reads it.
            if (item.sDataType.ToUpperInvariant().Contains("STRING"))
            {
                foreach (byte by in byDataArray)
                {
                    stDefault += ((char)by).ToString();
                }
                item.sDefault = stDefault;
            }
            else
            {
                foreach (byte by in byDataArray)
                {
                    stDefault += by.ToString("x").PadLeft(2, '0');
                }
                item.sDefault = GetDefaultValue(stDefault);
            }
        }

        /// <summary>
        /// Walks the object's Info items using the parallel ItemsElementName array for their kind.
        /// DefaultData and DefaultValue set item.sDefault and report bHasDefault, and a later
        /// default overwrites an earlier one.
        /// </summary>
        private void GetObjectInfoType(object[] items, ItemsChoiceType1[] ItemInfo, SDOITEM item, out bool bHasDefault)
        {
            bHasDefault = false;
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    // ItemInfo must be at least as long as items, as both are indexed by the same
                    // position.
                    ItemsChoiceType1 iType = ItemInfo[i];
                    switch (iType)
                    {
                        case ItemsChoiceType1.DefaultData:
                            {
                                byte[] byDataArray = (byte[])items[i];
                                GetDefaultData(byDataArray, item);
                                bHasDefault = true;
                                break;
                            }
                        // A SubItem whose name equals the item's name is searched recursively; a
                        // default found there is applied to the item but does not set bHasDefault.
                        case ItemsChoiceType1.SubItem:
                            {
                                ObjectInfoTypeSubItem subItem = (ObjectInfoTypeSubItem)items[i];
                                if (subItem.Name == item.sName)
                                {
                                    if (subItem.Info != null)
                                    {
                                        bool subItemHasDefault = false;
                                        GetObjectInfoType(subItem.Info.Items, subItem.Info.ItemsElementName, item, out subItemHasDefault);
                                    }
                                }
                                break;
                            }
                        case ItemsChoiceType1.DefaultValue:
                            {
                                // A DefaultValue such as "#x0A" is stored as "16#0A".
                                item.sDefault = (String)items[i];
                                item.sDefault = ConvertToIEC(item.sDefault);
                                bHasDefault = true;
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Overload for a sub-item type's own info items; a string DefaultValue or byte DefaultData
        /// sets sDefault, and a later one overwrites an earlier one.
        /// </summary>
        private void GetObjectInfoType(object[] items, ItemsChoiceType[] ItemInfo, SDOITEM item)
        {
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ItemsChoiceType iType = ItemInfo[i];
                    switch (iType)
                    {
                        case ItemsChoiceType.DefaultValue:
                            {
                                if (items[i] is String)
                                {
                                    item.sDefault = (String)items[i];
                                    item.sDefault = ConvertToIEC(item.sDefault);
                                }
                                break;
                            }
                        case ItemsChoiceType.MinValue:
                            {
                                if (items[i] is String)
                                {
                                    ConvertToIEC((String)items[i]);
                                }
                                break;
                            }
                        case ItemsChoiceType.MaxValue:
                            {
                                if (items[i] is String)
                                {
                                    ConvertToIEC((String)items[i]);
                                }
                                break;
                            }
                        case ItemsChoiceType.DefaultData:
                            {
                                byte[] byDataArray = (byte[])items[i];
                                GetDefaultData(byDataArray, item);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the object directory once and caches it: a non-empty _sdoarray is returned at
        /// once. Otherwise the description is parsed, the first matching device profile and the
        /// matched module profile are read into a fresh list, and plugged child modules are merged
        /// in.
        /// </summary>
        public ArrayList CreateObjectDirectoryFromXML()
        {
            if (_sdoarray != null && _sdoarray.Count > 0)
            {
                return _sdoarray;
            }
            ReadDescription();

            // The field is replaced before reading. On an exception the method returns null, but
            // items already added stay in _sdoarray, and if there are any a later call returns
            // them.
            _sdoarray = new ArrayList();
            try
            {
                if (_ethercatdevice != null && _ethercatdevice.Descriptions != null &&
                    _ethercatdevice.Descriptions.Devices != null)
                {
                    foreach (EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
                    {
                        if (DeviceFound(device) && device.Profile != null)
                        {
                            foreach (DeviceTypeProfile profile in device.Profile)
                            {
                                if (profile.Items1 != null)
                                {
                                    foreach (Object pr in profile.Items1)
                                    {
                                        // The profile's diagnostics definition is kept for
                                        // FindMessageText; with several, the last one wins.
                                        if (pr is DiagnosticsType)
                                        {
                                            _DiagnosticsType = pr as DiagnosticsType;
                                        }
                                    }
                                }
                                // A string Item refers to the separate dictionary file read by
                                // ReadDictDescription; an embedded DictionaryType is read
                                // directly.
                                if (profile.Item is string)
                                {
                                    ReadDictDescription();
                                }
                                if (profile.Item is DictionaryType)
                                {
                                    DictionaryType dict = (DictionaryType)profile.Item;
                                    ReadDictionary(dict);
                                }
                            }
                            // Only the first matching device that has profiles is read into the
                            // directory.
                            break;
                        }
                    }
                }
                // The module entry matched by ident adds its own dictionary to the same list,
                // after the device's objects.
                if (_ethercatmodule != null && _ethercatmodule.Profile != null)
                {
                    if (_ethercatmodule.Profile.Item is string)
                    {
                        ReadDictDescription();
                    }
                    if (_ethercatmodule.Profile.Item is DictionaryType)
                    {
                        DictionaryType dict = _ethercatmodule.Profile.Item as DictionaryType;
                        ReadDictionary(dict);
                    }
                }
            }
            catch
            {
                return null;
            }

            // Child merging runs when the description has module PDO groups or slots.
            // HasModulePdoGroup calls ReadDescription, which parses again only if no description
            // was produced earlier.
            if (HasModulePdoGroup() || _liSlotData.Count > 0)
            {

                // SlotNumber is the slot group of the current module; ModuleNumber counts every
                // module position, empty ones included, and indexes _liSlotData; uiModuleNumber
                // counts only plugged modules.
                UInt32 SlotNumber = 0;
                UInt32 ModuleNumber = 0;
                UInt32 maxSlotGroup = 0;
                // The highest slot group other than 0xffffffff sizes SlotModuleCount, which counts
                // plugged modules per group. Example: groups 0, 2 and 0xffffffff give three
                // counters.
                foreach (SlotData s in _liSlotData)
                {
                    if (s.uiSlotGroup > maxSlotGroup && s.uiSlotGroup != 0xffffffff)
                    {
                        maxSlotGroup = s.uiSlotGroup;
                    }
                }
                UInt32[] SlotModuleCount = new uint[maxSlotGroup + 1];
                bool bHasSlotGroup = false;
                UInt32 uiModuleNumber = 0;
                foreach (IConnector con in _device.Connectors)
                {
                    if (con.ConnectorRole == ConnectorRole.Parent)
                    {
                        foreach (IAdapter adapter in con.Adapters)
                        {
                            foreach (Guid guid in adapter.Modules)
                            {
                                // Empty positions are skipped for counting and merging but still
                                // advance ModuleNumber at the end of the loop.
                                if (guid != Guid.Empty)
                                {
                                    uiModuleNumber++;
                                    // The group of the current module is looked up first, and
                                    // then the counter of that group is increased.
                                    if (_liSlotData.Count > ModuleNumber)
                                    {
                                        // A slot whose group is 0xffffffff leaves SlotNumber at
                                        // the previous module's group, or 0 for the first; once
                                        // any slot has a group, bHasSlotGroup stays true for the
                                        // rest.
                                        if (_liSlotData[(int)ModuleNumber].uiSlotGroup != 0xffffffff)
                                        {
                                            SlotNumber = _liSlotData[(int)ModuleNumber].uiSlotGroup;
                                            bHasSlotGroup = true;
                                        }
                                    }
                                    // The counter is raised before the child is merged, so the
                                    // first module of a group has count 1 and adds 0 to its
                                    // indices.
                                    SlotModuleCount[SlotNumber]++;

                                    // The child gets its own helper, so its directory comes from
                                    // its own description and is cached there, not here.
                                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_device.MetaObject.ProjectHandle, guid);
                                    if (mo != null && mo.Object is IDeviceObject)
                                    {
                                        XMLFileHelper xmlh = new XMLFileHelper(mo.Object as IDeviceObject);
                                        ArrayList newarray = xmlh.CreateObjectDirectoryFromXML();

                                        // Each child index list is merged: items depending on the
                                        // slot or slot group get their index shifted in place,
                                        // then join an existing list with the same index unless
                                        // that subindex is already present.
                                        foreach (ArrayList elements in newarray)
                                        {
                                            bool bFound = false;
                                            bool bHasSlot = false;
                                            bool bHasSlotGroupEntry = false;
                                            // The dependency flags are set per list and stay set,
                                            // so once one item of a list depends on the slot, the
                                            // items after it in that list are shifted as well.
                                            foreach (SDOITEM child in elements)
                                            {
                                                if (child.bDependsOnSlot)
                                                {
                                                    bHasSlot = true;
                                                }
                                                if (child.bDependsOnSlotGroup)
                                                {
                                                    bHasSlotGroupEntry = true;
                                                }
                                                if (bHasSlotGroup)
                                                {
                                                    if (bHasSlotGroupEntry)
                                                    {
                                                        // Indices outside 0x1600..0x1BFF use the index
                                                        // increment and those inside use the PDO increment.
                                                        // Example: slot group 1, group index increment 0x100
                                                        // and the second module of that group move 0x6000 to
                                                        // 0x6000 + 0x100 + 1 = 0x6101.
                                                        if (child.uiIndex > 0x1BFF || child.uiIndex < 0x1600)
                                                        {
                                                            child.uiIndex += (SlotNumber * _slotsData.uiSlotGroupIndexIncrement) + SlotModuleCount[SlotNumber] - 1;
                                                        }
                                                        else
                                                        {
                                                            child.uiIndex += (SlotNumber * _slotsData.uiSlotGroupPdoIncrement) + SlotModuleCount[SlotNumber] - 1;
                                                        }
                                                    }
                                                    else if (bHasSlot)
                                                    {
                                                        if (child.uiIndex > 0x1BFF || child.uiIndex < 0x1600)
                                                        {
                                                            child.uiIndex += (SlotNumber * _slotsData.uiSlotIndexIncrement) + SlotModuleCount[SlotNumber] - 1;
                                                        }
                                                        else
                                                        {
                                                            child.uiIndex += (SlotNumber * _slotsData.uiSlotPdoIncrement) + SlotModuleCount[SlotNumber] - 1;
                                                        }
                                                    }
                                                }
                                                else if (bHasSlot)
                                                {
                                                    // Without slot groups the shift follows the plugged
                                                    // module's position: the third plugged module with
                                                    // an index increment of 0x10 moves 0x6000 to 0x6000
                                                    // + 2 × 0x10 = 0x6020.
                                                    if (child.uiIndex > 0x1BFF || child.uiIndex < 0x1600)
                                                    {
                                                        child.uiIndex += ((uiModuleNumber - 1) * _slotsData.uiSlotIndexIncrement);
                                                    }
                                                    else
                                                    {
                                                        child.uiIndex += ((uiModuleNumber - 1) * _slotsData.uiSlotPdoIncrement);
                                                    }
                                                }

                                                // Within each existing list, a child with a matching
                                                // index is added when no item there has its
                                                // subindex; bFound then keeps the child's whole list
                                                // from being appended as a new index.
                                                foreach (ArrayList arr in _sdoarray)
                                                {
                                                    bool bIndexExists = false;
                                                    bool bSubIndexExists = false;
                                                    foreach (SDOITEM checkAlreadyExists in arr)
                                                    {
                                                        if (checkAlreadyExists.uiIndex == child.uiIndex)
                                                        {
                                                            bFound = true;
                                                            bIndexExists = true;
                                                            if (checkAlreadyExists.usSubIndex == child.usSubIndex)
                                                            {
                                                                bSubIndexExists = true;
                                                            }
                                                        }
                                                    }
                                                    if (bIndexExists == true && bSubIndexExists == false)
                                                    {
                                                        arr.Add(child);
                                                    }
                                                }
                                            }

                                            // When no child index matched any list, the child's
                                            // whole list, with shifted indices, becomes a new
                                            // entry.
                                            if (bFound == false)
                                            {
                                                _sdoarray.Add(elements);
                                            }
                                        }
                                    }
                                }
                                // ModuleNumber advances for every module position, empty or not,
                                // so position n of the parent connector uses _liSlotData[n].
                                ModuleNumber++;
                            }
                        }
                    }
                }
            }
            return _sdoarray;
        }

        /// <summary>
        /// Adds one SDOITEM per object in the dictionary and, for complex types, one per sub-item
        /// or array element. For QuameVik devices, objects wider than 32 bits are left out.
        /// </summary>
        internal void ReadDictionary(DictionaryType dictionary)
        {
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            foreach (ObjectType objecttype in dictionary.Objects)
            {
                if (objecttype.BitSize <= 32 || _bHasSercos == false)
                {
                    // hide QuameVik entries greater than 32
                    SDOITEM item = new SDOITEM();
                    if(_bHasSercos)
                    {
                        item.bIsSercos3 = true;
                    }
                    // The index is converted from "#x" notation; the slot and slot group flags are
                    // copied only when specified and drive the index shifting in
                    // CreateObjectDirectoryFromXML.
                    if (objecttype.Index != null)
                    {
                        String s = ConvertToIEC(objecttype.Index.Value);
                        ConvertHelper.ConvertToUInt32(conv, s, out item.uiIndex);
                        if (objecttype.Index.DependOnSlotSpecified)
                        {
                            item.bDependsOnSlot = objecttype.Index.DependOnSlot;
                        }
                        if (objecttype.Index.DependOnSlotGroupSpecified)
                        {
                            item.bDependsOnSlotGroup = objecttype.Index.DependOnSlotGroup;
                        }
                    }
                    // Only the first localized name is used.
                    if (objecttype.Name != null)
                    {
                        item.sName = objecttype.Name[0].Value;
                    }
                    if (objecttype.Flags != null)
                    {
                        if (_bHasSercos)
                        {
                            UInt32 uiQuameVikAttribute = 0;
                            string s = ConvertToIEC(objecttype.Flags.Attribute);
                            ConvertHelper.ConvertToUInt32(conv, s, out uiQuameVikAttribute);
                            // For QuameVik, writability comes from bits 28..30 of the attribute word.
                            // Every QuameVik object counts as mappable.
                            if ((uiQuameVikAttribute & 0x70000000) != 0)
                            {
                                item.bIsWritable = true;
                                item.sFlags = "W";
                            }
                            item.bIsMappable = true;
                        }
                        else
                        {
                            // Access text such as "rw" is uppercased to "RW", which makes the item
                            // writable. The PdoMapping enum's name is tested for letters: R makes
                            // the item mappable and writable, T makes it mappable, and a name with
                            // both sets both.
                            if (objecttype.Flags.Access != null && objecttype.Flags.Access.Value != null)
                            {
                                item.sFlags = objecttype.Flags.Access.Value.ToUpperInvariant();
                            }
                            item.bIsWritable = item.sFlags.Contains("W");
                            if (objecttype.Flags.PdoMappingSpecified)
                            {
                                ObjectTypeFlagsPdoMapping mapping = objecttype.Flags.PdoMapping;
                                String stMapping = mapping.ToString();
                                if (stMapping.ToUpperInvariant().Contains("R"))
                                {
                                    item.bIsMappable = true;
                                    item.bIsWritable = true;

                                }
                                if (stMapping.ToUpperInvariant().Contains("T"))
                                {
                                    item.bIsMappable = true;
                                }
                            }
                        }
                    }
                    // BitSize is stored as the item size in bits.
                    item.uiSize = (uint)objecttype.BitSize;

                    if (objecttype.Type != null)
                    {
                        item.sDataType = objecttype.Type;
                    }

                    bool bObjectTypeFound = false;
                    DataTypeType dataType = null;

                    // The data type definition is looked up by name only when the item has flags;
                    // with several definitions of the same name, the last one is used.
                    if (dictionary.DataTypes != null && item.sFlags != String.Empty)
                    {
                        foreach (DataTypeType dType in dictionary.DataTypes)
                        {
                            if (dType.Name == item.sDataType)
                            {
                                dataType = dType;
                                bObjectTypeFound = true;
                            }
                        }
                    }

                    // When the object has its own default but its data type has sub-items, the
                    // object-level default is dropped, and the sub-items get their defaults
                    // further down.
                    if (objecttype.Info != null)
                    {
                        bool bHasDefault;
                        GetObjectInfoType(objecttype.Info.Items, objecttype.Info.ItemsElementName, item, out bHasDefault);
                        if (bHasDefault == true && bObjectTypeFound == true
                            && dataType != null
                            && dataType.Items != null)
                        {
                            bool bSubItemFound = false;
                            foreach (Object o in dataType.Items)
                            {
                                if (o is SubItemType)
                                {
                                    bSubItemFound = true;
                                    break;
                                }
                            }
                            if (bSubItemFound)
                            {
                                item.sDefault = String.Empty;
                            }
                        }
                    }

                    
                    // Complex path: taken when the type was found in DataTypes, or when its name
                    // starts with DT and DataTypes exist. The header item is added first, then one
                    // item per sub-item or array element.
                    if (bObjectTypeFound ||
                        (item.sDataType.ToUpperInvariant().StartsWith("DT") && dictionary.DataTypes != null)
                        )
                    {
                        // complex type
                        String stObjectTypeName = item.sDataType;
						if (item.sFlags != String.Empty)
						{
							foreach (DataTypeType dType in dictionary.DataTypes)
							{
								if (dType.Name == stObjectTypeName)
								{
									// A type with a BaseType takes that base type's name.
									// Otherwise the name is parsed as an IEC type; if it parses
									// back to the same name it is kept, else a plain type of the
									// same bit size replaces it.
									if (dType.BaseType != null)
									{
										item.sDataType = dType.BaseType;
									}
									else
									{
										IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(dType.Name, false, false, false, false);
										ICompiledType ctype = (APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2).ParseTypeDeclaration();
										if (ctype != null && String.Compare(dType.Name, ctype.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
										{
											// nothing to do, we had set item.sDataType = objecttype.Type before, which is the good type
										}
										else
										{
											// In this case, we have to fake the type and keep the size
											switch (item.uiSize)
											{
												case 8:
													item.sDataType = "USINT";
													break;
												case 16:
													item.sDataType = "UINT";
													break;
												case 32:
													item.sDataType = "UDINT";
													break;
												case 64:
													item.sDataType = "ULINT";
													break;
												// Sizes other than 8, 16, 32 and 64 become USINT
												// when the type has items, or a byte array
												// otherwise. Example: 48 bits without items give
												// "ARRAY [0..5] OF USINT".
												default:
													if (dType.Items != null && dType.Items.Length > 0)
													{
														item.sDataType = "USINT";
													}
													else
													{
														item.sDataType = String.Format("ARRAY [0..{0}] OF USINT", (item.uiSize / 8) - 1);
													}
													break;
											}
										}
									}
								}
							}
						}
                        // A header without flags, or whose type is still a DT name, is added as an
                        // empty placeholder of size 0, so the index still appears in the
                        // directory.
                        if (item.sFlags == String.Empty ||
                            item.sDataType.ToUpperInvariant().StartsWith("DT"))
                        {
                            item.sFlags = "";
                            item.sDataType = "";
                            item.uiSize = 0;
                            item.sDefault = "";
                        }
                        AddSDOItem(item);

                        // Type items are processed in order: enum texts are collected on the
                        // header item, with the first text per value kept, and each SubItemType
                        // adds sub-entries. iSubIndex counts positions and serves as subindex only
                        // for expanded arrays.
                        foreach (DataTypeType dType in dictionary.DataTypes)
                        {
                            if (dType.Name == stObjectTypeName)
                            {
                                int iSubIndex = 0;
                                if (dType.Items != null)
                                {
                                    foreach (object typeItem in dType.Items)
                                    {
                                        if (typeItem is EnumInfoType)
                                        {
                                            EnumInfoType enumInfoType = (EnumInfoType)typeItem;
                                            if (!item.htEnumTexts.ContainsKey(enumInfoType.Enum))
                                            {
                                                item.htEnumTexts.Add(enumInfoType.Enum, enumInfoType.Text[0].Value);
                                            }
                                        }
                                        if (typeItem is SubItemType)
                                        {
                                            SubItemType subItemType = (SubItemType)typeItem;
                                            SDOITEM itemSub = new SDOITEM();
                                            itemSub.uiIndex = item.uiIndex;
                                            // SubIdx such as "#x01" gives subindex 1; without one,
                                            // the subindex keeps its initial value.
                                            if (subItemType.SubIdx != null)
                                            {
                                                String stSubIdx = subItemType.SubIdx;
                                                stSubIdx = ConvertToIEC(stSubIdx);
                                                ConvertHelper.ConvertToUInt16(conv, stSubIdx, out itemSub.usSubIndex);
                                            }
                                            if (subItemType.Name != null)
                                            {
                                                itemSub.sName = subItemType.Name;
                                            }
                                            if (subItemType.Flags != null)
                                            {
                                                if (subItemType.Flags.Access != null && subItemType.Flags.Access.Value != null)
                                                {
                                                    itemSub.sFlags = subItemType.Flags.Access.Value.ToUpperInvariant();
                                                }
                                                // Sub-item flags follow the object rules: W in the
                                                // access text makes it writable, R in the mapping
                                                // makes it mappable and writable, and T makes it
                                                // mappable.
                                                itemSub.bIsWritable = itemSub.sFlags.Contains("W");
                                                if (subItemType.Flags.PdoMappingSpecified)
                                                {
                                                    SubItemTypeFlagsPdoMapping pdoMap = subItemType.Flags.PdoMapping;
                                                    String stMapping = pdoMap.ToString().ToUpperInvariant();
                                                    if (stMapping.Contains("R"))
                                                    {
                                                        itemSub.bIsMappable = true;
                                                        itemSub.bIsWritable = true;

                                                    }
                                                    if (stMapping.Contains("T"))
                                                    {
                                                        itemSub.bIsMappable = true;
                                                    }
                                                }
                                            }
                                            String dec = String.Empty;
                                            itemSub.uiSize = (uint)subItemType.BitSize;
                                            if (subItemType.Type != null)
                                            {
                                                itemSub.sDataType = subItemType.Type;
                                            }
                                            bool bHasDefault;
                                            // A sub-item whose type is a DT…ARR array is expanded
                                            // into one item per element, each with the same index,
                                            // the array's base type and an equal share of its
                                            // bits. Example: a 64-bit array with Elements "4"
                                            // gives four 16-bit items.
                                            if (itemSub.sDataType.ToUpperInvariant().StartsWith("DT") &&
                                                    itemSub.sDataType.ToUpperInvariant().EndsWith("ARR"))
                                            {
                                                foreach (DataTypeType dtype in dictionary.DataTypes)
                                                {
                                                    if (dtype.Name == itemSub.sDataType)
                                                    {
                                                        UInt32 uiarraytop = 0;
                                                        UInt32 uiarraycount = 1;
                                                        String bt = String.Empty;
                                                        uiarraytop = (uint)dtype.BitSize;
                                                        if (dtype.BaseType != null)
                                                        {
                                                            bt = dtype.BaseType;
                                                        }
                                                        foreach (Object arrayItem in dtype.Items)
                                                        {
                                                            if (arrayItem is ArrayInfoType)
                                                            {
                                                                ArrayInfoType arraytype = (ArrayInfoType)arrayItem;
                                                                if (arraytype.Elements != null)
                                                                {
                                                                    dec = arraytype.Elements;
                                                                    dec = ConvertToIEC(dec);
                                                                    ConvertHelper.ConvertToUInt32(conv, dec, out uiarraycount);
                                                                }
                                                                // Element subindices come from the running
                                                                // iSubIndex, not from SubIdx; each element takes its
                                                                // name and defaults from the object Info item at
                                                                // that position when it is a SubItem.
                                                                for (int i = 0; i < uiarraycount; i++)
                                                                {
                                                                    SDOITEM arrayItemSub = new SDOITEM();
                                                                    arrayItemSub.uiIndex = itemSub.uiIndex;
                                                                    arrayItemSub.sName = itemSub.sName;
                                                                    arrayItemSub.sFlags = itemSub.sFlags;
                                                                    arrayItemSub.sDataType = bt;
                                                                    arrayItemSub.bIsWritable = itemSub.bIsWritable;
                                                                    arrayItemSub.bIsMappable = itemSub.bIsMappable;
                                                                    arrayItemSub.uiSize = uiarraytop / uiarraycount;
                                                                    arrayItemSub.usSubIndex = (ushort)iSubIndex;
                                                                    if (objecttype.Info != null && objecttype.Info.Items.Length > arrayItemSub.usSubIndex)
                                                                    {
                                                                        object o = objecttype.Info.Items[arrayItemSub.usSubIndex];
                                                                        if (o is ObjectInfoTypeSubItem)
                                                                        {
                                                                            ObjectInfoTypeSubItem objectInfoType = (ObjectInfoTypeSubItem)o;
                                                                            arrayItemSub.sName = objectInfoType.Name;
                                                                            if (objectInfoType.Info != null)
                                                                            {
                                                                                GetObjectInfoType(objectInfoType.Info.Items, objectInfoType.Info.ItemsElementName, arrayItemSub, out bHasDefault);
                                                                            }
                                                                        }
                                                                    }
                                                                    // The generic name "Elements" is replaced by the
                                                                    // subindex in three hex digits: subindex 10 gives
                                                                    // "SubIndex 00A".
                                                                    if (arrayItemSub.sName == "Elements")
                                                                    {
                                                                        String s = String.Format("SubIndex {0:X03}", arrayItemSub.usSubIndex);
                                                                        arrayItemSub.sName = s;
                                                                    }


                                                                    AddSDOItem(arrayItemSub);
                                                                    iSubIndex++;
                                                                }
                                                            }
                                                        }
                                                        // Only the first data type with the array's name is
                                                        // expanded.
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Subindex 0 sub-items are not added, but their
                                                // position still advances iSubIndex.
                                                if (itemSub.usSubIndex > 0)
                                                {
                                                    if (subItemType.Items != null)
                                                    {
                                                        // Defaults come first from the sub-item type's own
                                                        // info, then from the object's Info, where a SubItem
                                                        // entry with the same name overrides them.
                                                        GetObjectInfoType(subItemType.Items, subItemType.ItemsElementName, itemSub);
                                                    }
                                                    if (objecttype.Info != null)
                                                    {
                                                        bool bSubItemHasDefault;
                                                        GetObjectInfoType(objecttype.Info.Items, objecttype.Info.ItemsElementName, itemSub, out bSubItemHasDefault);
                                                        if (bSubItemHasDefault == true && bObjectTypeFound == true
                                                            && dataType != null
                                                            && dataType.Items != null)
                                                        {
                                                            bool bSubItemFound = false;
                                                            foreach (Object o in dataType.Items)
                                                            {
                                                                if (o is SubItemType)
                                                                {
                                                                    bSubItemFound = true;
                                                                    break;
                                                                }
                                                            }
                                                            if (bSubItemFound)
                                                            {
                                                                // When the object carries default data for the whole
                                                                // structure, the sub-item's bits are cut out: bit i
                                                                // of the result is bit BitOffs + i of the source.
                                                                // Example: BitOffs 8, BitSize 16 and data 11 22 33
                                                                // give bytes 22 33 and default "16#3322". Missing
                                                                // source bytes read as zero.
                                                                for (int infotype = 0; infotype < objecttype.Info.Items.Length; infotype++)
                                                                {
                                                                    ItemsChoiceType1 iType = objecttype.Info.ItemsElementName[infotype];
                                                                    switch (iType)
                                                                    {
                                                                        case ItemsChoiceType1.DefaultData:
                                                                            {
                                                                                byte[] byTypeData = (byte[])objecttype.Info.Items[infotype];
                                                                                byte[] byTypeDataShifted = new byte[(subItemType.BitSize + 7) / 8];

                                                                                for (int i = 0; i < subItemType.BitSize; i++)
                                                                                {
                                                                                    int iSourceIndex = i / 8;
                                                                                    int iSourceBit = i + subItemType.BitOffs;
                                                                                    int iSourceByte = iSourceBit / 8;
                                                                                    int iSourceBitMask = 1 << (iSourceBit % 8);
                                                                                    if (byTypeData.Length > iSourceByte && ((byTypeData[iSourceByte] & iSourceBitMask) != 0))
                                                                                    {
                                                                                        byTypeDataShifted[iSourceIndex] |= (byte)(1 << (i % 8));
                                                                                    }
                                                                                }
                                                                                GetDefaultData(byTypeDataShifted, itemSub);
                                                                                break;
                                                                            }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // A DT sub-item type collects enum texts from every
                                                    // definition with its name and takes the BaseType of
                                                    // the first one that has it; a type still named DT
                                                    // afterwards is blanked.
                                                    if (itemSub.sDataType.ToUpperInvariant().StartsWith("DT"))
                                                    {
                                                        foreach (DataTypeType dtype in dictionary.DataTypes)
                                                        {
                                                            if (dtype.Name == itemSub.sDataType)
                                                            {
                                                                if (dtype.Items != null)
                                                                {
                                                                    foreach (Object o in dtype.Items)
                                                                    {
                                                                        if (o is EnumInfoType)
                                                                        {
                                                                            EnumInfoType enumInfoType = (EnumInfoType)o;
                                                                            if (!itemSub.htEnumTexts.ContainsKey(enumInfoType.Enum))
                                                                            {
                                                                                itemSub.htEnumTexts.Add(enumInfoType.Enum, enumInfoType.Text[0].Value);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                if (dtype.BaseType != null)
                                                                {
                                                                    itemSub.sDataType = dtype.BaseType;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    if (itemSub.sDataType.ToUpperInvariant().StartsWith("DT"))
                                                    {
                                                        itemSub.sDataType = String.Empty;
                                                    }
                                                    AddSDOItem(itemSub);
                                                }
                                                iSubIndex++;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Simple objects are added as a single item with the type name from the
                        // description.
                        AddSDOItem(item);
                    }
                }
            }
        }
        /// <summary>
        /// Runs the per-connector load for each slave and module connector. Each run clears
        /// _sdoList first, so afterwards the list holds only the last such connector's entries.
        /// </summary>
        public void LoadSDOFromConfig()
        {
            foreach (IConnector con in _device.Connectors)
            {
                if (con.ModuleType == ETCConstants.SLAVE_TYPE || con.ModuleType == ETCConstants.MODULE_TYPE)
                {
                    LoadSDOFromConfig(con);
                }
            }
        }
        public void LoadSDOFromConfig(IConnector con)
        {
            // A connector without host parameters returns before the clear, so _sdoList keeps its
            // earlier content.
            if (con.HostParameterSet.Count == 0)
            {
                return;
            }
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // The stored count bounds the scan; a missing or non-numeric count loads nothing.
            int iMaxIndices = 0;
            _sdoList.Clear();
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
            {
                String sNumberofSdos = ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS)).Value;
                if (sNumberofSdos != null && sNumberofSdos != "")
                {
                    Int32.TryParse(sNumberofSdos, out iMaxIndices);
                }
            }
            int iLine = 1;
            int iStartLine = 0;
            bool bIgnoreStartLine = false;
            for (int i = 0; i < iMaxIndices; i++)
            {
                // Entries sit at consecutive addresses from ETC_SDO_START_ADDRESS, the layout
                // SaveSDOToConfig writes.
                long lAddress = ETCConstants.ETC_SDO_START_ADDRESS + i;
                IParameter parameter = null;
                parameter = con.HostParameterSet.GetParameter(lAddress);
                if (parameter != null && parameter.Section != null && parameter.Section.Name == ETCConstants.ETC_PARAMETERSECTION_SDO && !bIgnoreStartLine)
                {
                    bIgnoreStartLine = true;
                    iStartLine = i;

                }
                try
                {
                    // Parameters with any read or write right are loaded, and bReadOnly is set
                    // only for exactly Read access.
                    if (parameter != null && (parameter.GetAccessRight(false) & AccessRight.ReadWrite) > 0)
                    {
                        AccessRight accessRights = parameter.GetAccessRight(false);

                        SDOITEM item = new SDOITEM();
                        item.bReadOnly = (accessRights == AccessRight.Read);

                        String s = ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value;
                        if (s != null && s != "")
                        {
                            ConvertHelper.ConvertToUInt32(conv, s, out item.uiIndex);
                        }
                        s = ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;
                        if (s != null && s != "")
                        {
                            ConvertHelper.ConvertToUInt16(conv, s, out item.usSubIndex);
                        }
                        // When a directory was built before, the enum texts and data type of the
                        // entry with the same index and subindex are copied, which the conversion
                        // of the value below depends on.
                        if (_sdoarray != null)
                        {
                            ArrayList elements = FindItemsInArray(item.uiIndex);
                            if (elements != null)
                            {
                                for (int j = 0; j < elements.Count; j++)
                                {
                                    SDOITEM child = (SDOITEM)elements[j];
                                    if (child.uiIndex == item.uiIndex &&
                                            child.usSubIndex == item.usSubIndex)
                                    {
                                        item.htEnumTexts = child.htEnumTexts;
                                        item.sDataType = child.sDataType;
                                    }
                                }
                            }
                        }

                        UInt16 usVal;
                        s = ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_SIZE].Value;
                        if (s != null && s != "")
                        {
                            ConvertHelper.ConvertToUInt16(conv, s, out usVal);
                            item.uiSize = usVal;
                        }

                        // The stored value is converted to the item's type; with INT, a stored
                        // "65535" reads back as -1.
                        IDataElement de = (IDataElement)((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE];
                        if (de != null && !String.IsNullOrEmpty(de.Value))
                        {
                            s = de.Value;
                            item.sValue = ConvertSDOValueFromConfig(item, s);
                        }
                        // The value's default is kept as stored text, without conversion.
                        s = ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].DefaultValue;
                        if (!String.IsNullOrEmpty(s))
                        {
                            item.sDefaultValue = s;
                        }

                        // Abort and jump flags use the IEC converter's boolean parsing, so the
                        // TRUE and FALSE text written by SaveSDOItem reads back.
                        s = ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value;
                        if (s != null && s != "")
                        {
                            item.bAbortWhenError = conv.GetBoolean(s);
                        }
                        s = ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value;
                        if (s != null && s != "")
                        {
                            item.bJumpLineWhenError = conv.GetBoolean(s);
                        }
                        s = ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_LINE].Value;
                        if (s != null && s != "")
                        {
                            ConvertHelper.ConvertToUInt16(conv, s, out usVal);
                            item.uiJumpLine = usVal;
                            if (item.bJumpLineWhenError)
                            {
                                item.uiJumpLine -= (uint)iStartLine;
                            }
                        }
                        // The transition is kept as the visible name of the selected enumeration
                        // value, the name SaveSDOItem uses to select it again.
                        if (((IDataElement)parameter).SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_TRANSITION))
                        {
                            IDataElement deTransition = (IDataElement)((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
                            if (deTransition.IsEnumeration)
                            {
                                item.sTransition = deTransition.EnumerationValue.VisibleName;
                            }
                        }
                        if (((IDataElement)parameter).SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_COMPLETE))
                        {
                            Boolean.TryParse(((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_COMPLETE].Value, out item.bCompleteAccess);
                        }

                        if (((IDataElement)parameter).SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
                        {
                            Boolean.TryParse(((IDataElement)parameter).SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value, out item.bDependsOnSlot);
                        }
                        if (((IDataElement)parameter).SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
                        {
                            Boolean.TryParse(((IDataElement)parameter).SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value, out item.bDependsOnSlotGroup);
                        }

                        // Lines count only loaded entries, so skipped parameters leave no gaps; an
                        // exception for one entry skips just that entry.
                        item.uiLine = (uint)iLine++;
                        item.sName = ((IDataElement)parameter).VisibleName;
                        item.sComment = ((IDataElement)parameter).Description;

                        // An extended parameter holds the full value for complete access, REAL and
                        // array entries; its bracketed text such as "[1,2,3]" is stored as "1,2,3"
                        // and replaces the value above, and its base type, if any, replaces the
                        // data type.
                        lAddress = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + i;
                        if (con.HostParameterSet.Contains(lAddress))
                        {
                            IParameter parameterExtended = con.HostParameterSet.GetParameter(lAddress);
                            if(String.IsNullOrEmpty(((IDataElement)parameterExtended).Value) == false)
                            {
                                item.sValue = ((IDataElement)parameterExtended).Value.Replace("[", String.Empty).Replace("]", String.Empty);
                            }
                            if (String.IsNullOrEmpty(((IDataElement)parameterExtended).DefaultValue) == false)
                            {
                                item.sDefaultValue = ((IDataElement)parameterExtended).DefaultValue.Replace("[", String.Empty).Replace("]", String.Empty);
                            }
                            if (parameterExtended != null && parameterExtended is IDataElement2 && (parameterExtended as IDataElement2).HasBaseType)
                            {
                                item.sDataType = ((IDataElement)parameterExtended).BaseType;
                            }
                        }

                        _sdoList.Add(item);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Prepares an item value for storage. Char array text that is neither quoted nor an
        /// integer gets single quotes, so abc becomes 'abc'. BOOL text such as "True" becomes "1".
        /// </summary>
        internal static String ConvertSDOValueToConfig(SDOITEM item)
        {
            String stValue = item.sValue;
            if (item.sDataType == ETCConstants.DATA_TYPE_ARRAY_OF_CHAR || item.sDataType == ETCConstants.DATA_TYPE_ARRAY_OF_WCHAR)
            {
                int ichar;
                if (item.sValue.Contains("'") == false && item.sValue.Contains("\"") == false &&  int.TryParse(item.sValue, out ichar) == false)
                {
                    stValue = "'" + item.sValue + "'";
                }
            }
            if (String.IsNullOrEmpty(item.sDataType) == false)
            {
                if (item.sDataType.ToLowerInvariant() == "bool")
                {
                    Boolean b = false;
                    if (Boolean.TryParse(stValue, out b))
                    {
                        return (b ? "1" : "0");
                    }
                }
                // A negative integer is stored as the unsigned number with the same low bytes in
                // the item's type, padded to 32 bits. Example: INT -1 gives raw bytes FF FF, read
                // as UInt32 65535. Other values and conversion failures keep stValue.
                try
                {
                    object o = null;
                    TypeClass tc = default(TypeClass);
                    APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(item.sValue, out o, out tc);
                    if ((o as long? ?? 0) < 0)
                    {
                        IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(item.sDataType, false, false, false, false);

                        ICompiledType ctype = (APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2).ParseTypeDeclaration();

                        byte[] raw = APEnvironment.LanguageModelMgr.ConvertToRaw(o, ctype, Guid.Empty, default(ByteOrder));

                        byte[] rawUInt32 = new byte[4];
                        for (int i = 0; i < raw.Length && i < rawUInt32.Length; i++)
                        {
                            rawUInt32[i] = raw[i];
                        }
                        stValue = BitConverter.ToUInt32(rawUInt32, 0).ToString();
                    }
                }
                catch
                {
                }
            }
            return stValue;
        }

        /// <summary>
        /// Reverses ConvertSDOValueToConfig: the stored integer's 32-bit bytes are cut to the
        /// type's size and read as that type. Example: INT with "65535" gives FF FF 00 00, cut to
        /// FF FF and shown as -1. Without a data type, or on any failure, the text comes back
        /// unchanged.
        /// </summary>
        internal static String ConvertSDOValueFromConfig(SDOITEM item, String stValue)
        {
            String stConvertedValue = stValue;
            if (String.IsNullOrEmpty(item.sDataType) == false)
            {
                try
                {
                    object o = null;
                    TypeClass tc = default(TypeClass);
                    APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stValue, out o, out tc);

                    byte[] rawUInt32;
                    if ((o as long? ?? 0) < 0 )
                    {
                        rawUInt32 = BitConverter.GetBytes(Convert.ToInt32(o));
                    }
                    else
                    {
                        rawUInt32 = BitConverter.GetBytes(Convert.ToUInt32(o));
                    }
                    IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(item.sDataType, false, false, false, false);
                    ICompiledType ctype = (APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2).ParseTypeDeclaration();

                    byte[] raw = new byte[ctype.Size(null)];
                    for (int i = 0; i < raw.Length && i < rawUInt32.Length; i++)
                    {
                        raw[i] = rawUInt32[i];
                    }

                    stConvertedValue = Convert.ToString(APEnvironment.LanguageModelMgr.ConvertRaw(raw, ctype, Guid.Empty, default(ByteOrder)));
					if(item.sDataType.ToLower() == "string")
					{
						stConvertedValue = stConvertedValue.Replace("{0}", String.Empty).Trim();
					}
                }
                catch
                {
                }
            }
            return stConvertedValue;
        }

        //----------------------------------------------IDN
        public void LoadIDNFromConfig()
        {
            // Same pattern as LoadSDOFromConfig: each connector run clears _idnList, so only the
            // last slave or module connector's entries remain.
            foreach (IConnector con in _device.Connectors)
            {
                if (con.ModuleType == ETCConstants.SLAVE_TYPE || con.ModuleType == ETCConstants.MODULE_TYPE)
                {
                    LoadIDNFromConfig(con);
                }
            }
        }
        /// <summary>
        /// This is the QuameVik counterpart of LoadSDOFromConfig and fills _idnList. Only read-write
        /// parameters are loaded, and the IDN is stored in uiIndex.
        /// </summary>
        public void LoadIDNFromConfig(IConnector con)
        {
            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            int iMaxIndices = 0;
            _idnList.Clear();
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
            {
                String sNumberofIdns = ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS)).Value;
                if (String.IsNullOrEmpty(sNumberofIdns) == false)
                {
                    Int32.TryParse(sNumberofIdns, out iMaxIndices);
                }
            }
            int iLine = 1;
            int iStartLine = 0;
            bool bIgnoreStartLine = false;
            for (int i = 0; i < iMaxIndices; i++)
            {
                long lAddress = ETCConstants.ETC_IDN_START_ADDRESS + i;
                IParameter parameter = null;
                parameter = con.HostParameterSet.GetParameter(lAddress);
                // iStartLine marks the first parameter in the IDN section, and jump lines are made
                // relative to it as in the SDO loader.
                if (parameter != null && parameter.Section.Name == ETCConstants.ETC_PARAMETERSECTION_IDN && !bIgnoreStartLine)
                {
                    bIgnoreStartLine = true;
                    iStartLine = i;
                }
                try
                {
                    if (parameter != null && parameter.GetAccessRight(false) == AccessRight.ReadWrite)
                    {
                        SDOITEM item = new SDOITEM();

                        item.bIsSercos3 = true;
                        item.bReadOnly = false;
                        String s = ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_IDN].Value;
                        if (String.IsNullOrEmpty(s) == false)
                        {
                            ConvertHelper.ConvertToUInt32(conv, s, out item.uiIndex);
                        }

                        UInt16 usVal;
                        s = ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_SIZE].Value;
                        if (String.IsNullOrEmpty(s) == false)
                        {
                            ConvertHelper.ConvertToUInt16(conv, s, out usVal);
                            item.uiSize = usVal;
                        }

                        s = ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE].Value;
                        if (String.IsNullOrEmpty(s) == false)
                        {
                            item.sValue = s;
                        }

                        s = ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_ABORTIFERROR].Value;
                        if (String.IsNullOrEmpty(s) == false)
                        {
                            item.bAbortWhenError = conv.GetBoolean(s);
                        }
                        s = ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_JUMPTOLINE].Value;
                        if (String.IsNullOrEmpty(s) == false)
                        {
                            item.bJumpLineWhenError = conv.GetBoolean(s);
                        }
                        s = ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_LINE].Value;
                        if (String.IsNullOrEmpty(s) == false)
                        {
                            ConvertHelper.ConvertToUInt16(conv, s, out usVal);
                            item.uiJumpLine = usVal;
                            if (item.bJumpLineWhenError)
                            {
                                item.uiJumpLine -= (uint)iStartLine;
                            }
                        }
                        if (((IDataElement)parameter).SubElements.Contains(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_TRANSITION))
                        {
                            IDataElement deTransition = (IDataElement)((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
                            if (deTransition.IsEnumeration)
                            {
                                item.sTransition = deTransition.EnumerationValue.VisibleName;
                            }
                        }
                        if (((IDataElement)parameter).SubElements.Contains(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_CHN))
                        {
                            // The channel is parsed as decimal; a failure leaves 0.
                            Int32.TryParse(((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_CHN].Value, out item.iSercosChannel);
                        }

                        item.uiLine = (uint)iLine++;
                        item.sName = ((IDataElement)parameter).VisibleName;
                        item.sComment = ((IDataElement)parameter).Description;
                        // Enum texts come from the directory entry with the same index and
                        // subindex, if a directory was built; the data type is not copied here.
                        if (_sdoarray != null)
                        {
                            ArrayList elements = FindItemsInArray(item.uiIndex);
                            if (elements != null)
                            {
                                for (int j = 0; j < elements.Count; j++)
                                {
                                    SDOITEM child = (SDOITEM)elements[j];
                                    if (child.uiIndex == item.uiIndex &&
                                            child.usSubIndex == item.usSubIndex)
                                    {
                                        item.htEnumTexts = child.htEnumTexts;
                                    }
                                }
                            }
                        }
                        // An extended parameter marks the entry as complete access, and its value,
                        // with brackets stripped, replaces the plain value.
                        lAddress = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + i;
                        if (con.HostParameterSet.Contains(lAddress))
                        {
                            item.bCompleteAccess = true;
                            s = ((IDataElement)con.HostParameterSet.GetParameter(lAddress)).Value;
                            item.sValue = s.Replace("[", String.Empty).Replace("]", String.Empty);
                        }

                        _idnList.Add(item);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes one item as a structured parameter at ETC_SDO_START_ADDRESS + iAddress, plus an
        /// extended parameter for complete access, REAL and array values; for other items any
        /// extended parameter at that position is removed.
        /// </summary>
        private void SaveSDOItem(SDOITEM item, int iAddress, IParameterSet2 paramset, IParameterSection2 section)
        {
            // The converter writes index and subindex in hexadecimal display, which the loader's
            // converter reads back.
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IStringTable stringTable = paramset.StringTable;
            String stName = item.sName;
            // Unnamed items get "index:subindex", both formatted by the hexadecimal converter, as
            // their name.
            if (stName == String.Empty)
            {
                String s3 = converter.GetInteger(item.uiIndex, TypeClass.UInt);
                String s4 = converter.GetInteger(item.usSubIndex, TypeClass.USInt);
                stName = s3 + ":" + s4;
            }
            bool bIsArray = false;
            // For array types the size is recomputed from the value, 8 bits per comma-separated
            // element, and written back into the item: "1,2,3" gives 24.
            if (item.sDataType.ToLowerInvariant().Contains("array"))
            {
                String[] values = item.sValue.Split(new char[] { ',' });
                item.uiSize = (uint)(values.Length * 8);
                bIsArray = true;
            }
            // The address follows the item's list position, not its object index.
            long lAddress = ETCConstants.ETC_SDO_START_ADDRESS + iAddress;
            bool bRealFormat = item.sDataType.ToLowerInvariant().Contains("real");
            IStringRef nameRef = stringTable.CreateStringRef(String.Empty, String.Empty, stName);
            IStringRef descriptionRef = stringTable.CreateStringRef(String.Empty, String.Empty, item.sComment);
            AccessRight rigths = AccessRight.ReadWrite;
            if (item.bReadOnly)
            {
                rigths = AccessRight.Read;
            }

            try
            {
                IParameter parameter = null;
                // An existing parameter is reused unless its name or description differs, or the
                // item became read-only while the parameter is not; then it is removed and
                // recreated with the new rights.
                if (paramset.Contains(lAddress))
                {
                    parameter = paramset.GetParameter(lAddress);
                    bool bIsDifferentAccessRight = (parameter.GetAccessRight(false) != AccessRight.Read && item.bReadOnly);
                    if (((IDataElement)parameter).VisibleName != stName || ((IDataElement)parameter).Description != item.sComment || bIsDifferentAccessRight)
                    {
                        paramset.RemoveParameter(lAddress);
                        parameter = null;
                    }
                }
                if (parameter == null)
                {
                    parameter = (IParameter)paramset.AddParameter(lAddress, nameRef, descriptionRef, AccessRight.Read, rigths, ChannelType.None, "localTypes:" + ETCConstants.CAN_STRUCT_SDO, section);
                }

                String s4 = converter.GetInteger(item.uiIndex, TypeClass.UInt);
                ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value = s4;
                s4 = converter.GetInteger(item.usSubIndex, TypeClass.USInt);
                ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = s4;
                ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_SIZE].Value = item.uiSize.ToString();

                // Only simple values are stored in the structure; complete access, REAL and array
                // values go into the extended parameter and leave this field empty.
                if (!item.bCompleteAccess && !bRealFormat && !bIsArray)
                {

                    ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].Value = ConvertSDOValueToConfig(item);
                }
                else
                {
                    ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].Value = String.Empty;
                }
                ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
                ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
                ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_LINE].Value = item.uiJumpLine.ToString();
                // The transition enum is selected by visible name; a name matching no value leaves
                // the current selection.
                if (((IDataElement)parameter).SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_TRANSITION))
                {
                    IDataElement deTransition = (IDataElement)((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
                    if (deTransition.IsEnumeration)
                    {
                        foreach (IEnumerationValue enumerationValue in ((IEnumerationDataElement)deTransition).EnumerationValues)
                        {
                            if (enumerationValue.VisibleName == item.sTransition)
                            {
                                deTransition.EnumerationValue = enumerationValue;
                                break;
                            }
                        }
                    }
                }
                // Complete access and slot dependency flags are written as True or False only when
                // the structure has those sub-elements.
                if (((IDataElement)parameter).SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_COMPLETE))
                {
                    ((IDataElement)parameter).SubElements[ETCConstants.CAN_PARAMETER_SDO_COMPLETE].Value = item.bCompleteAccess.ToString();
                }
                if (((IDataElement)parameter).SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
                {
                    ((IDataElement)parameter).SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value = item.bDependsOnSlot.ToString();
                }
                if (((IDataElement)parameter).SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
                {
                    ((IDataElement)parameter).SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value = item.bDependsOnSlotGroup.ToString();
                }
            }
            catch
            {
            }

            // The extended type depends on the case: complete access and arrays use uiSize / 8
            // bytes, so 24 bits give ARRAY[0..2] OF BYTE; "real" and "real32" use REAL, "real64"
            // and "lreal" use LREAL.
            if (item.bCompleteAccess || bRealFormat || bIsArray)
            {
                IParameter parameter = null;
                lAddress = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;
                String stType = String.Empty;

                if (item.bCompleteAccess || bIsArray)
                {
                    stType = "std:" + String.Format("ARRAY[0..{0}] OF BYTE", (item.uiSize / 8) - 1);
                }
                else
                {
                    switch (item.sDataType.ToLowerInvariant())
                    {
                        case "real":
                        case "real32":
                            stType = "std:REAL";
                            break;
                        case "real64":
                        case "lreal":
                            stType = "std:LREAL";
                            break;
                    }
                }

                // An existing extended parameter is recreated when its name, description or type
                // string differs, so a size change rebuilds it.
                if (paramset.Contains(lAddress))
                {
                    parameter = paramset.GetParameter(lAddress);
                    string stParamterType = "std:" + ((IDataElement)parameter).GetTypeString();
                    if (((IDataElement)parameter).VisibleName != stName || ((IDataElement)parameter).Description != item.sComment || stParamterType != stType)
                    {
                        paramset.RemoveParameter(lAddress);
                        parameter = null;
                    }
                }
                if (parameter == null)
                {
                    parameter = (IParameter)paramset.AddParameter(lAddress, nameRef, descriptionRef,
                        AccessRight.Read, rigths, ChannelType.None,
                        stType, section);
                }
                if (parameter != null)
                {
                    // Byte arrays are stored in brackets, such as "[1,2,3]", which
                    // LoadSDOFromConfig strips again.
                    if (item.bCompleteAccess || bIsArray)
                    {
                        ((IDataElement)parameter).Value = "[" + item.sValue + "]";
                    }
                    else
                    {
                        ((IDataElement)parameter).Value = item.sValue;
                    }
                }
            }
            else
            {
                // delete extended value
                lAddress = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;
                if (paramset.Contains(lAddress))
                {
                    paramset.RemoveParameter(lAddress);
                }
            }

        }
        public ArrayList GetSDOList
        {
            get
            {
                return _sdoList;
            }
        }
        public ArrayList GetIDNList
        {
            get
            {
                return _idnList;
            }
        }
        /// <summary>
        /// Writes the same _sdoList to every slave and module connector.
        /// </summary>
        public void SaveSDOToConfig()
        {
            foreach (IConnector con in _device.Connectors)
            {
                if (con.ModuleType == ETCConstants.SLAVE_TYPE || con.ModuleType == ETCConstants.MODULE_TYPE)
                {
                    SaveSDOToConfig(con);
                }
            }
        }
        /// <summary>
        /// Removes the count parameter and the entries from position iCount up to the old count,
        /// plain and extended. Example: 10 stored entries and 6 in _sdoList remove positions 6 to
        /// 9; with bDeleteAll, 0 to 9.
        /// </summary>
        public void DeleteSDOConfig(IConnector con, bool bDeleteAll)
        {
            int iMaxIndices = 0;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
            {
                String sNumberofSdos = ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS)).Value;
                if (sNumberofSdos != null && sNumberofSdos != "")
                {
                    Int32.TryParse(sNumberofSdos, out iMaxIndices);
                }
                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);
            }
            int iCount = _sdoList.Count;
            if (bDeleteAll == true)
            {
                iCount = 0;
            }
            for (int i = iCount; i < iMaxIndices; i++)
            {
                long lAddress = ETCConstants.ETC_SDO_START_ADDRESS + i;
                if (con.HostParameterSet.Contains(lAddress))
                {
                    con.HostParameterSet.RemoveParameter(lAddress);
                }
                lAddress = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + i;
                if (con.HostParameterSet.Contains(lAddress))
                {
                    con.HostParameterSet.RemoveParameter(lAddress);
                }
            }
        }
        /// <summary>
        /// Surplus entries are removed first so a shorter list leaves no stale parameters; the
        /// remaining positions are then overwritten in order from 0.
        /// </summary>
        public void SaveSDOToConfig(IConnector con)
        {
            // remove all old entries for newly save
            DeleteSDOConfig(con, false);

            IParameterSet2 paramset = null;
            IStringTable stringTable = null;
            try
            {
                paramset = con.HostParameterSet as IParameterSet2;
                stringTable = paramset.StringTable;
            }
            catch
            {

            }
            if (paramset != null)
            {
                // The SDO section is fetched or created; without it nothing is written, although
                // the old count parameter has already been removed.
                IParameterSection2 section = SectionHelper.GetOrCreateSection(paramset, null, ETCConstants.ETC_PARAMETERSECTION_SDO);
                if (section != null)
                {
                    IStringRef descriptionRef = stringTable.CreateStringRef(String.Empty, String.Empty, String.Empty);
                    IStringRef nameRef = stringTable.CreateStringRef(String.Empty, String.Empty, ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);
                    IParameter parameter;
                    if (!paramset.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
                    {
                        parameter = paramset.AddParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS,
                            nameRef, descriptionRef,
                                AccessRight.Read, AccessRight.ReadWrite, ChannelType.None,
                            "std:UINT", section);
                    }
                    else
                    {
                        parameter = paramset.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);
                    }
                    // The count written here is what LoadSDOFromConfig and DeleteSDOConfig read
                    // back.
                    parameter.Value = _sdoList.Count.ToString();
                    UInt32 iNumberLines = 0;
                    int iAddress = 0;
                    for (int i = 0; i < _sdoList.Count; i++)
                    {
                        SDOITEM item = (SDOITEM)_sdoList[i];
                        if (item.bJumpLineWhenError) // only recalculate BIT address when we have a defined jumpline
                        {
                            item.uiJumpLine += iNumberLines;
                        }

                        SaveSDOItem(item, iAddress, paramset, section);
                        iAddress++;

                    }
                }
            }
        }
        //IDN----------------------------------
        private void SaveIDNItem(SDOITEM item, int iAddress, IParameterSet2 paramset, IParameterSection2 section)
        {
            // Writes one IDN item as SaveSDOItem does for SDOs, but the extended byte array is
            // used only for complete access, and the channel is stored too. Everything runs inside
            // one try, so a failure silently skips the rest.
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IStringTable stringTable = paramset.StringTable;
            String stName = item.sName;
            if (stName == String.Empty)
            {
                String s3 = converter.GetInteger(item.uiIndex, TypeClass.UInt);
                String s4 = converter.GetInteger(item.usSubIndex, TypeClass.USInt);
                stName = s3 + ":" + s4;
            }
            long lAddress = ETCConstants.ETC_IDN_START_ADDRESS + iAddress;
            IStringRef nameRef = stringTable.CreateStringRef(String.Empty, String.Empty, stName);
            IStringRef descriptionRef = stringTable.CreateStringRef(String.Empty, String.Empty, item.sComment);
            AccessRight rigths = AccessRight.ReadWrite;
            if (item.bReadOnly)
            {
                rigths = AccessRight.Read;
            }

            try
            {
                IParameter parameter = null;
                if (paramset.Contains(lAddress))
                {
                    parameter = paramset.GetParameter(lAddress);
                    if (((IDataElement)parameter).VisibleName != stName || ((IDataElement)parameter).Description != item.sComment)
                    {
                        paramset.RemoveParameter(lAddress);
                        parameter = null;
                    }
                }
                if (parameter == null)
                {
                    parameter = (IParameter)paramset.AddParameter(lAddress, nameRef, descriptionRef,
                        AccessRight.Read, rigths, ChannelType.None, "localTypes:" + ETCConstants.SERCOS_STRUCT_IDN, section);
                }
                String s4 = converter.GetInteger(item.uiIndex, TypeClass.UInt);
                ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_IDN].Value = s4;
                ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_SIZE].Value = item.uiSize.ToString();

                if (!item.bCompleteAccess)
                {
                    ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE].Value = item.sValue;
                }
                else
                {
                    ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_VALUE].Value = String.Empty;
                }

                ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
                ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
                ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_LINE].Value = item.uiJumpLine.ToString();
                ((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_CHN].Value = item.iSercosChannel.ToString();
                if (((IDataElement)parameter).SubElements.Contains(ETCConstants.SERCOS_PARAMETER_QUAMEVIK_TRANSITION))
                {
                    IDataElement deTransition = (IDataElement)((IDataElement)parameter).SubElements[ETCConstants.SERCOS_PARAMETER_QUAMEVIK_TRANSITION];
                    if (deTransition.IsEnumeration)
                    {
                        foreach (IEnumerationValue enumerationValue in ((IEnumerationDataElement)deTransition).EnumerationValues)
                        {
                            if (enumerationValue.VisibleName == item.sTransition)
                            {
                                deTransition.EnumerationValue = enumerationValue;
                                break;
                            }
                        }
                    }
                }
                // The extended value has uiSize / 8 bytes, so a 32-bit item gives ARRAY[0..3] OF
                // BYTE, and the value is written in brackets.
                if (item.bCompleteAccess)
                {
                    parameter = null;
                    lAddress = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;
                    String stType = "std:" + String.Format("ARRAY[0..{0}] OF BYTE", (item.uiSize / 8) - 1);
                    if (paramset.Contains(lAddress))
                    {
                        parameter = paramset.GetParameter(lAddress);
                        string stParamterType = "std:" + ((IDataElement)parameter).GetTypeString();
                        if (((IDataElement)parameter).VisibleName != stName || ((IDataElement)parameter).Description != item.sComment || stParamterType != stType)
                        {
                            paramset.RemoveParameter(lAddress);
                            parameter = null;
                        }
                    }
                    if (parameter == null)
                    {
                        parameter = (IParameter)paramset.AddParameter(lAddress, nameRef, descriptionRef, AccessRight.Read, rigths, ChannelType.None,
                            stType,
                            section);
                    }
                    if (parameter != null)
                    {
                        ((IDataElement)parameter).Value = "[" + item.sValue + "]";
                    }
                }
                else
                {
                    // delete extended value
                    lAddress = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;
                    if (paramset.Contains(lAddress))
                    {
                        paramset.RemoveParameter(lAddress);
                    }

                }


            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the same _idnList to every slave and module connector.
        /// </summary>
        public void SaveIDNToConfig()
        {
            foreach (IConnector con in _device.Connectors)
            {
                if (con.ModuleType == ETCConstants.SLAVE_TYPE || con.ModuleType == ETCConstants.MODULE_TYPE)
                {
                    SaveIDNToConfig(con);
                }
            }
        }
        /// <summary>
        /// Counterpart of DeleteSDOConfig for IDN entries, removing positions from _idnList.Count,
        /// or from 0 with bDeleteAll, up to the stored count.
        /// </summary>
        public void DeleteIDNConfig(IConnector con, bool bDeleteAll)
        {
            int iMaxIndices = 0;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
            {
                String sNumberofIdns = ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS)).Value;
                if (String.IsNullOrEmpty(sNumberofIdns) == false)
                {
                    Int32.TryParse(sNumberofIdns, out iMaxIndices);
                }
                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS);
            }
            int iCount = _idnList.Count;
            if (bDeleteAll == true)
            {
                iCount = 0;
            }
            for (int i = iCount; i < iMaxIndices; i++)
            {
                long lAddress = ETCConstants.ETC_IDN_START_ADDRESS + i;
                if (con.HostParameterSet.Contains(lAddress))
                {
                    con.HostParameterSet.RemoveParameter(lAddress);
                }
                lAddress = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + i;
                if (con.HostParameterSet.Contains(lAddress))
                {
                    con.HostParameterSet.RemoveParameter(lAddress);
                }
            }
        }
        /// <summary>
        /// Same sequence as SaveSDOToConfig in the IDN section: remove surplus entries, write the
        /// count, then write each item at positions 0 onward.
        /// </summary>
        public void SaveIDNToConfig(IConnector con)
        {
            // remove all old entries for newly save
            DeleteIDNConfig(con, false);

            IParameterSet2 paramset = null;
            IStringTable stringTable = null;
            try
            {
                paramset = con.HostParameterSet as IParameterSet2;
                stringTable = paramset.StringTable;
            }
            catch
            {

            }
            if (paramset != null)
            {
                IParameterSection2 section = SectionHelper.GetOrCreateSection(paramset, null, ETCConstants.ETC_PARAMETERSECTION_IDN);
                if (section != null)
                {
                    IStringRef descriptionRef = stringTable.CreateStringRef(String.Empty, String.Empty, String.Empty);
                    IStringRef nameRef = stringTable.CreateStringRef(String.Empty, String.Empty, ETCConstants.ETC_NAME_NUMBER_OF_IDN_CONFIGS);
                    IParameter parameter;
                    if (!paramset.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
                    {
                        parameter = paramset.AddParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS,
                            nameRef, descriptionRef,
                                AccessRight.Read, AccessRight.ReadWrite, ChannelType.None,
                            "std:UINT", section);
                    }
                    else
                    {
                        parameter = paramset.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS);
                    }
                    if (parameter != null)
                    {
                        parameter.Value = _idnList.Count.ToString();
                    }
                    UInt32 iNumberLines = 0;
                    int iAddress = 0;
                    for (int i = 0; i < _idnList.Count; i++)
                    {
                        SDOITEM item = (SDOITEM)_idnList[i];
                        if (item.bJumpLineWhenError) // only recalculate BIT address when we have a defined jumpline
                        {
                            item.uiJumpLine += iNumberLines;
                        }

                        SaveIDNItem(item, iAddress, paramset, section);
                        iAddress++;

                    }
                }
            }
        }

        //--------------------EDS------------------------------------
        public CanEdsFile OpenEdsFile()
        {
            // Opens and parses the EDS file on each call while no failure has occurred; the stream
            // stays open until CloseEdsFile. After an exception the flag blocks retries, and the
            // last parsed file, possibly null, is returned.
            if (_device != null && _device.DeviceInfo != null)
            {
                IRepositoryFileReference resourceinfo = _device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_EDS];
                if (resourceinfo != null)
                {
                    try
                    {
                        if (_bEDSFileMissing == false)
                        {
                            _stream = resourceinfo.OpenFileStream();
                            _edsFile = new CanEdsFile(_stream, resourceinfo.Name + ".eds");
                        }
                    }
                    catch
                    {
                        _bEDSFileMissing = true;
                    }
                }
            }
            return _edsFile;
        }
        /// <summary>
        /// Closes the stream of the last OpenEdsFile; the parsed file stays set for later queries.
        /// </summary>
        public void CloseEdsFile()
        {
            if (_stream != null)
            {
                _stream.Close();
            }
        }

        /// <summary>
        /// Builds one item from the EDS. For an object with sub-entries, subindex 0 is queried as
        /// -1, and such an entry gets no type, size, default or value. Example: iMaxSub 3 and
        /// subindex 0 query -1, then store subindex 0 again.
        /// </summary>
        private SDOITEM GetItemData(int iIndex, int iSubIndex, int iMaxSub)
        {
            SDOITEM item = new SDOITEM();
            item.uiIndex = (UInt32)iIndex;
            if (iMaxSub > 0 && iSubIndex == 0)
            {
                iSubIndex = -1;
            }
            item.bIsMappable = _edsFile.GetPDOMapping(iIndex, iSubIndex);
            item.bIsWritable = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant().Contains("W");
            if ((iMaxSub == 0) || (iSubIndex > 0))
            {
                int iType = _edsFile.GetDataTypeIndex(iIndex, iSubIndex);
                // EDS data type numbers 1 to 8 map to IEC types with their bit sizes; any other
                // number gives size 0 and an empty type name.
                switch (iType)
                {
                    case 1: // bool
                        item.uiSize = 1;
                        item.sDataType = "BOOL";
                        break;
                    case 2: // int8
                        item.uiSize = 8;
                        item.sDataType = "SINT";
                        break;
                    case 3: // int16
                        item.uiSize = 16;
                        item.sDataType = "INT";
                        break;
                    case 4: // int32
                        item.uiSize = 32;
                        item.sDataType = "DINT";
                        break;
                    case 5: // UInt8
                        item.uiSize = 8;
                        item.sDataType = "USINT";
                        break;
                    case 6: // UInt16
                        item.uiSize = 16;
                        item.sDataType = "UINT";
                        break;
                    case 7: // UInt32
                        item.uiSize = 32;
                        item.sDataType = "UDINT";
                        break;
                    case 8: // REAL32
                        item.uiSize = 32;
                        item.sDataType = "REAL";
                        break;
                    default:
                        item.uiSize = 0;
                        item.sDataType = "";
                        break;
                }
                // Defaults written as "0x10" become "16#10" and serve as both default and initial
                // value.
                String stDefault = _edsFile.GetDefaultValue(iIndex, iSubIndex);
                stDefault = stDefault.ToUpperInvariant().Replace("0X", "16#");
                item.sDefault = stDefault;
                item.sValue = stDefault;
            }
            else
            {
                item.sDataType = "";
                item.sDefault = "";
                item.sValue = "";
            }
            item.sFlags = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant();
            // An access type of "0" is treated as no flags.
            if (item.sFlags == "0")
            {
                item.sFlags = "";
            }
            item.sName = _edsFile.GetParameterName(iIndex, iSubIndex);

            if(iSubIndex == -1)
            {
                iSubIndex = 0;
            }
            item.usSubIndex = (ushort)iSubIndex;
            return item;
        }
        /// <summary>
        /// EDS counterpart of AddSDOItem: the item joins the list for its index, which is created
        /// on first use.
        /// </summary>
        private void AddSDOItem(int iIndex, int iSubIndex, int iMaxSub)
        {
            SDOITEM item = GetItemData(iIndex, iSubIndex, iMaxSub);

            ArrayList elements = FindItemsInArray((UInt32)iIndex);
            if (elements == null)
            {
                elements = new ArrayList();
                _sdoarray.Add(elements);
            }
            elements.Add(item);
        }
        /// <summary>
        /// Returns null when no EDS has ever been opened, even with a directory set through
        /// SdoArray, because the file is opened before the cache check.
        /// </summary>
        public ArrayList CreateObjectDirectoryFromEDS()
        {
            _edsFile = OpenEdsFile();
            if (_edsFile == null)
            {
                return null;
            }
            if (_sdoarray != null && _sdoarray.Count > 0)
            {
                return _sdoarray;
            }

            _sdoarray = new ArrayList();
            // Objects are taken by position 1..nSupportedObjects, and index 0x1027 is left out.
            // Objects with sub-entries add each existing subindex below iMaxSub; objects without
            // add the entry for -1, stored as subindex 0.
            for (int i = 1; i <= _edsFile.nSupportedObjects; i++)
            {
                
                int iIndex = (int)_edsFile.GetObjectIndexInRange(0, 0xFFFF, i);
                if (iIndex != 0x1027)
                {
                    int iMaxSub = _edsFile.GetSubNumber(iIndex, true);
                    for (int j = 0; j < iMaxSub; j++)
                    {
                        if (_edsFile.HasObject(iIndex, j))
                        {
                            AddSDOItem(iIndex, j, iMaxSub);
                        }
                    }
                    if (iMaxSub == 0)
                    {
                        // values with subindex 0
                        if (_edsFile.HasObject(iIndex, -1))
                        {
                            AddSDOItem(iIndex, -1, iMaxSub);
                        }
                    }
                }
            }
            CloseEdsFile();

            return _sdoarray;
        }

        /// <summary>
        /// Triggers parsing and returns the Physics text of the last matching device, or "YY" when
        /// none matched.
        /// </summary>
        public string DevicePhysics
        {
            get
            {
                ReadDescription();
                return _stPhysics;
            }
        }


        /// <summary>
        /// True only when at least one safety mapping entry matched an item of the module
        /// dictionary.
        /// </summary>
        public bool HasSafetyParams
        {
            get
            {
                ReadDescription();
                return _bHasSafetyParamMapping;
            }
        }
        public ArrayList GetSafetyParams
        {
            get
            {
                ReadDescription();
                return _safetyParams;
            }
        }
        /// <summary>
        /// Returns the list as it stands without triggering ReadDescription; it is null until a
        /// description with a safety mapping has been read.
        /// </summary>
        public ArrayList GetSafetyParamsNoReadDescription
        {
            get
            {
                return _safetyParams;
            }
        }
        /// <summary>
        /// Mapping length in bytes; 0 until ReadDescription has processed a module with a safety
        /// parameter mapping.
        /// </summary>
        public UInt32 GetSafetyParamLength
        {
            get
            {
                return _uiSafetyParamLength;
            }
        }


        /// <summary>
        /// Decodes a CoE emergency message.
        /// </summary>
        /// <param name="byCoeData">CoE data</param>
        /// <param name="Converter">message language specifier</param>
        /// <returns>A string with format specifier %d, %b and others, that will be processed after decoding</returns>
        internal string CreateDiagMessage(byte[] byCoeData, IConverterToIEC Converter)
        {
            // The message id is read at byte 6, the parameter count from the high byte of the
            // 16-bit value at byte 4, and parameters start at byte 16; all reads go through
            // BitConverter, which follows the machine's byte order.
            try
            {
                ushort msgId = BitConverter.ToUInt16(byCoeData, 6);
                ushort paramLen = (ushort)((BitConverter.ToUInt16(byCoeData, 4) >> 8) & 0xFF);
                int offset = 16;
                List<object> decoded = new List<object>();
                for (int i = 0; i < paramLen; i++)
                {
                    // Each parameter starts with a 16-bit descriptor: the top four bits choose the
                    // kind, the low 12 bits a type code or a length. Example: 0x2005 reads five
                    // ASCII bytes, 0x0006 a 16-bit unsigned value.
                    ushort param = BitConverter.ToUInt16(byCoeData, offset);
                    offset += 2;
                    object obj = null;
                    int mask = param & 0xF000;
                    switch (mask)
                    {
                        // Codes 1 to 7 read BOOL, SINT, INT, DINT, USINT, UINT and UDINT of 1, 1,
                        // 2, 4, 1, 2 and 4 bytes; any other code adds null and leaves the offset.
                        case 0x0000:
                            mask = param & 0x0FFF;
                            switch (mask)
                            {
                                case 0x0001:
                                    obj = BitConverter.ToBoolean(byCoeData, offset);
                                    offset += 1;
                                    break;
                                case 0x0002:
                                    obj = (sbyte)byCoeData[offset];
                                    offset += 1;
                                    break;
                                case 0x0003:
                                    obj = BitConverter.ToInt16(byCoeData, offset);
                                    offset += 2;
                                    break;
                                case 0x0004:
                                    obj = BitConverter.ToInt32(byCoeData, offset);
                                    offset += 4;
                                    break;
                                case 0x0005:
                                    obj = byCoeData[offset];
                                    offset += 1;
                                    break;
                                case 0x0006:
                                    obj = BitConverter.ToUInt16(byCoeData, offset);
                                    offset += 2;
                                    break;
                                case 0x0007:
                                    obj = BitConverter.ToUInt32(byCoeData, offset);
                                    offset += 4;
                                    break;
                            }
                            break;
                        // Kind 1 turns the bytes into dash-separated hex text, such as "01-0A".
                        case 0x1000:
                            obj = BitConverter.ToString(byCoeData, offset, param & 0x0FFF);
                            offset += param & 0x0FFF;
                            break;
                        case 0x2000:
                            obj = System.Text.Encoding.ASCII.GetString(byCoeData, offset, param & 0x0FFF);
                            offset += param & 0x0FFF;
                            break;
                        case 0x3000:
                            obj = System.Text.Encoding.Unicode.GetString(byCoeData, offset, param & 0x0FFF);
                            offset += param & 0x0FFF;
                            break;
                        // Kind 4 is a text id resolved through FindMessageText, which prefixes the
                        // id in parentheses.
                        case 0x4000:
                            ushort textId = BitConverter.ToUInt16(byCoeData, offset);
                            obj = FindMessageText(textId, Converter);
                            offset += 2;
                            break;
                    }
                    decoded.Add(obj);
                }
                // With a message id, its text serves as a printf-style format for the decoded
                // values; without one, the values are listed with spaces. Reading past the buffer
                // or any other error yields the parse error text.
                if (msgId > 0)
                {
                   return new PrintFImplementation(FindMessageText(msgId, Converter)).Printf(decoded.ToArray());
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    foreach(object item in decoded)
                    {
                        sb.Append(item);
                        sb.Append(" ");
                    }
                    return sb.ToString();
                }
            }
            catch
            {
                return  Strings.ErrorParsingMessage;
            }
        }

        /// <summary>
        /// Finds the home location message language.
        /// </summary>
        /// <param name="uiTextId">text message id</param>
        /// <param name="Converter">numeric format</param>
        /// <returns></returns>
        internal string FindMessageText(uint uiTextId, IConverterToIEC Converter)
        {
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture; //We find only in current culture or default culture
            string stMessageText = string.Empty;
            // DiagnosticsType triggers ReadDescription but stays null until
            // CreateObjectDirectoryFromXML has run, and then every id counts as unknown. Every
            // message with a matching id is examined, so a later match overwrites an earlier one.
            if (DiagnosticsType != null && DiagnosticsType.DiagMessage != null)
            {
                foreach (DiagnosticsTypeDiagMessage messageType in DiagnosticsType.DiagMessage)
                {
                    // Text ids may be "#x" hex or decimal; ids that fail to parse never match.
                    if (GetHexValue(messageType.TextId, out uint msgId) && msgId == uiTextId)
                    {
                        // With several texts, one whose culture equals the current UI culture is
                        // chosen, and a specific culture also matches when the UI culture is its
                        // neutral parent, so a German-Germany text matches a German UI. Otherwise
                        // the 1033 entry, then the first text, is used.
                        if (messageType.MessageText.Length > 1)
                        {
                            foreach (NameType nameType in messageType.MessageText)
                            {
                                if (int.TryParse(nameType.LcId, out int lcId))
                                {
                                    CultureInfo infoCurrent = CultureInfo.GetCultureInfo(lcId);
                                    if (cultureInfo.Equals(infoCurrent) || (!infoCurrent.IsNeutralCulture && cultureInfo.Equals(infoCurrent.Parent)))
                                    {
                                        stMessageText = nameType.Value;
                                    }
                                }
                            }
                            if(stMessageText == string.Empty)
                            {
                                foreach (NameType nameType in messageType.MessageText)
                                {
                                    if (int.TryParse(nameType.LcId, out int lcId))
                                    {
                                        if(1033 == lcId) //us as fallback
                                        {
                                            stMessageText = nameType.Value;
                                        }
                                    }
                                }
                            }
                            if (stMessageText == string.Empty)
                            {
                                stMessageText = messageType.MessageText[0].Value;
                            }
                        }
                        else
                        {
                            stMessageText = messageType.MessageText[0].Value;
                        }
                    }
                }
            }
            // Unknown ids get the unknown-text string; either way the id, formatted as a word by
            // the given converter, is put in parentheses in front.
            if (stMessageText == string.Empty)
            {
                stMessageText = Strings.ErrorUnknownTextID; 
            }
            stMessageText = "(" + Converter.GetInteger(uiTextId, TypeClass.Word) + ") " + stMessageText;
            return stMessageText;
        }
        #endregion
    }
}
