/*
 * Turns the DTM data in infoex into a CANopen slave device description and writes it to stream
 * through one description builder. That builder collects all strings, types, file references,
 * connectors and parameters, and BuildDeviceDescription serializes it only at the end. The EDS
 * path is taken from FdtDeviceTypeXml, and the EDS supplies identity values and optional [toolN]
 * sections. Those sections add required libraries, FB instances and the SDO parameters.
 * Identification comes from the FDT type XML when it holds a numeric manufacturer plus product
 * code, and otherwise from names and versions in infoex. Any exception ends the method with an
 * empty string; on success it returns the EDS folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceEditorCANbus {
	#region CAN slave device description factory
	/// <summary>
	/// Represents a factory used by the FDT Communication Manager to create a DeviceDescription.xml file for a CANopen slave device.
	/// </summary>
	public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3 {

		/// <summary>
		/// Returns the folder of the EDS file, or an empty string when no EDS name was found or
		/// anything failed. nIndex picks the one DtmDeviceType child kept in the dtmDeviceTypeInfo
		/// attribute.
		/// </summary>
		public string CreateDtmCANopenDevice(Stream stream, IDtmInformationExchange infoex, int nIndex) {

			try	{

				// The namespaces are set before anything is added, so every string, type and file
				// reference created below gets the local prefixes.
				IBuilder2 e = APEnvironment.CreateDeviceDescriptionBuilder();
				e.SetStringsNamespace(PREFIX_LOCAL);
				e.SetTypesNamespace(PREFIX_LOCAL_TYPES);
				e.SetFilesNamespace(PREFIX_LOCAL);

				// ==== add strings ===================

				string devEdsFileName = string.Empty;
				// Stays null when no EDS name is found in FdtDeviceTypeXml, and the EDS-dependent
				// steps further down check for that.
				CanEdsFile devEds = null;
				IBuilderDeviceIdentification idendification = null;

				// addLibs keeps only the tool sections that form a valid library, while sections
				// keeps every tool section found, because the SDO lists are read from all of them.
				List<AdditionalLibrary> addLibs = new List<AdditionalLibrary>(1);

				List<IniSection> sections = new List<IniSection>();

				// These stay empty when the EDS cannot be read, and later checks test for the
				// empty value to choose fallbacks or skip parameters.
				string revNumber = string.Empty;
				string vendId = string.Empty;
				string prodCode = string.Empty;
				string prodRev = string.Empty;

				//Linux compatibility (IllegalChars)
				string s = infoex.DeviceName;
				// Each invalid file name or path character becomes an underscore, e.g. "Drive A/B"
				// gives "Drive A_B". The cleaned name s is used as the device name, the warning
				// prefix and the fallback type id.
				foreach (char c in Path.GetInvalidFileNameChars())
					s = s.Replace(c.ToString(), "_");
				
				foreach (char c in Path.GetInvalidPathChars())
					s = s.Replace(c.ToString(), "_");
				
				//Eds File and Addional Config Xml
				try {
					IniFile iniFile = new IniFile();
					// The EDS path is the text between the first two double quotes after
					// "deviceTypeInformation". For deviceTypeInformation="C:\eds\dev.eds" it
					// yields C:\eds\dev.eds. A match at position 0 is handled like no match.
					int ind = infoex.FdtDeviceTypeXml.IndexOf("deviceTypeInformation");
					int indlength = 0;
					if (ind > 0) {

						UInt32 temp = 0;
						ind += infoex.FdtDeviceTypeXml.Substring(ind).IndexOf("\"") + 1;
						indlength = infoex.FdtDeviceTypeXml.Substring(ind).IndexOf("\"");
						devEdsFileName = infoex.FdtDeviceTypeXml.Substring(ind, indlength);
						
						devEds = new CanEdsFile(devEdsFileName);
			
						// The revision, vendor number and product number are turned into decimal
						// strings, and temp is reused for each out value.
						revNumber = devEds.DeviceVersion;
						devEds.GetProductRevision(out temp);
						prodRev = temp.ToString();
						devEds.GetVendorNumber(out temp);
						vendId = temp.ToString();
						devEds.GetProductNumber(out temp);
						prodCode = temp.ToString();

						// The same EDS is also loaded as an INI file so that the custom [tools]
						// and [toolN] sections can be read.
						iniFile.Load(devEdsFileName);

						IniSection sec = null;
						int items = 0;

						// [tools] items=N announces sections [tool1] to [toolN]. A missing or
						// non-numeric count leaves items at 0, so no tool section is read, and
						// numbered sections that are absent are skipped.
						if ((sec = iniFile.ReadSection("tools")) != null) {
							IniSectionEntry itemsEntry = sec.GetSectionEntry("items");
							if (itemsEntry != null) int.TryParse(itemsEntry.GetValue(), out items );
						}

						for (int i = 0; i < items ;i++) {
							if ((sec = iniFile.ReadSection("tool" + (i+1) + "")) != null) {
								sections.Add(sec);
								AdditionalLibrary lib = new AdditionalLibrary(sec);
								if (lib.IsValid)
									addLibs.Add(lib);
							}
						}
					}
				} catch {}

				// A missing EDS only produces a warning tagged with the cleaned device name, and
				// building continues.
				if (!AuthFile.Exists(devEdsFileName))
					APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance, new CANbusMessage("[" + s + "] " + 
					                                                                                          Strings.Error_MissingEds, Severity.Warning));
				
				//Indentifcation & feature check
				bool bCheckconsistency = false;
				// Identification from the FDT type XML needs a manufacturer value plus a numeric
				// product code. E.g. manufacturer "12" and product code "345" give val "12345" and
				// the type id REMOTE_DEVICE + "-12345". If Convert.ToUInt64 throws, the catch
				// skips the rest and bCheckconsistency stays false.
				if (!string.IsNullOrEmpty(infoex.FdtXmlType)) {

					try {
						string prefix = string.Empty;
						string val = string.Empty;

						XmlDocument typeDoc = new XmlDocument();
						typeDoc.XmlResolver = null;
						typeDoc.LoadXml(infoex.FdtXmlType);
						// GetPrefixOfNamespace gives an empty string when the DTMIdent schema has
						// no prefix, so attributes are then read unprefixed. Otherwise they are
						// read as "prefix:value".
						prefix = typeDoc.GetElementsByTagName("FDT")[0].GetPrefixOfNamespace("x-schema:DTMIdentSchema.xml");
						if (prefix != string.Empty) prefix += ":";

						val = typeDoc.GetElementsByTagName("IdManufacturer")[0].Attributes[prefix + "value"].Value;

						foreach(XmlNode node in typeDoc.GetElementsByTagName("IdValue"))	{
							XmlAttribute att = node.Attributes[prefix + "protocolSpecificName"];
							if (att != null)	{
								if (att.Value.ToUpperInvariant() == "PRODUCT CODE") {
									val += node.Attributes[prefix + "value"].Value;
									Convert.ToUInt64(val);
									bCheckconsistency = true;
								}
								else if (revNumber == string.Empty && att.Value.ToUpperInvariant() == "REVISION NUMBER")	{
									XmlAttribute att1 = node.Attributes[prefix + "value"];
									if (att1 != null)	{
										revNumber = "Revision=" + att1.Value;
									}
								}
							}
						}
						//Revision = Software = User Table specified
						if (revNumber == string.Empty) {
							if (!string.IsNullOrEmpty(infoex.SoftwareRevision))
								revNumber = "SoftwareVersion=" + infoex.SoftwareRevision;
							if (!string.IsNullOrEmpty(infoex.HardwareRevision))
								revNumber += " HardwareVersion=" + infoex.HardwareRevision;
						}
						
						idendification = e.CreateDeviceIdentification(CANConstants.REMOTE_DEVICE,
							CANConstants.REMOTE_DEVICE + "-" + val, revNumber);
					} 
					catch {}
				}
				
				// Without a validated product code, an identification possibly built above is
				// replaced. The revision then falls back to infoex.Version.
				if (!bCheckconsistency) {   // only readinginternal id section not complete
					if (revNumber == string.Empty)
						revNumber = infoex.Version;

					// Without a DeviceTypeId, the cleaned name up to " (" is used, e.g. "Drive X
					// (v2)" gives REMOTE_DEVICE + "-Drive X". A " (" at index 0 or 1 is not cut.
					if (infoex.DeviceTypeId == string.Empty) {
						string temp = s;
						int ind1 = temp.IndexOf(" (");
						if (ind1 > 1) temp = temp.Substring(0 , ind1);
						temp = CANConstants.REMOTE_DEVICE + "-" + temp;
						idendification = e.CreateDeviceIdentification(CANConstants.REMOTE_DEVICE, temp, revNumber);
					}
					else
						idendification = e.CreateDeviceIdentification(CANConstants.REMOTE_DEVICE, CANConstants.REMOTE_DEVICE + "-" + infoex.DeviceTypeId, revNumber);
				}
				IBuilderStringRef deviceNameRef = e.AddStringRef(LANG_EN, "devicename", s);

				string devDesc = "CANopen device imported from DTM: " + infoex.DtmName;
				IBuilderStringRef deviceDescrRef = e.AddStringRef(LANG_EN, "typedevicedescription", devDesc);
				IBuilderStringRef vendorRef = e.AddStringRef(LANG_EN, "vendor", infoex.Vendor);

				IBuilderFileRef IconRef = null;
				IBuilderFileRef DeviceImage = null;
				// Icon and bitmap files are written only when a temp directory is available. A
				// failed write is ignored and leaves its reference null for CreateDeviceInfo.
				if (!string.IsNullOrEmpty(GetTempDirectory()))
				{
					if (infoex.Icon != null)
					{
						try
						{
							string iconFileName = Path.Combine(GetTempDirectory(), "DeviceIcon.ico");
							using (AuthFileStream fileStream = new AuthFileStream(iconFileName, FileMode.Create))
							{
								infoex.Icon.Save(fileStream);
							}
							IconRef = e.AddFileRef(LANG_EN, "local", "DeviceIcon", iconFileName);
						}
						catch
						{
						}
					}

					try
					{
						if (infoex.Bitmap != null)
						{
							string bitmapFileName = Path.Combine(GetTempDirectory(), "DeviceImage.bmp");
							using (AuthFileStream fileStream = new AuthFileStream(bitmapFileName, FileMode.Create))
							{
								// The bitmap is saved in its RawFormat, so the file keeps the
								// image's own encoding even though it is named .bmp.
								infoex.Bitmap.Save(fileStream, infoex.Bitmap.RawFormat);
							}
							DeviceImage = e.AddFileRef(LANG_EN, "local", "DeviceImage", bitmapFileName);
						}
					}
					catch
					{
					}
				}

				// The EDS is referenced by the name devEds reports, and it is attached to the
				// device info once that object exists.
				IBuilderFileRef edsFile = null;
                if (devEds!=null)
                    edsFile = e.AddFileRef(LANG_EN, "local", "EDSFile", devEds.GetFileName());

				IBuilderDeviceInfo deviceInfo = e.CreateDeviceInfo(deviceNameRef, deviceDescrRef, vendorRef, string.Empty, DeviceImage, IconRef);
				IBuilderDevice2 device = e.CreateDevice2(false, idendification, deviceInfo);

				// The single CANopen connector has id 1 and child role and hangs on slot adapter
				// 1.
				IBuilderSlotAdapter slotAdapter1 = device.CreateSlotAdapter(1, false);

				if (edsFile != null)
					deviceInfo.AddFileRef(CANConstants.FILEKEY_COMMON_EDS, edsFile);
				
				IBuilderConnector3 ibuilderConn1 = (IBuilderConnector3)device.AddConnector(CANConstants.REMOTE_DEVICE, "Common.CANopen", slotAdapter1);

				ibuilderConn1.SetConnectorRole(ConnectorRole.Child);
				ibuilderConn1.SetExplicit(false);
				ibuilderConn1.SetHostPath(-1);
				ibuilderConn1.SetConnectorId(1);

				IBuilderStringRef intrConName = e.AddStringRef(LANG_EN, "interfaceName", "CANopen");
				ibuilderConn1.SetInterfaceName(intrConName);

				// even if no additional config xml is found, we need to supply a RemoteDevice FB instance for modifications through
				// RemoteDeviceInterface - with a unique name
				string sInstName = CANConstants.REMOTEDEVICE_FB_BASENAME;
				if (addLibs.Count > 0)
					sInstName = CANConstants.REMOTEDEVICE_FB_BASENAME + "_RemoteDevice";

				// The CAN configuration library with its RemoteDevice FB instance is always
				// required, and each valid tool library is added after it.
				IBuilderExtendedDriverInfo3 extDriverInfo = (IBuilderExtendedDriverInfo3)ibuilderConn1.SetExtendedDriverInfo(false);
				IBuilderLib lib1 = extDriverInfo.AddRequiredLib(CANConstants.REQUIREDLIB_CANCONFIG, CANConstants.REQUIREDLIB_VENDOR_3S, 
				                                                CANConstants.REQUIREDLIB_CANCONFIG_VERSION, CANConstants.REQUIREDLIB_CANCONFIG, CANConstants.REQUIREDLIB_CANCONFIG);
				IBuilderFB fb1 = lib1.AddFBInstance(CANConstants.REMOTEDEVICE_FB_NAME, sInstName);
				fb1.SetInitialize(CANConstants.REMOTEDEVICE_FB_INITIALIZE_METHOD);

				foreach (AdditionalLibrary lib in addLibs) {
						
					// The overload with a placeholder is used only when the tool section gives
					// one.
					if (lib.LibPlaceholder == string.Empty)
						lib1 = extDriverInfo.AddRequiredLib(lib.LibName, lib.LibVendor, lib.LibVersion, lib.LibIdentifier);
					else		
						lib1 = extDriverInfo.AddRequiredLib(lib.LibName, lib.LibVendor, lib.LibVersion, lib.LibIdentifier, lib.LibPlaceholder);
						
					if (lib.FbInstanceName == string.Empty)
						fb1 = lib1.AddFBInstance(lib.FbName, CANConstants.REMOTEDEVICE_FB_BASENAME);
					else
						fb1 = lib1.AddFBInstance(lib.FbName, lib.FbInstanceName);
						
					// An init method is set only when the tool section names one.
					if (lib.FbInitMethod != string.Empty)
						fb1.SetInitialize(lib.FbInitMethod);
				}

				// Runs before the parameters below, several of which name localTypes types such as
				// FLAGS_Options and Struct_SDOParameters.
				CreateCANopenTypes(e);

				// add parameters
				IBuilderAddParameter c1SlotElements = ibuilderConn1.AddParameterSection(e.AddStringRef(LANG_EN,
				                                                                                      "CANParameter", "CAN-Parameter"));

				// The node address is typed by the node-id range type and defaults to 1. It is
				// read-write offline and downloaded.
				IBuilderStringRef paraNameRef = e.AddStringRef(LANG_EN, "DeviceAddress", "DeviceAddress");
				IBuilderValueType paraTypeRef = e.CreateValueType(CANConstants.CAN_RANGETYPE_NODEID);
				paraTypeRef.SetDefaultValue("1");
				IBuilderParameter2 parameter = (IBuilderParameter2)c1SlotElements.AddParameter((int)CANConstants.CAN_DEVICE_NODEID, CANConstants.CAN_RANGETYPE_NODEID,paraNameRef,
				                                                                               paraTypeRef);

				parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite); //Read/Write
				parameter.SetAttributeDownload(true);
				parameter.SetAttributeFunctional(false);
				parameter.SetDescription(paraNameRef);

				// All five option flags default to FALSE, and the parameter is read-only online.
				paraNameRef = e.AddStringRef(LANG_EN, "GeneralOptions", "General Options");
				IBuilderValueType paraTypeRef1 = e.CreateValueType("localTypes:FLAGS_Options");
				paraTypeRef1.AddElementValue("FLAG_DCF_Write", "FALSE");
				paraTypeRef1.AddElementValue("FLAG_CreateAllSDOs", "FALSE");
				paraTypeRef1.AddElementValue("FLAG_Optional", "FALSE");
				paraTypeRef1.AddElementValue("FLAG_NotInitialize", "FALSE");
				paraTypeRef1.AddElementValue("FLAG_ResetNode", "FALSE");
				parameter = (IBuilderParameter2)c1SlotElements.AddParameter((int)CANConstants.CAN_DEVICE_GENERALOPTIONS, "localTypes:FLAGS_Options",
				                                                            paraNameRef, paraTypeRef1);
				parameter.SetAttributeOnlineAccess(AccessRight.Read); //Read

				//Supported Functions bit field
				if (devEds != null && (devEds.SupportedFunctions & EDSsupported.SupportMultipleSDOChannel) == EDSsupported.SupportMultipleSDOChannel) {
					IBuilderParameterSection c1SlotSupFunc = ibuilderConn1.AddParameterSection(e.AddStringRef(LANG_EN, "SupportedFunctions", "Supported Functions"));

					paraNameRef = e.AddStringRef(LANG_EN, "SupportedFunctions", "Supported Functions");
					paraTypeRef1 = e.CreateValueType(CANConstants.CAN_BITFIELD_SUPPORTED_FUNCTIONS);
					paraTypeRef1.AddElementValue(CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS, "FALSE");
					parameter = (IBuilderParameter2)c1SlotSupFunc.AddParameter((int)CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS, CANConstants.CAN_BITFIELD_SUPPORTED_FUNCTIONS,
					                                                           paraNameRef, paraTypeRef1);
					parameter.SetAttributeOfflineAccess(AccessRight.Read); //Read
					parameter.SetAttributeOnlineAccess(AccessRight.Read); //Read
					parameter.SetAttributeDownload(false);
					parameter.SetAttributeFunctional(false);
					parameter.SetDescription(paraNameRef);
				}

				UInt32 vendid = 0;
				// The vendor id is written as an IEC hex literal, e.g. 419 becomes "16#1A3". A
				// parsed 0 is still added, unlike the product code and revision checks below.
				if (vendId != string.Empty && UInt32.TryParse(vendId, out vendid)) {
					paraNameRef = e.AddStringRef(LANG_EN, "Vendor_id", "Vendor ID");
					paraTypeRef = e.CreateValueType("std:DWORD");
					paraTypeRef.SetDefaultValue("16#" + Convert.ToString(vendid, 16).ToUpperInvariant());
					parameter = (IBuilderParameter2)c1SlotElements.AddParameter((int)CANConstants.CAN_DEVICE_CHECKVENDORDID, "std:DWORD", paraNameRef, paraTypeRef);
					parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite); //Read/Write
					parameter.SetAttributeOnlineAccess(AccessRight.Read); //Read
					parameter.SetAttributeDownload(true);
					parameter.SetDescription(paraNameRef);
				}

				// The product code and revision stay decimal. They are skipped when empty or zero
				// and are not downloaded, while the vendor id above is.
				if (prodCode != string.Empty && prodCode != "0") {
					paraNameRef = e.AddStringRef(LANG_EN, "Product_code", "Product Code");
					paraTypeRef = e.CreateValueType("std:DWORD");
					paraTypeRef.SetDefaultValue(prodCode);
					parameter = (IBuilderParameter2)c1SlotElements.AddParameter((int)CANConstants.CAN_DEVICE_CHECKPRODUCTNUMBER, "std:DWORD", paraNameRef, paraTypeRef);
					parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite); //Read/Write
					parameter.SetAttributeOnlineAccess(AccessRight.Read); //Read
					parameter.SetAttributeDownload(false);
					parameter.SetDescription(paraNameRef);
				}

				if (prodRev != string.Empty && prodRev != "0") {
					paraNameRef = e.AddStringRef(LANG_EN, "Product_revision", "Product Revision");
					paraTypeRef = e.CreateValueType("std:DWORD");
					paraTypeRef.SetDefaultValue(prodRev);
					parameter = (IBuilderParameter2)c1SlotElements.AddParameter((int)CANConstants.CAN_DEVICE_CHECKREVISIONNUMBER, "std:DWORD", paraNameRef, paraTypeRef);
					parameter.SetAttributeOfflineAccess(AccessRight.ReadWrite); //Read/Write
					parameter.SetAttributeOnlineAccess(AccessRight.Read); //Read
					parameter.SetAttributeDownload(false);
					parameter.SetDescription(paraNameRef);
				}

				//Dummy Parameter For Diag

				IBuilderStringRef paraNameRefDiag = null;
				// Five DummyParameter1 to DummyParameter5 entries with ids 6 to 10 go directly on
				// the connector rather than into a section. They have no access and are
				// downloaded.
				for (int i = 0; i < 5; i ++) {

					string s2 = "DummyParameter" + Convert.ToString(i+1);
					paraNameRefDiag = e.AddStringRef(null, s2, s2);
					paraTypeRef = e.CreateValueType("std:DWORD");
					paraTypeRef.SetDefaultValue("0");
					parameter = (IBuilderParameter2)ibuilderConn1.AddParameter(6 + i, "std:DWORD", paraNameRefDiag, paraTypeRef);
					parameter.SetAttributeDownload(true);
					parameter.SetAttributeOnlineAccess(AccessRight.None); //no access
					parameter.SetAttributeOfflineAccess(AccessRight.None); //no access
				}

				// The diagnosis text sits on the connector with info diagnosis type, and its
				// acknowledge flag sits in the CAN-Parameter section with ack type.
				paraNameRefDiag = e.AddStringRef(null, "DiagString", "Diag String");
				paraTypeRef = e.CreateValueType("std:STRING(255)");
				paraTypeRef.SetDefaultValue("");
				parameter = (IBuilderParameter2)ibuilderConn1.AddParameter(327936, "std:STRING(255)", paraNameRefDiag, paraTypeRef);
				parameter.SetAttributeOfflineAccess(AccessRight.None); //no access
				parameter.SetAttributeOnlineAccess(AccessRight.Read); //Read
				parameter.SetAttributeDownload(true);
				parameter.SetAttributeFunctional(false);
				parameter.AddCustomType("");
				parameter.SetAttributeDiag(DiagType.Info);
				parameter.SetDescription(paraNameRefDiag);

				IBuilderStringRef paraNameRefDiagAck = e.AddStringRef(null, "DiagAck", "Diag Acknowledge");
				paraTypeRef = e.CreateValueType("std:BOOL");
				paraTypeRef.SetDefaultValue("FALSE");
				parameter = (IBuilderParameter2)c1SlotElements.AddParameter(327937, "std:BOOL", paraNameRefDiagAck, paraTypeRef);
				parameter.SetAttributeOfflineAccess(AccessRight.None); //no access
				parameter.SetAttributeOnlineAccess(AccessRight.None); //no access
				parameter.SetAttributeDownload(true);
				parameter.SetAttributeFunctional(false);
				parameter.AddCustomType("");
				parameter.SetAttributeDiag(DiagType.Ack);
				parameter.SetDescription(paraNameRefDiagAck);

				//Parameters sections for SDOs, max number of the used ones is known, number of SDOs wih low index = number of Index
				IBuilderParameterSection slot1SDOSection = ibuilderConn1.AddParameterSection(e.AddStringRef(null, "SDOs", "SDOs"));

				// These lists hold the raw "index" or "indexsubsub" entries from all tool sections
				// until the SDO parameters are built.
				List<string> sendBeforeConfigSDOs = new List<string>();
				List<string> sendAfterConfigSDOs = new List<string>();
				int sendBeforeCFG = 0;
				int sendAfterCFG = 0;
				
				string sdoDataType = string.Empty;;
				bool sdoTimeoutAdded = false;
				
				// The SDO lists are declared outside this loop, so they collect the entries of
				// all tool sections and are emitted once after it.
				foreach (IniSection sec in sections) {

					// Each section gives a count N in "sendbefore" and entries sendbeforeconfig1
					// to sendbeforeconfigN, and missing numbered entries are skipped.
					string name = "sendbefore";
					IniSectionEntry entry = sec.GetSectionEntry(name);
					if (entry != null) int.TryParse(entry.GetValue(), out sendBeforeCFG);
					if (sendBeforeCFG > 0) {
						for (int i = 1; i <= sendBeforeCFG; i++ ) {
							name = "sendbeforeconfig" + i.ToString();
							entry = sec.GetSectionEntry(name);
							if (entry != null) {
								string val = entry.GetValue();
								sendBeforeConfigSDOs.Add(val);
							}
						}
					}
					
					// Same scheme for the entries sent after configuration.
					name = "sendafter";
					entry = sec.GetSectionEntry(name);
					if (entry != null) int.TryParse(entry.GetValue(), out sendAfterCFG);
					if (sendAfterCFG > 0) {
						for (int i = 1; i <= sendAfterCFG; i++ ) {
							name = "sendafterconfig" + i.ToString();
							entry = sec.GetSectionEntry(name);
							if (entry != null) {
								string val = entry.GetValue();
								sendAfterConfigSDOs.Add(val);
							}
						}
					}
					
					// A non-numeric timeout parses as 0 and is ignored. The accepted value is
					// shown with unit "us" and is read-write offline.
					name = "sdotimeoutus";
					entry = sec.GetSectionEntry(name);
					if (entry != null) {
						UInt32 sdotimeout = 0;
						UInt32.TryParse(entry.GetValue(), out sdotimeout);
						
						// The timeout parameter, id 0x11 in the SDO section, is added once, for the
						// first positive value.
						if (slot1SDOSection != null && sdotimeout > 0 && !sdoTimeoutAdded) {
							
							sdoDataType = "std:UDINT";
							paraTypeRef = e.CreateValueType(sdoDataType);
							paraTypeRef.SetDefaultValue(sdotimeout.ToString());
							paraNameRef = e.AddStringRef(null, "SDO_Timeout", "ODObject Timeout");
							IBuilderParameter2 parameter1 = (IBuilderParameter2)slot1SDOSection.AddParameter((int)CANConstants.CAN_DEVICE_SDOTIMEOUT, sdoDataType, paraNameRef,paraTypeRef);
							sdoTimeoutAdded = true;
							
							IBuilderStringRef paraUnit = e.AddStringRef(null, "unit_us", "us");
							parameter1.SetUnit(paraUnit);
							parameter1.SetAttributeOnlineAccess(AccessRight.Read);//Read
							parameter1.SetAttributeOfflineAccess(AccessRight.ReadWrite); //Read/Write
						}
					}
					
				}

				// The SDO parameters are built only when tool sections were read, which also means
				// devEds was created. The counter number runs across both passes, so before-config
				// entries get the lower ids.
				if (slot1SDOSection != null && sections.Count > 0) {
						int number = 0;

						for (int i = 0; i < 2; i++) {

							List<string> idxList = null;
							if (i == 0) idxList = sendBeforeConfigSDOs;
							else idxList = sendAfterConfigSDOs;
							foreach (string idxsub in idxList) {
								
								int idx = 0;
								int sub = 0;
								string idxSubEntry = idxsub;
								
								// "1017sub0" becomes "1017,0", giving hex index 0x1017 and
								// subindex 0. An entry without "sub" such as "1000" gives index
								// 0x1000 and subindex -1. Unparsable parts stay 0.
								if (idxSubEntry.Contains("sub")) {
									char[] chs = {','};
									string[] strs = idxSubEntry.Replace("sub" , ",").Split(chs);
									if (strs.Length == 2) {
										int.TryParse(strs[0], System.Globalization.NumberStyles.AllowHexSpecifier, null, out idx);
										int.TryParse(strs[1], System.Globalization.NumberStyles.AllowHexSpecifier, null, out sub);
									}
								}
								else {
									int.TryParse(idxSubEntry, System.Globalization.NumberStyles.AllowHexSpecifier, null, out idx);
									sub = -1;
								}
								
								if (devEds.HasObject(idx, sub)) {
									
									AccessType at = devEds.GetAccessType(idx, sub);
									// Constant or absent objects are skipped without using up a
									// number.
									if (at != AccessType.Const && at != AccessType.NotExist) {
										
										// The EDS default is lower-cased and its C hex prefix
										// turned into IEC form, e.g. "0x1F4" gives "16#1f4".
										string defValue = devEds.GetValue(idx, sub).ToLowerInvariant();

										string odname = devEds.GetObjectName(idx , sub);

										if ( defValue.Contains("0x") ) defValue = defValue.Replace("0x" ,"16#");

										int valType = devEds.GetDataTypeIndex(idx , sub);
										int siz = 0;
										// Sizes are in bits. Any other data type leaves siz at 0,
										// and that object is skipped.
										switch (valType) {
											case (int)DataType.boolean : siz = 1; break;
											case (int)DataType.integer8 :
											case (int)DataType.unsigned8 : siz = 8; break;
											case (int)DataType.integer16 :
											case (int)DataType.unsigned16 : siz = 16; break;
											case (int)DataType.integer32 :
											case (int)DataType.unsigned32 :
											case (int)DataType.float32 : siz = 32; break;
											default : break;
										}

										if (siz > 0  && siz <= 32) {
											
											string structName = "localTypes:Struct_SDOParameters";
											string realTypeName = "std:REAL";
											
											// Emitted SDOs get consecutive ids from
											// CAN_SDO_START_ADDRESS, e.g. the third one gets start
											// + 2.
											int structIdx = (int)CANConstants.CAN_SDO_START_ADDRESS + number;
											
											paraTypeRef = e.CreateValueType(structName);
											
											paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_INDEX , "16#" + idx.ToString("x"));
											
											// An entry without a subindex is written with subindex
											// 0.
											if (sub == -1)
												paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_SUBINDEX , "16#0");
											else
												paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_SUBINDEX , "16#" + sub.ToString("x"));
											
											paraNameRef = e.AddStringRef(null, "AutomapSDO" + ( number + 1), odname);
											
											// For float32 the struct value stays "0", and the real
											// default goes into a separate REAL parameter at
											// structIdx + 0x10000. A decimal comma becomes a dot,
											// so "1,5" gives "1.5".
											if (valType == (int)DataType.float32 ) {
												paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_VALUE, "0");

												IBuilderValueType paraTypeRefReal = e.CreateValueType(realTypeName);
												defValue = defValue.Replace(',' , '.');
												paraTypeRefReal.SetDefaultValue(defValue);
												slot1SDOSection.AddParameter(structIdx + 0x10000, realTypeName, paraNameRef,paraTypeRefReal);
											}
											else 
												paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_VALUE, defValue);
											
											paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_SIZE, siz.ToString());
											paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR, "FALSE");
											paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE,"FALSE");
											paraTypeRef.AddElementValue(CANConstants.CAN_PARAMETER_SDO_LINE, "16#0");
											
											parameter = (IBuilderParameter2)slot1SDOSection.AddParameter(structIdx ,structName, paraNameRef,paraTypeRef);
											parameter.SetAttributeOnlineAccess(AccessRight.Read);//Read
											
											// The custom type records which list the SDO came
											// from.
											if (i == 0) parameter.AddCustomType("SendBeforeConfig");
											else parameter.AddCustomType("SendAfterConfig");
											
											number++;
										}
									}
								}
							}
						}
						
						// The count parameter at 0x20000000 holds how many SDO parameters were
						// emitted for all tool sections.
						sdoDataType = "std:UINT";
						// The count is a UINT, read-only online, and stays 0 when every entry was
						// skipped.
						paraTypeRef = e.CreateValueType(sdoDataType);
						paraTypeRef.SetDefaultValue(number.ToString());
						paraNameRef = e.AddStringRef(null, "NumberOfSDOParameters", "Number of ODObject");
						int structId = (int)CANConstants.CAN_NUMBER_OF_SDO_ADDRESS;
						IBuilderParameter2 parameter1 = (IBuilderParameter2)slot1SDOSection.AddParameter(structId, sdoDataType, paraNameRef,paraTypeRef);
						parameter1.SetAttributeOnlineAccess(AccessRight.Read);//Read
				}

				// association of (visu) editors
				ibuilderConn1.AddShowEditor("DtmMainEditorPage");
				ibuilderConn1.AddShowEditor("DtmEditorPage");
				ibuilderConn1.AddShowEditor("ParameterEditor");
				ibuilderConn1.AddShowEditor("IOMappingEditor");
				ibuilderConn1.AddShowEditor("DeviceInformation");
				ibuilderConn1.AddShowEditor("StatusPage");

				// finally: the FDT specific information needed during runtime
				device.AddFunctionalAttribute("dtmName", infoex.DtmName);
				device.AddFunctionalAttribute("dtmVersion", infoex.Version);
				device.AddFunctionalAttribute("dtmVendor", infoex.Vendor);
				device.AddFunctionalAttribute("dtmType", infoex.DtmType);
				device.AddFunctionalAttribute("dtmProgID", infoex.ProgId);
				device.AddFunctionalAttribute("supportedFdtVersion", infoex.FdtVersion);
				device.AddFunctionalAttribute("ignoreDtmProcessChannels", "FALSE");
				device.AddFunctionalAttribute("dtmAllowRename", "TRUE");
				device.AddFunctionalAttribute("dtmAllowLazyAddingRemoving", "FALSE");

				// in case we have a gateway DTM, then we provide virtual IDM's connectors for all supported child DTM's protocols
				if (infoex.DtmType == DTM_TYPE_GATEWAY && infoex.SupportedProtocols != null) {

					int slotId = 2;

					foreach (string childProtocol in infoex.SupportedProtocols) {
						IBuilderVarAdapter varAdapter = device.CreateVarAdapter();

						IBuilderConnector3 childConnector =	(IBuilderConnector3)device.AddConnector(DTM_PARENT_CONNECTOR_ID, "Common.DTM." + childProtocol, varAdapter);
						childConnector.SetConnectorRole(ConnectorRole.Parent);
						childConnector.SetExplicit(false);
						childConnector.SetConnectorId(slotId++);
						childConnector.SetHostPath(1);
					}
				}

				// FdtXml is written unescaped inside FDT/DtmInfo under the three schema
				// namespaces, so it must already be well-formed XML for the reparse below.
				StringWriter sw = new StringWriter();
				XmlTextWriter xw = new XmlTextWriter(sw);
				xw.Formatting = Formatting.Indented;

				xw.WriteStartDocument();
				xw.WriteStartElement("FDT");
				xw.WriteAttributeString("xmlns", "x-schema:DTMInformationSchema.xml");
				xw.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
				xw.WriteAttributeString("xmlns:fdtappid", "x-schema:FDTApplicationIdSchema.xml");
				xw.WriteStartElement("DtmInfo");
				xw.WriteRaw(infoex.FdtXml);
				xw.WriteEndElement();
				xw.WriteEndElement();
				xw.WriteEndDocument();

				StringWriter swdevtype = new StringWriter();
				XmlTextWriter xwdevtype = new XmlTextWriter(swdevtype);
				xwdevtype.Formatting = Formatting.Indented;

				// Only the child at position nIndex of the first DtmDeviceTypes element is kept,
				// walking back from the last child. With 3 children and nIndex 1, children 2 and 0
				// are removed. An nIndex outside the range removes all of them, and a single child
				// is never touched.
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(sw.ToString());
				XmlNodeList nodeList = doc.GetElementsByTagName("DtmDeviceTypes");
				if (nodeList != null && nodeList[0].ChildNodes.Count > 1) {

					XmlNode node = nodeList[0].LastChild;
					for (int i = nodeList[0].ChildNodes.Count -1 ; i > -1 ; i--) {
						if (i != nIndex && node != null) {
							XmlNode nodetemp = node.PreviousSibling;
							nodeList[0].RemoveChild(node);
							node = nodetemp;
						}
						else node = node.PreviousSibling;
					}
				}
				doc.WriteTo(xwdevtype);

				// The trimmed document is stored as CDATA, so its markup is kept as text inside
				// the attribute.
				string info = "<![CDATA[" + swdevtype.ToString() + "]]>";
				device.AddFunctionalAttribute("dtmDeviceTypeInfo", info);
				// Must come after every addition, including dtmDeviceTypeInfo, because this
				// serializes the whole builder to stream.
				e.BuildDeviceDescription(stream);

				// Returns the part before the last backslash, e.g. "C:\eds\dev.eds" gives
				// "C:\eds". A path without a backslash throws and ends in the empty return.
				if (devEdsFileName != string.Empty)
					return devEdsFileName.Substring(0, devEdsFileName.LastIndexOf("\\"));
			}
			catch
			{
			}
			// Reached when no EDS name was found or when any step above threw.
			return string.Empty;
		}
	}
	#endregion
}
