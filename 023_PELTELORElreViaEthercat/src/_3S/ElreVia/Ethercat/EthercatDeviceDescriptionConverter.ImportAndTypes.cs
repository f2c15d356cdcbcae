/*
 * Part of a device description converter: it reports which device types it handles and decides, by
 * comparing installed plugin versions against fixed import versions, when a stored description or
 * external converter file must be regenerated. It also drives the reimport of a single device.
 * FillPdoStructs turns the PDO list of a module into nested parameter sections, with one header
 * parameter per PDO and an entry and an info parameter per PDO entry, whose ids advance by a fixed
 * increment per PDO. Nested helpers rewrite XML hex notation into IEC form, map type names to a
 * canonical name and bit size, and correct entry sizes that disagree with their data type. A
 * temporary directory is created lazily by GetTempPath and removed by CleanUp.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Text;
using System.Reflection;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverterMessages
	{
		// each converter has to show, if he feels responsible for a special type of ddf files
		public uint[] ResponsibleDeviceTypes
		{
			// A new three-element array is built on every call, so callers may modify it freely.
			get { return new uint[] { ETCConstants.SLAVE_TYPE, ETCConstants.MODULE_TYPE, ETCConstants.LOGICAL_TYPE }; }
		}

		// Checks if Plugin and Device Description supports an update (Technology Plugin has to set the plugin version)
		public Version GetImportPluginVersion(IDeviceDescription devdesc)
		{
			return EthercatImportVersion;
		}

		/// <summary>
		/// Returns true when a stored description should be regenerated. Slave and module
		/// descriptions whose version string does not have the expected form are never updated.
		/// Logical devices whose Id contains neither "TwinSAFE" nor "FQuameVik" are never updated.
		/// </summary>
		public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
		{
			// The type-specific checks below can only veto an update or, for logical devices,
			// approve one early. A null description or identification skips them and goes straight
			// to the general checks.
			if (devdesc != null && devdesc.DeviceIdentification != null)
			{
				if (devdesc.DeviceIdentification.Type == ETCConstants.SLAVE_TYPE)
				{
					// A slave is updated only when its version has the "Revision=16#" form, for
					// example "Revision=16#00010000". Any other version returns false whatever the
					// plugin version is.
					if (devdesc.DeviceIdentification.Version.StartsWith("Revision=16#") == false)
						return false;
				}
				else if (devdesc.DeviceIdentification.Type == ETCConstants.MODULE_TYPE)
				{
					// Only modules whose version is exactly "0" are eligible for an update.
					if (devdesc.DeviceIdentification.Version != "0")
						return false;
				}
				else if (devdesc.DeviceIdentification.Type == ETCConstants.LOGICAL_TYPE)
				{
					// A logical device passes only if its Id contains one of the two fixed
					// substrings. A device that passes and comes from an older plugin returns true
					// here, before the dependency check below.
					if ((!devdesc.DeviceIdentification.Id.Contains("TwinSAFE")) && (!devdesc.DeviceIdentification.Id.Contains("FQuameVik")))
						return false;

					if (PluginVersionInstalled < EthercatImportVersion)
						return true;
				}
			}
			// A description that has matching logical devices but no dependent devices is
			// regenerated even when the installed plugin version is current.
			if (devdesc is IDeviceDescription8)
			{
				if (((devdesc as IDeviceDescription8).MatchingLogicalDevices.Length > 0) && ((devdesc as IDeviceDescription8).DependentDevices.Length == 0))
					return true;
			}
			if (PluginVersionInstalled < EthercatImportVersion)
				return true;

			return false;
		}
		public void StartReImport()
		{
			// Marks a reimport as running. Pair it with EndReImport around the ReImport calls.
			_bReimportInProgress = true;
		}
		public void EndReImport()
		{
			_bReimportInProgress = false;
		}

		public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
		{
			// The builder list is cleared first, so the count checked below reflects only this
			// stream. The device Id is recorded before ReadEthercatXMLFile runs.
			_devdescbuilders.Clear();
			_stReimportDeviceId = devdesc.DeviceIdentification.Id;
			ReadEthercatXMLFile(stream, stStreamName);

			// Reimport succeeds only if parsing produced at least one description builder.
			if (_devdescbuilders.Count == 0)
				return false;

			return true;
		}

		public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
		{
			// The notification handler is ignored; the call goes to the two-argument overload.
			return Import(stream, stStreamName);
		}

		public void CleanUp()
		{
			// Nothing is deleted unless GetTempPath has created a path. Deletion is recursive, and
			// any exception is swallowed, so CleanUp never throws.
			if (string.IsNullOrEmpty(_stTempPath) == false)
			{
				try
				{
					Directory.Delete(_stTempPath, true);
				}
				catch { }	// swallow exceptions thrown from Directory.Delete method
			}
		}

		private string GetTempPath()
		{
			// The path is built once per instance as the system temp path, then a new GUID, then a
			// trailing backslash. Later calls return the cached value.
			if (string.IsNullOrEmpty(_stTempPath))
			{
				StringBuilder sb = new StringBuilder(Path.GetTempPath());
				sb.Append(Guid.NewGuid().ToString());
				sb.Append(@"\");
				_stTempPath = sb.ToString();
				// A failed directory creation is ignored; the path is still cached and returned.
				try
				{
					Directory.CreateDirectory(_stTempPath);
				}
				catch { }
			}

			return _stTempPath;
		}

		// Checks if Plugin and Device Description supports an update of User External Converter File (Technology Plugin has to set the plugin version)
		// or if a new external converter file should be installed
		public bool CheckUpdateExternalConverterFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
		{
			// if External Converter File is initial installed
			// proof for each Safety Logical Device if an update exists
			if (PluginVersionInstalled.Major == 0)
			{
				// Major version 0 marks an initial installation. Only devices whose Id contains
				// one of the two substrings qualify, and they return true only if any external
				// converter exists.
				if ((!devdesc.DeviceIdentification.Id.Contains("TwinSAFE")) && (!devdesc.DeviceIdentification.Id.Contains("FQuameVik")))
					return false;

				// check if there is a external converter in the external converter folder
				if (APEnvironment.ExistsAnyExternalConverter)
					return true;
			}
			else if ((devdesc != null) && (devdesc.DeviceIdentification != null) && (devdesc.DeviceIdentification.Type == ETCConstants.LOGICAL_TYPE))
			{
				if ((!devdesc.DeviceIdentification.Id.Contains("TwinSAFE")) && (!devdesc.DeviceIdentification.Id.Contains("FQuameVik")))
					return false;

				if (PluginVersionInstalled < EthercatExternalImportVersion)
					return true;
			}
			return false;
		}

		// commands the plugin to get the correct version
		public Version GetExternalConverterPluginVersion(IDeviceDescription devdesc)
		{
			return EthercatExternalImportVersion;
		}

		private List<ConverterMessage> _messages = new List<ConverterMessage>();
		/// <summary>
		/// Holds the description builders that parsing produces. ReImport clears it, and its count
		/// decides ReImport's result.
		/// </summary>
		private ArrayList _devdescbuilders = new ArrayList();

		/// <summary>
		/// Compared against the installed plugin version in CheckUpdateImportFile and returned by
		/// GetImportPluginVersion.
		/// </summary>
		protected Version EthercatImportVersion = new Version(3, 5, 0, 0);
		/// <summary>
		/// Compared in CheckUpdateExternalConverterFile and returned by
		/// GetExternalConverterPluginVersion.
		/// </summary>
		protected Version EthercatExternalImportVersion = new Version(3, 5, 2, 0); // version for the external converter file
		protected string _stReimportDeviceId = string.Empty;

		/// <summary>
		/// Id layout per PDO: the header sits at iPdoIds and the optional exclude array at
		/// iPdoIds+1. Each entry sits at iPdoIds+count+1, and its info at iInfoPdoIds+count+1. Both
		/// bases then move on by ETX_RXPDO_INCREMENT for the next PDO.
		/// </summary>
		private void FillPdoStructs(IBuilder3 builder, IBuilderConnector2 connector, IBuilderParameterSection section, EtherCATModuleClass.PdoType[] pdos, int iPdoIds, int iInfoPdoIds)
		{
			IBuilderValueType type;
			// These two name references are created once and shared by every PDO section.
			IBuilderStringRef exludeNameNv = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE);
			IBuilderStringRef typeNameNv = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);

			int RxTxCount = 1;
			foreach (EtherCATModuleClass.PdoType pdo in pdos)
			{
				// Section names are the section constant followed by a running number starting at
				// 1, so the third PDO gets suffix "3".
				IBuilderStringRef pdoSecInfoNv = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX + RxTxCount.ToString(), ETCConstants.ETC_PARAMETERSECTION_RX + RxTxCount.ToString());
				IBuilderParameterSection secEntries = section.AddParameterSection(pdoSecInfoNv);
				RxTxCount++;

				string arrType = null;
				int iExcludesCount = 0;
				if (pdo.Exclude != null)
				{
					iExcludesCount = pdo.Exclude.Length;
				}
				// Excludes become an ARRAY[0..n-1] OF UINT parameter. Each value is parsed by
				// XMLFileHelper.GetHexValue and written as decimal, giving a default like "[a,b]".
				// The parameter is not downloaded.
				if (iExcludesCount > 0)
				{
					arrType = StdTypes.BuildArrayType(BaseTypes.UInt, iExcludesCount);
					type = builder.CreateValueType(arrType);
					StringBuilder sbExclude = new StringBuilder();
					sbExclude.Append("[");
					for (int i = 0; i < iExcludesCount; i++)
					{
						uint uiVal;
						XMLFileHelper.GetHexValue(pdo.Exclude[i].Value, out uiVal);
						sbExclude.Append(Convert.ToString(uiVal));
						if (iExcludesCount > (i + 1))
						{
							sbExclude.Append(",");
						}
					}
					sbExclude.Append("]");
					type.SetDefaultValue(sbExclude.ToString());
					IBuilderParameter paramExv = secEntries.AddParameter(iPdoIds + 1, arrType, exludeNameNv, type);
					paramExv.SetAttributeOfflineAccess(AccessRight.ReadWrite);
					paramExv.SetAttributeDownload(false);
				}

				// count starts at 1, so the first entry gets id iPdoIds+2, leaving iPdoIds for the
				// header and iPdoIds+1 for the exclude array.
				int count = 1;
				if (pdo.Entry != null)
				{
					foreach (EtherCATModuleClass.PdoTypeEntry entry in pdo.Entry)
					{
						IBuilderStringRef pdoSecEntryInfoNv;
						// A named entry uses its first name plus the counter, for example "Status"
						// with count 2 gives "Status2", before BuildStringIdentifier. If the
						// result is empty or only "_", then "RX" and the counter are appended.
						if ((entry.Name != null) && (entry.Name.Length > 0) && (entry.Name[0].Value != null))
						{
							string stPdoEntryName = entry.Name[0].Value + count.ToString();
							stPdoEntryName = BuildStringIdentifier(stPdoEntryName);
							if (String.IsNullOrEmpty(stPdoEntryName) || stPdoEntryName == "_")
							{
								// Create a Name if information is insufficient
								stPdoEntryName = stPdoEntryName + "RX" + count.ToString();
							}
							pdoSecEntryInfoNv = CreateNameType(builder, stPdoEntryName, entry.Name);
						}
						else
						{
							// An unnamed entry gets the entry constant plus "RX" plus the counter
							// as identifier, and the bare constant as display text.
							string stPdoEntry = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
							string stPdoEntryName = stPdoEntry + "RX" + count.ToString();
							pdoSecEntryInfoNv = builder.AddStringRef(ETCConstants.LANG_E, stPdoEntryName, stPdoEntry);
						}
						IBuilderParameterSection secEntry = secEntries.AddParameterSection(pdoSecEntryInfoNv);
						// The downloaded entry value carries index and subindex in IEC hex form,
						// the bit length and an empty offset. Slot dependencies are added only
						// when the XML specifies them.
						type = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
						type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_INDEX, ConvertToIEC(entry.Index.Value));
						type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, ConvertToIEC(entry.SubIndex));
						type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SIZE, Convert.ToString(entry.BitLen));
						type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, string.Empty);
						if (entry.Index.DependOnSlotSpecified == true)
						{
							type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(entry.Index.DependOnSlot));
						}
						if (entry.Index.DependOnSlotGroupSpecified == true)
						{
							type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(entry.Index.DependOnSlotGroup));
						}
						IBuilderParameter paramEntryIPEv = secEntry.AddParameter(iPdoIds + count + 1, ETCConstants.ETC_PARAMETER_PDO_ENTRY, pdoSecEntryInfoNv, type);
						paramEntryIPEv.SetAttributeOfflineAccess(AccessRight.ReadWrite);
						paramEntryIPEv.SetAttributeDownload(true);

						// The info parameter is not downloaded. Any data type starting with "bit"
						// in any case, such as "BIT2", is stored as 'BIT'. A null comment yields
						// "''".
						type = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_INFO);
						if ((entry.Name != null) && (entry.Name.Length > 0))
						{
							type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_NAME, "'" + entry.Name[0].Value + "'");
						}

						if (entry.DataType != null && entry.DataType.Value != null)
						{
							if (entry.DataType.Value.ToLowerInvariant().StartsWith("bit"))
							{
								type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, "'BIT'");
							}
							else
							{
								type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, "'" + entry.DataType.Value + "'");
							}
						}
						type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, string.Empty);
						type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, "'" + entry.Comment + "'");

						IBuilderParameter paramEntryIv = secEntry.AddParameter(iInfoPdoIds + count + 1, ETCConstants.ETC_PARAMETER_PDO_INFO, pdoSecEntryInfoNv, type);
						paramEntryIv.SetAttributeOfflineAccess(AccessRight.ReadWrite);
						paramEntryIv.SetAttributeDownload(false);

						// Each time the low 16 bits of count reach 0xFE, count jumps to the next
						// 0x10000 band. For example, 254 gives 0x10000, and after the increment
						// the next entry uses 65537; 0x100FE later gives 0x20001.
						if ((count & 0x0ffff) == 0xfe)
						{
							count = (count & 0x0ffff00) + 0x10000;
						}
						count++;
					}
				}

				// The PDO header records exclude and entry counts ("0" when absent), index and
				// first name. Fixed, Mandatory and Virtual default to "FALSE", Sm to "-1" and Su
				// to "0". It is placed at iPdoIds and downloaded.
				type = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
				if (pdo.Exclude != null)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, Convert.ToString(pdo.Exclude.Length));
				}
				else
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, "0");
				}
				if (pdo.Entry != null)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, Convert.ToString(pdo.Entry.Length));
				}
				else
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, "0");
				}
				type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_INDEX, ConvertToIEC(pdo.Index.Value));
				if (pdo.Name.Length > 0)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NAME, "'" + pdo.Name[0].Value + "'");
				}
				if (pdo.FixedSpecified == true)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED, Convert.ToString(pdo.Fixed));
				}
				else
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED, "FALSE");
				}
				if (pdo.MandatorySpecified == true)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, Convert.ToString(pdo.Mandatory));
				}
				else
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, "FALSE");
				}
				if (pdo.VirtualSpecified == true)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, Convert.ToString(pdo.Virtual));
				}
				else
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, "FALSE");
				}
				if (pdo.SmSpecified == true)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM, Convert.ToString(pdo.Sm));
				}
				else
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM, "-1");
				}
				if (pdo.SuSpecified == true)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU, Convert.ToString(pdo.Su));
				}
				else
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU, "0");
				}
				if (pdo.Index.DependOnSlotSpecified == true)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(pdo.Index.DependOnSlot));
				}
				if (pdo.Index.DependOnSlotGroupSpecified == true)
				{
					type.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(pdo.Index.DependOnSlotGroup));
				}
				IBuilderParameter param = secEntries.AddParameter(iPdoIds, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, typeNameNv, type);
				param.SetAttributeOfflineAccess(AccessRight.ReadWrite);
				param.SetAttributeDownload(true);

				// Both id bases advance together, so entry ids of one PDO stay apart from the next
				// PDO's only while count+1 stays below the increment.
				iPdoIds += ETCConstants.ETX_RXPDO_INCREMENT;
				iInfoPdoIds += ETCConstants.ETX_RXPDO_INCREMENT;
			}
		}

		/// <summary>
		/// Uppercases the value and turns "#X" into "16#", so "#x1A00" becomes "16#1A00". Values
		/// without "#x" are only uppercased, and null or empty input gives an empty string.
		/// </summary>
		private string ConvertToIEC(string stValue)
		{
			if (string.IsNullOrEmpty(stValue) == false)
			{
				stValue = stValue.ToUpperInvariant().Replace("#X", "16#");
				return stValue;
			}
			return string.Empty;
		}

		#region INTERNAL
		/// <summary>The icon resource of safety (logical) devices.</summary>
		static readonly string SafeGetSlaveIconFileName = "PELTELOR.ElreVia.Ethercat.Safety.Safety.ico";
		public static readonly string MODULE_VERSION = "1.0.0.0";
		public static readonly string INTERFACE_ETHC = "Ethercat";
		public static readonly string PREFIX_COMMON = "Common";
		public static readonly string PREFIX_LOCAL = "local";
		public static readonly string PREFIX_LOCAL_TYPES = "localTypes";
		/// <summary>
		/// Composed from the prefix and interface constants joined with dots.
		/// </summary>
		public static readonly string INTERFACE_COMMON_ETHC = PREFIX_COMMON + "." + INTERFACE_ETHC;
		public static readonly string INTERFACE_COMMON_ETHC_MODULE = PREFIX_COMMON + "." + INTERFACE_ETHC + ".Module";
		public static readonly string PREFIX_PHYSICALADDRESS = "physicalAddress";
		public static readonly string PREFIX_GLOBALSTARTADDR = "globstartadr";
		public static readonly string FILEID_DEVICEIMAGE = "DeviceImage";
		public static readonly string FILEID_DEVICEICON = "DeviceIcon";
		public static readonly string PREFIX_STD = "std";
		/// <summary>
		/// The std-prefixed names are built as "std" plus a colon plus the IEC type name, for
		/// example PREFIX_STD_BIT.
		/// </summary>
		public static readonly string PREFIX_STD_BIT = PREFIX_STD + ":BIT";
		public static readonly string PREFIX_STD_BOOL = PREFIX_STD + ":BOOL";
		public static readonly string PREFIX_STD_INT = PREFIX_STD + ":INT";
		public static readonly string PREFIX_STD_SINT = PREFIX_STD + ":SINT";
		public static readonly string PREFIX_STD_DINT = PREFIX_STD + ":DINT";
		public static readonly string PREFIX_STD_UDINT = PREFIX_STD + ":UDINT";
		public static readonly string PREFIX_STD_UINT = PREFIX_STD + ":UINT";
		public static readonly string PREFIX_STD_USINT = PREFIX_STD + ":USINT";
		public static readonly string PREFIX_STD_BYTE = PREFIX_STD + ":BYTE";
		public static readonly string PREFIX_STD_WORD = PREFIX_STD + ":WORD";
		public static readonly string PREFIX_STD_DWORD = PREFIX_STD + ":DWORD";
		public static readonly string PREFIX_STD_STRING = PREFIX_STD + ":STRING";
		public static readonly string PREFIX_STD_STRING255 = PREFIX_STD + ":STRING(255)";
		public static readonly string PREFIX_STD_REAL = PREFIX_STD + ":REAL";
		public static readonly string PREFIX_STD_LREAL = PREFIX_STD + ":LREAL";

		public static readonly string Array = "ARRAY";
		public static readonly string INT_TYPE = "INT";

		/// <summary>
		/// Holds plain base type name strings; the protected constructor and abstract modifier keep
		/// it from being instantiated.
		/// </summary>
		internal abstract class BaseTypes
		{
			protected BaseTypes() { }
			public static readonly string UInt = "UINT";
			public static readonly string Array = "ARRAY";
		}

		internal abstract class StdTypes
		{
			/// <summary>
			/// Unlike the outer PREFIX_STD, this prefix already includes the colon, so UInt here is
			/// "std:UINT".
			/// </summary>
			private static readonly string PREFIX_STD = "std:";
			public static readonly string UInt = PREFIX_STD + "" + BaseTypes.UInt;
			public static readonly string Array = PREFIX_STD + "" + BaseTypes.Array;

			/// <summary>
			/// Array here is StdTypes.Array, so ("UINT", 3) gives "std:ARRAY[0..2] OF UINT". Length
			/// 0 gives "[0..-1]", and a negative length throws.
			/// </summary>
			public static string BuildArrayType(string stBaseType, int nLength)
			{
				if (nLength < 0)
					throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");

				return string.Format("{0}[0..{1}] OF {2}", Array, nLength - 1, stBaseType);
			}
		}

		public class XmlStrToIecStrConv
		{
			/// <summary>
			/// Keeps only the text after the last X and prefixes "16#", so "#x0010" becomes
			/// "16#0010". Input without X is returned uppercased, for example "16".
			/// </summary>
			public static string HexParseString(string s)
			{
				StringBuilder sb = new StringBuilder();
				s = s.ToUpperInvariant();
				int nIndex = s.LastIndexOf("X");

				if (nIndex >= 0)
				{
					s = s.Substring(nIndex + 1);
					sb.Append("16#");
					sb.Append(s);
					return sb.ToString();
				}

				return s;
			}
		}

		public partial class InOutType
		{
			/// <summary>
			/// Returns false and rewrites sSize in decimal when the parsed size disagrees with the
			/// bit width the data type implies; for example, "UINT" with size "8" becomes "16". BIT
			/// and unknown types never correct, and a size that fails to parse leaves the entry
			/// unchanged.
			/// </summary>
			public static bool CheckDataTypeLength(XMLPDOENTRY entry)
			{
				bool bgood = true;

				if (string.IsNullOrEmpty(entry.sDataType) == false && string.IsNullOrEmpty(entry.sSize) == false)
				{
					// E2653 - some XML files have a wrong bit length information ('size') for entries with a specific dataType
					// We have to check the data type length against the length for defferences.
					PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					// The size may be XML hex such as "#x10", so it is converted to "16#10" before
					// parsing as an unsigned value.
					string stValueIEC = XmlStrToIecStrConv.HexParseString(entry.sSize);
					uint value;
					uint typeSizeBit = 0;
					if (ConvertHelper.ConvertToUInt32(conv, stValueIEC, out value))
					{
						switch (entry.sDataType.ToUpperInvariant())
						{
							case "BIT":
								typeSizeBit = value;
								break;
							case "BOOLEAN":
							case "BOOL":
							case "BIT1":
								typeSizeBit = 1;
								break;
							case "BIT2":
								typeSizeBit = 2;
								break;
							case "BIT3":
								typeSizeBit = 3;
								break;
							case "BIT4":
								typeSizeBit = 4;
								break;
							case "BIT5":
								typeSizeBit = 5;
								break;
							case "BIT6":
								typeSizeBit = 6;
								break;
							case "BIT7":
								typeSizeBit = 7;
								break;
							case "BYTE":
							case "BIT8":
							case "BITARR8":
							case "SINT":
							case "USINT":
							case "INTEGER8":
							case "UNSIGNED8":
								typeSizeBit = 8;
								break;
							case "BITARR16":
							case "INTEGER16":
							case "INT":
							case "UNSIGNED16":
							case "UINT":
								typeSizeBit = 16;
								break;
							case "INTEGER24":
							case "INT24":
							case "UNSIGNED24":
							case "UINT24":
								typeSizeBit = 24;
								break;

							case "BITARR32":
							case "INTEGER32":
							case "DINT":
							case "UNSIGNED32":
							case "UDINT":
							case "REAL32":
							case "REAL":
								typeSizeBit = 32;
								break;
							case "INTEGER40":
							case "INT40":
							case "UNSIGNED40":
							case "UINT40":
								typeSizeBit = 40;
								break;
							case "INTEGER48":
							case "INT48":
							case "UNSIGNED48":
							case "UINT48":
								typeSizeBit = 48;
								break;
							case "INTEGER56":
							case "INT56":
							case "UNSIGNED56":
							case "UINT56":
								typeSizeBit = 56;
								break;
							case "INTEGER64":
							case "LINT":
							case "UNSIGNED64":
							case "ULINT":
							case "REAL64":
							case "LREAL":
								typeSizeBit = 64;
								break;
						}

						// typeSizeBit stays 0 for data types not listed above, so those entries
						// are never changed.
						if (value != typeSizeBit && typeSizeBit > 0)
						{
							entry.sSize = typeSizeBit.ToString();
							bgood = false;
						}
					}
				}
				return bgood;
			}

			public static string ConvertTypes(string stype)
			{
				int i;
				return ConvertTypes(stype, out i);
			}
			/// <summary>
			/// First parses the uppercased name as an IEC type. Bool and Bit give "BIT" with size
			/// 1, and elementary or array classes return the uppercased input with the type's
			/// reported size times eight. Otherwise the fallback table below applies.
			/// </summary>
			public static string ConvertTypes(string stype, out int iBitSize)
			{
				string stType = string.Empty;
				string stTypeUpper = stype.ToUpperInvariant();
				PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeUpper, false, false, false, false);
				var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser2;
				var ctType = parser.ParseTypeDeclaration();
				if (ctType != null)
				{
					switch (ctType.Class)
					{
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Bool:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Bit:
							iBitSize = 1;
							return "BIT";
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Byte:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Word:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DWord:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWord:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SInt:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Int:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DInt:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LInt:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USInt:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UInt:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDInt:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULInt:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Real:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LReal:
						case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Array:
							// The returned name is the caller's text uppercased, not a normalized
							// name, so an array declaration comes back unchanged apart from case.
							iBitSize = ctType.Size(null) * 8;
							return stTypeUpper;
					}
				}
				// Reached when parsing yields nothing or a class not listed above. It maps aliases
				// such as "INT16" to "INT" with 16 bits.
				switch (stTypeUpper)
				{
					case "BIT":
					case "BOOL":
						iBitSize = 1;
						stType = "BIT";
						break;
					case "BYTE":
						iBitSize = 8;
						stType = "BYTE";
						break;
					case "INT":
					case "INT16":
						iBitSize = 16;
						stType = "INT";
						break;
					case "UINT":
					case "UINT16":
						iBitSize = 16;
						stType = "UINT";
						break;
					case "USINT":
					case "UINT8":
						iBitSize = 8;
						stType = "USINT";
						break;
					case "SINT":
					case "INT8":
						iBitSize = 8;
						stType = "SINT";
						break;
					case "DINT":
					case "INT32":
						iBitSize = 32;
						stType = "DINT";
						break;
					case "UDINT":
					case "UINT32":
						iBitSize = 32;
						stType = "UDINT";
						break;
					case "DWORD":
						iBitSize = 32;
						stType = "DWORD";
						break;
					case "WORD":
						iBitSize = 16;
						stType = "WORD";
						break;
					case "REAL32":
					case "REAL":
					case "FLOAT":
						iBitSize = 32;
						stType = "REAL";
						break;
					case "REAL64":
					case "LREAL":
						iBitSize = 64;
						stType = "LREAL";
						break;
					case "LWORD":
						iBitSize = 64;
						stType = "LWORD";
						break;
					case "LINT":
                        iBitSize = 64;
						stType = "LINT";
						break;
					case "ULINT":
                        iBitSize = 64;
                        stType = "ULINT";
						break;
					default:
						// Any remaining name starting with BIT becomes BIT with size 1, and
						// everything else falls back to BYTE with size 8.
						if (stype.ToUpperInvariant().StartsWith("BIT"))
						{
                            iBitSize = 1;
							stType = "BIT";
						}
						else
						{
                            iBitSize = 8;
							stType = "BYTE";
						}
						break;
				}
				return stType;
			}
			public static bool IsArrayType(string stType)
			{
				PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ctVar;
				return IsArrayType(stType, out ctVar);
			}
			/// <summary>
			/// Parses the text with the language model and reports the compiled type through ctVar.
			/// The result is true only for the Array class.
			/// </summary>
			public static bool IsArrayType(string stType, out PELTELOR.ElreVia.Core.LanguageModel.ICompiledType ctVar)
			{
				PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
				var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser2;
				ctVar = parser.ParseTypeDeclaration();
				return ctVar.Class == PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Array;
			}
		}

		private ArrayList _alHideTypes = new ArrayList();

		#endregion
	}
}
