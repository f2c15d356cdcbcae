/*
 * Turns parsed EtherCAT slave XML entries into device description streams for the device
 * framework. GetDeviceDescription picks an entry by index and sends it to the builder method for
 * its kind. For a logical safety device, CreateLogicalDevice builds identity, a master connector,
 * General parameters and, through external converters, a safety parameter section, then writes the
 * result to the stream. The CreateNameType overloads turn localized name lists into string
 * references for that builder.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using DeviceDescriptionBuilder = PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Ethercat.EtherCATModuleClass;

using PELTELOR.ElreVia.Ethercat;


namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverterMessages
	{
		/// <summary>
		/// Precondition: dev must be an ETCLogicalDevice, because it is cast with "as" and
		/// dereferenced without a null check. GetDeviceDescription only calls this for such
		/// entries.
		/// </summary>
		internal void CreateLogicalDevice(Stream stream, ETCDevice dev)
		{
			// Namespaces are set before any string, type or file reference is added, so every
			// later reference is created in the local namespaces.
			var builder = APEnvironment.CreateDeviceDescriptionBuilder();
			builder.SetStringsNamespace(PREFIX_LOCAL);
			builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
			builder.SetFilesNamespace(PREFIX_LOCAL);

			// The import plugin version is recorded only when the builder supports the IBuilder5
			// interface; otherwise the step is skipped.
			var builder5 = builder as ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder5;
			if (builder5 != null)
			{
				builder5.SetImportPluginVersion(EthercatImportVersion);
			}
			
			String basename = dev.sInstanceName;
			
			EtherCATInfoClass.EtherCATInfoDescriptionsModule safetyModule = (dev as ETCLogicalDevice).SafetyModule;
			String deviceName = basename + " FQuameVik";
			// The CRC text is appended only when the module has a Type and a non-empty Crc32.
			// Example: instance "Dev1" with Crc32 "X" gives "Dev1 FQuameVik X", otherwise "Dev1
			// FQuameVik".
			if(safetyModule.Type != null && !String.IsNullOrEmpty(safetyModule.Crc32))
			{
				deviceName = deviceName + " " + safetyModule.Crc32.ToString();
			}
			
			//deviceId
			String revisionNumber = "Revision=16#";
			// Example: sProductRevisionNo "00010002" gives "Revision=16#00010002".
			revisionNumber += dev.sProductRevisionNo;
			
			//Common.Device.Type
			DeviceDescriptionBuilder.IBuilderFileRef deviceIconFileRef = null;
			/*
			 * Device type icon
			 */
			try
			{
				// create icon file
				String icoName = SafeGetSlaveIconFileName;
				// Any failure while loading or writing the icon is swallowed by the empty catch.
				// deviceIconFileRef then stays null and the device info is created without an
				// icon.
				String safetyIconFile = CreateDeviceIconFile(APEnvironment.Engine.ResourceManager.GetIcon(GetType(),icoName), "Safety.ico");
				// and a reference for it
				deviceIconFileRef = BuildDeviceIcon(builder, safetyIconFile, false, true);
			}
			catch
			{}
			
			//Common.DeviceName
			var deviceNameRef = CreateNameType(builder as DeviceDescriptionBuilder.IBuilder3, "devicename", String.Empty, safetyModule.Name);
			
			// CreateNameType returns null when the safety module has no name with LcId 1033 or
			// 1031; the device's own name is then used under the English key.
			if(deviceNameRef == null)
				deviceNameRef = builder.AddStringRef(ETCConstants.LANG_E, "devicename", dev.sName);
			
			//Common.LongInfo
			string strDeviceDesc = "EtherCAT Slave imported from Slave XML: ";
			strDeviceDesc += System.IO.Path.GetFileName(dev.sFileName);
			strDeviceDesc += " Device: ";
			strDeviceDesc += dev.sName;
			var deviceDescriptionRef = builder.AddStringRef(ETCConstants.LANG_E, "typedevicedescription", strDeviceDesc);

			//Common.CompanyName
			string stIdentifier = dev.sVendorName.Replace(" ", "");
			// Spaces are removed first, and every remaining non-alphanumeric character becomes
			// 'a', giving a usable string identifier. Example: "X-Y Ltd." becomes "X-YLtd." and
			// then "XaYLtda".
			stIdentifier = System.Text.RegularExpressions.Regex.Replace(stIdentifier, @"[^a-zA-Z0-9]", "a");
			var vendorNameRef = builder.AddStringRef(ETCConstants.LANG_E, stIdentifier, dev.sVendorName);

			//LogicalType
			var deviceIdent = builder.CreateDeviceIdentification(ETCConstants.LOGICAL_TYPE, deviceName, revisionNumber);
			var deviceInfo = builder.CreateDeviceInfo(deviceNameRef, deviceDescriptionRef, vendorNameRef, dev.descriptionDevice.Type.Value, null, deviceIconFileRef);
			deviceInfo.AddCategory(65);	// Slave this way

			var device = builder.CreateDevice2(dev.bHide, deviceIdent, deviceInfo);

			// add master interface
			var slotAdapter = device.CreateSlotAdapter(1, false);
			// The connector id set here (1) is the same value later given to
			// SafetyConfig.ConnectorID, which ties the safety mapping to this connector.
			var masterConnector = device.AddConnector(ETCConstants.LOGICAL_TYPE, "Common.LogicalIO", slotAdapter);
			masterConnector.SetConnectorRole(ElreVia.DeviceObject.ConnectorRole.Master);
			masterConnector.SetConnectorId(1);
			masterConnector.SetHostPath(-1);
			var masterName = builder.AddStringRef(ETCConstants.LANG_E, "EtherCAT", "EtherCAT");	// name is specified by custom editor
			masterConnector.SetInterfaceName(masterName);
			var extendedDriverInfo = (masterConnector as DeviceDescriptionBuilder.IBuilderSetExtendedDriverInfo).SetExtendedDriverInfo(false) as DeviceDescriptionBuilder.IBuilderExtendedDriverInfo3;
			// Every logical device requires the SafetyFQuameVikMaster library, and one FQuameVikMaster block
			// instance is created under the device's own name.
			var lib = extendedDriverInfo.AddRequiredLib("SafetyFQuameVikMaster", "System", "*", "SafetyFQuameVikMaster", "SafetyFQuameVikMaster");
			lib.AddFBInstance("FQuameVikMaster", "$(DeviceName)");
			// LoadAsSystemLibrary(false) is applied only when the library builder supports
			// IBuilderLib3.
			if(lib is DeviceDescriptionBuilder.IBuilderLib3)
			{
				(lib as DeviceDescriptionBuilder.IBuilderLib3).LoadAsSystemLibrary(false);
			}
			
			// add General parameter section
			var generalSectionNameRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_GENERAL, ETCConstants.ETC_PARAMETERSECTION_GENERAL);
			var generalSection = masterConnector.AddParameterSection(generalSectionNameRef);
			
			//add product code parameter of slave
			UInt64 productCode;
			// The product code is read as hex. If parsing fails, TryParse leaves 0. Example: "1A"
			// becomes 26, stored as the decimal string "26".
			UInt64.TryParse(dev.sProductCode, System.Globalization.NumberStyles.HexNumber, null, out productCode);
			var valueDWord = builder.CreateValueType(PREFIX_STD_DWORD);			
			valueDWord.SetDefaultValue(Convert.ToString(productCode));
			// A null product code also parses to 0; this sets the default to "0" explicitly.
			if(dev.sProductCode == null)
				valueDWord.SetDefaultValue("0");
			var productCodeSlaveNameRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PRODUCTCODESLAVE, ETCConstants.ETC_NAME_PRODUCTCODESLAVE);
			var productCodeSlaveParameter = generalSection.AddParameter(ETCConstants.ETC_PRODUCTCODESLAVE, PREFIX_STD_DWORD, productCodeSlaveNameRef, valueDWord);
			productCodeSlaveParameter.SetAttributeDownload(true);
			productCodeSlaveParameter.SetAttributeFunctional(false);
			productCodeSlaveParameter.SetDescription(productCodeSlaveNameRef);
			
			//add revision parameter of slave
			var revnumberOfSlaveNameRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_REVNUMBEROFSLAVE, ETCConstants.ETC_NAME_REVNUMBEROFSLAVE);
			valueDWord = builder.CreateValueType(PREFIX_STD_DWORD);
			UInt32 revNumber;
			// Same hex parsing, limited to 32 bits: "00010002" gives 65538, while text that fails
			// to parse or overflows gives 0.
			UInt32.TryParse(dev.sProductRevisionNo, System.Globalization.NumberStyles.HexNumber, null, out revNumber);
			valueDWord.SetDefaultValue(Convert.ToString(revNumber));			
			var revnumberOfSlaveParameter = generalSection.AddParameter(ETCConstants.ETC_REVNUMBEROFSLAVE, PREFIX_STD_DWORD, revnumberOfSlaveNameRef, valueDWord);
			revnumberOfSlaveParameter.SetAttributeDownload(true);
			revnumberOfSlaveParameter.SetAttributeFunctional(false);
			revnumberOfSlaveParameter.SetDescription(revnumberOfSlaveNameRef);
			
			var module = (dev as ETCLogicalDevice).SafetyModule;
			if (module != null)
			{
				// add Safety Parameter Section
				byte[] deviceSaveParam = null;
				var externalConverters = APEnvironment.CreateExternalConverters();
				var builder6 = builder as ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder6;
				// With no external converters installed, the builder is flagged when it supports
				// IBuilder6. The loop below then does nothing, and the description is built
				// without a safety section.
				if((externalConverters.Any() == false) && builder6 != null)
				{
					builder6.SetExternalConverterMissing();
				}
				foreach(IExternalConverter externalConverter in externalConverters)
				{
					try
					{
						if(externalConverter != null)
						{
							if(builder is ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder6)
							{
								(builder as ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder6).SetExternalConverterPluginVersion(EthercatExternalImportVersion);
							}
							// GetTempPath fills _stTempPath, which the two paths below depend on.
							GetTempPath();
							// Both paths are derived from the XML file's base name. Example:
							// "slave.xml" gives "slave.sdd.xml" and "slave.sdd.xml.crc" in the
							// temp folder. Only the first path is passed to GenerateDevice, which
							// also fills deviceSaveParam through the ref argument.
							String safetyDeviceFile = System.IO.Path.Combine(_stTempPath, System.IO.Path.GetFileNameWithoutExtension(dev.sFileName) + ".sdd.xml");
							String safetyDeviceCRCFile = System.IO.Path.Combine(_stTempPath, System.IO.Path.GetFileNameWithoutExtension(dev.sFileName) + ".sdd.xml.crc");
							externalConverter.GenerateDevice(dev.sFileName, dev.sName, safetyDeviceFile, module.Type.ModuleIdent, ref deviceSaveParam);
							
							var safetyDeviceRef = builder.AddFileRef(null, "local", "SafetyDescription", safetyDeviceFile);
							var safetyDeviceCRCRef = builder.AddFileRef(null, "local", "SafetyDescriptionCRC", safetyDeviceCRCFile);
							
							// The same description and CRC file references are registered under
							// both the SafetyDescription and the SafetyMapping keys.
							deviceInfo.AddFileRef("Common.File.SafetyDescription", safetyDeviceRef);
							deviceInfo.AddFileRef("Common.File.SafetyDescriptionCRC", safetyDeviceCRCRef);
							deviceInfo.AddFileRef("Common.File.SafetyMapping", safetyDeviceRef);
							deviceInfo.AddFileRef("Common.File.SafetyMappingCRC", safetyDeviceCRCRef);

							var customTypeConstruction = deviceInfo as DeviceDescriptionBuilder.IBuilderAddCustomType;
							if(customTypeConstruction != null)
							{
								SafetyConfig safetyData = new SafetyConfig();
								safetyData.MappingParameter = new MappingParameter();
								// Inputs span 0x2000003 to 0x20000C8 and outputs span 0x1000003 to
								// 0x10000C8, which is offsets 3 to 200 on each base.
								safetyData.MappingParameter.Inputs.StartID = 0x2000000+0x03;
								safetyData.MappingParameter.Inputs.EndID = 0x2000000+0xC8;
								safetyData.MappingParameter.Outputs.StartID = 0x1000000+0x03;
								safetyData.MappingParameter.Outputs.EndID = 0x1000000+0xC8;
								safetyData.ConnectorID = 1;
								SafetyConfigParameter param = new SafetyConfigParameter();
								param.ParamID = ETCConstants.ETC_FSOE_SAFETYPARAM;
								Component cmp = new Component();
								cmp.Path = "-";
								Section section = new Section();
								// The length is in bits. Example: 12 bytes of safety parameters
								// give 96. If the converter left deviceSaveParam null, this throws
								// and the catch below handles it.
								section.Length = (uint)(deviceSaveParam.Length*8);
								section.Offset = 0;
								cmp.Sections.Add(section);
								param.Components.Add(cmp);
								safetyData.AddProtocolParameter(param);
								ObjectNode node = new ObjectNode(safetyData);
								customTypeConstruction.AddCustomType(node);

								var safeSectionNameRef = builder.AddStringRef(ETCConstants.LANG_E, "FQuameVik", "FQuameVik");
								var safeSection = masterConnector.AddParameterSection(safeSectionNameRef);
								
								var safeParamNameRef = builder.AddStringRef(ETCConstants.LANG_E, "FQuamevikSafetyParameters", "FQuamevikSafetyParameters");							
								// The array bounds follow the byte count. Example: 12 bytes give
								// "std:ARRAY[0..11] OF BYTE".
								var typename = String.Format("std:ARRAY[0..{0}] OF BYTE",(deviceSaveParam.Length-1));
								valueDWord = builder.CreateValueType(typename);
								// The byte array becomes the parameter's default value as decimal
								// text.
								var data = PrmDataUtil.ConvertArrayToString(deviceSaveParam, DisplayMode.Decimal);
								valueDWord.SetDefaultValue(data);
								var safeParameter = safeSection.AddParameter(ETCConstants.ETC_FSOE_SAFETYPARAM, typename, safeParamNameRef, valueDWord);
								safeParameter.SetAttributeDownload(true);
								safeParameter.SetAttributeChannel(ChannelType.Unspecified);
								safeParameter.SetAttributeOnlineAccess(AccessRight.Read);
								safeParameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);
								var safeParamDescriptionRef = builder.AddStringRef(ETCConstants.LANG_E, "FQuamevikSafetyParametersDescr", "FQuamevik safety parameters");
								safeParameter.SetDescription(safeParamDescriptionRef);

								// The safe CRC flag is added only for devices that support it. It
								// defaults to FALSE, is not downloaded, and is read-only both
								// online and offline.
								if(dev.bSupportsSafeCRC)
								{
									typename = "std:BOOL";
									valueDWord = builder.CreateValueType(typename);
									valueDWord.SetDefaultValue("FALSE");
									var safeCRCNameRef = builder.AddStringRef(ETCConstants.LANG_E, "FQuamevikSafeCRC", "FQuamevikSafeCRC");							
									var safeCRCPatameter = safeSection.AddParameter(ETCConstants.ETC_FSOE_SAVECRCVALUE, typename, safeCRCNameRef, valueDWord);
									safeCRCPatameter.SetAttributeDownload(false);
									safeCRCPatameter.SetAttributeChannel(ChannelType.Unspecified);
									safeCRCPatameter.SetAttributeOnlineAccess(AccessRight.Read);
									safeCRCPatameter.SetAttributeOfflineAccess(AccessRight.Read);
								}
							}
						}
					}
					catch(Exception excp)
					{
						// On any failure the message is stored with the source file name and also
						// shown to the user. The return skips the remaining converters and
						// BuildDeviceDescription, so nothing is written to the stream.
						EtherCATMessage msg = new EtherCATMessage(String.Format("{0}: {1}", dev.sFileName, excp.Message), Severity.Error, Guid.Empty, 0);
						APEnvironment.MessageStorage.AddMessage(ESIMessageCategory.Instance, msg);
						ShowError(excp.Message);
						return;
					}
				}
			}
			else
			{
				// Reached only when the logical device has no safety module.
				throw new Exception("Safety Module not found");
			}
			// add XML File
			string fileName = Path.GetFileName(dev.sFileName);
			// Only the file name, without its directory, is recorded for the source XML.
			var xmlFileRef = builder.AddFileRef(null, "local", "XMLFile", fileName);
			deviceInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML, xmlFileRef);
			// This must be the last step: all references and sections have to be added before the
			// builder writes the description to the stream.
			builder.BuildDeviceDescription(stream);
		}
		
		#region IDeviceDescriptionConverter2 Member
		public int DeviceDescriptionCount
		{
			// Gives the number of parsed entries; valid indexes for GetDeviceDescription are 0 to
			// this count minus 1.
			get { return _devdescbuilders.Count; }
		}
		
		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			if (nIndex < 0 || nIndex >= _devdescbuilders.Count)
				throw new ArgumentOutOfRangeException("nIndex", nIndex, "Index out of range");

			//Common is always called with the LOCAL namespace since it is the default for this XML converter
			//Any namespace elsewhere in the stream comes from the hints given by SetStringsNamespace, et al
			if (_devdescbuilders[nIndex] is ETCLogicalDevice)
			{
				// Logical devices return at once with an empty string, so the type checks below
				// are not reached for them.
				CreateLogicalDevice(stream, (ETCLogicalDevice)_devdescbuilders[nIndex]);
				// Scanner doesn't support logical devices that is why no scan will be executed
				return string.Empty;
			}
			
			if (_devdescbuilders[nIndex] is ETCDevice)
			{
				// These checks are independent ifs rather than else branches; the method returns
				// "" whichever builder ran.
				CreateSlaveDevice(stream, (ETCDevice) _devdescbuilders[nIndex]);
			}

			if (_devdescbuilders[nIndex] is ETCModule)
			{
				CreateModuleDevice(stream, (ETCModule) _devdescbuilders[nIndex]);
			}

			return "";
		}
		#endregion
		
		private DeviceDescriptionBuilder.IBuilderStringRef CreateNameType(DeviceDescriptionBuilder.IBuilder3 builder, string stIdentifier, NameType[] names)
		{
			// Delegates with an empty prefix.
			return CreateNameType(builder, stIdentifier, string.Empty, names);
		}
		/// <summary>
		/// Only LcId 1033 (English) and 1031 (German) are used, and a later entry with the same
		/// LcId replaces an earlier one. Both strings share one identifier under different
		/// languages. The German reference is returned, else the English one, else null when names
		/// is null or has neither. Example: [1033 "Coupler", 1031 "Koppler"] registers both strings
		/// and returns the German reference.
		/// </summary>
		private DeviceDescriptionBuilder.IBuilderStringRef CreateNameType(DeviceDescriptionBuilder.IBuilder3 builder, string stIdentifier, string stPrefix, NameType[] names)
		{
			DeviceDescriptionBuilder.IBuilderStringRef referenceUS = null;
			DeviceDescriptionBuilder.IBuilderStringRef referenceGerman = null;

			if (names != null)
			{
				foreach (NameType name in names)
				{
					if (name.LcId == "1033")
					{
						referenceUS = builder.AddStringRef(ETCConstants.LANG_E, stIdentifier, stPrefix + name.Value);
					}
					if (name.LcId == "1031")
					{
						referenceGerman = builder.AddStringRef(ETCConstants.LANG_DE, stIdentifier, stPrefix + name.Value);
					}
				}
			}
			
			if (referenceGerman == null)
				referenceGerman = referenceUS;
			
			return referenceGerman;
		}
		/// <summary>
		/// Same selection as the overload above, but for the EtherCATInfoClass.NameType lists used
		/// for the safety module name.
		/// </summary>
		private DeviceDescriptionBuilder.IBuilderStringRef CreateNameType(DeviceDescriptionBuilder.IBuilder3 builder, string stIdentifier, string stPrefix, EtherCATInfoClass.NameType[] names)
		{
			DeviceDescriptionBuilder.IBuilderStringRef referenceUS = null;
			DeviceDescriptionBuilder.IBuilderStringRef referenceGerman = null;

			if (names != null)
			{
				foreach (EtherCATInfoClass.NameType name in names)
				{
					if (name.LcId == "1033")
					{
						referenceUS = builder.AddStringRef(ETCConstants.LANG_E, stIdentifier, stPrefix + name.Value);
					}
					if (name.LcId == "1031")
					{
						referenceGerman = builder.AddStringRef(ETCConstants.LANG_DE, stIdentifier, stPrefix + name.Value);
					}
				}
			}
			
			if (referenceGerman == null)
				referenceGerman = referenceUS;
			
			return referenceGerman;
		}
	
	}//class
}//namespace
