using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Xml;
using System.Security;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using Attribute = System.Xml.XmlAttribute;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverterMessages
	{
		#region Member

		private ArrayList _devdescbuilders = new ArrayList();
		private List<ConverterMessage> _messages = new List<ConverterMessage>();

        protected Version SDDMLImportVersion = new Version(3, 5, 4, 0);
		protected Version SDDMLExternalImportVersion = new Version(3, 5, 2, 0);
		#endregion

		#region Private methods

		/// <summary>
		/// Builds the startup-phase sections (phase 2, 3, 4) and the available-parameter section
		/// for one slave or module connector. Each phase section starts with a DWORD count
		/// parameter at the phase's base id. Every list entry i then takes two ids: base + 2i + 1
		/// for the parameter struct and base + 2i + 2 for its value. For example, entry 3 uses base
		/// + 7 and base + 8. Changing this stride would shift every id after the count.
		/// </summary>
		private void AddParametersSlaveOrModule(IBuilder builder, IBuilderConnector2 connector, Sercos3Module module)
		{
			string stSlaveName;

			// The name is part of each string-reference key, so parameters of different modules
			// get distinct keys. A module without a name falls back to "slave", and two unnamed
			// modules would then produce the same keys.
			if (module.strModuleName != null)
				stSlaveName = BuildIecIdentifier(module.strModuleName);
			else
				stSlaveName = "slave";

			//
			//	Create the parameter section for phase2
			//
			IBuilderParameterSection bpsPhase2 = connector.AddParameterSection(_bsrSectionPhase2);

			// create the type
			IBuilderValueType pvtPhase2 = builder.CreateValueType(PREFIX_STD_DWORD);
			// The count is written from NumberParamsPhase2, while the loop reads _ParamsPhase2 by
			// index, so the list must hold at least that many items.
			pvtPhase2.SetDefaultValue(module.NumberParamsPhase2.ToString());

			// create the parameter
			IBuilderParameter2 pPhase2;
			pPhase2 = (IBuilderParameter2)bpsPhase2.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2, PREFIX_STD_DWORD, _bsrPhase2Number, pvtPhase2);

			// set attributes
			pPhase2.SetAttributeOfflineAccess(AccessRight.ReadOnly);
			pPhase2.SetAttributeDownload(true);
			// The count is only bookkeeping for the section, so it is marked non-functional but is
			// still downloaded.
			pPhase2.SetAttributeFunctional(false);
			pPhase2.SetDescription(_bsrPhase2Number);

			for (int i = 0; i < module.NumberParamsPhase2; i++)
			{
				IDNITEM elem = (IDNITEM)module._ParamsPhase2[i];

				IBuilderStringRef bsrParameterName = null;

				// create the string reference
				bsrParameterName = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramPhase2_" + stSlaveName + "_" + i.ToString(), elem.stName);

				// create the data type
				pvtPhase2 = builder.CreateValueType(Sercos3DeviceDescriptionConverter.STRUCTSERCOSPARAMETER);
				// The IDN and attribute are written as IEC hex literals with lowercase digits. For
				// example, a Bin value of 255 becomes "16#ff".
				pvtPhase2.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + elem.EIDN.Bin.ToString("x"));
				pvtPhase2.AddElementValue(SERCOS_PARAMETER_SIZE, elem.ulSize.ToString());
				pvtPhase2.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + elem.ulSercosAttribute.ToString("x"));

				// create the parameter
				pPhase2 = (IBuilderParameter2)bpsPhase2.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2 + (i * 2) + 1, Sercos3DeviceDescriptionConverter.STRUCTSERCOSPARAMETER,
									bsrParameterName,
									pvtPhase2);

				// set attributes
				pPhase2.SetAttributeOfflineAccess(AccessRight.ReadOnly);
				pPhase2.SetAttributeDownload(true);

				//idn-list
				if (!string.IsNullOrEmpty(elem.stEIDNList))
				{
					string stPrimitiveDataTypeSpecificProperty = string.Format("IDNLIST Offset=\"{0}\" List=\"{1}\"",
												  elem.uiEIDNOffset.ToString(),
												  elem.stEIDNList);
					// The IDN-list property is attached to the struct parameter only, and only
					// when the item carries a list; an empty or null list adds nothing.
					pPhase2.AddCustomType(stPrimitiveDataTypeSpecificProperty);
				}

				// Plain items (no command) get a value parameter typed from the item's data type,
				// with the item's default value. Command items get no value parameter at the + 2
				// slot.
				if (elem.command == IDNCOMMAND.None)
				{
					string stDataType;
					pvtPhase2 = Sercos3DeviceDescriptionConverter.InOutType.CreateInOutType(elem.stDataType, builder, out stDataType);

					// set the value
					pvtPhase2.SetDefaultValue(elem.stDefault);

					// create the parameter
					pPhase2 = (IBuilderParameter2)bpsPhase2.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2 + (i * 2) + 2, stDataType, bsrParameterName, pvtPhase2);

					// set attributes
					pPhase2.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					pPhase2.SetAttributeDownload(true);
				}

				// An execute command is stored as a USINT holding the numeric value of the command
				// enum. It sits at the struct id plus NUMBERPARAMSDATAMASKOFFSET, so the offset
				// must keep these ids clear of the 2i + 1 / 2i + 2 pairs.
				if (elem.command == IDNCOMMAND.Execute)
				{
					byte bExecIDNOperationData = (byte)elem.command;

					pvtPhase2 = builder.CreateValueType(Sercos3DeviceDescriptionConverter.PREFIX_STD_USINT);

					// set the value
					pvtPhase2.SetDefaultValue(bExecIDNOperationData.ToString());

					// create the parameter
					pPhase2 = (IBuilderParameter2)bpsPhase2.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE2 + (i * 2) + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET,
												Sercos3DeviceDescriptionConverter.PREFIX_STD_USINT,
												bsrParameterName,
												pvtPhase2);

					// set attributes
					pPhase2.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					pPhase2.SetAttributeDownload(true);
				}
			}

			//
			//	Create the parameter section for phase3
			//
			IBuilderParameterSection bpsPhase3 = connector.AddParameterSection(_bsrSectionPhase3);

			// create the type
			IBuilderValueType pvtPhase3 = builder.CreateValueType(PREFIX_STD_DWORD);
			// Same layout as phase 2, counted from NUMBERPARAMSPHASE3.
			pvtPhase3.SetDefaultValue(module.NumberParamsPhase3.ToString());

			// create the parameter
			IBuilderParameter2 pPhase3;
			pPhase3 = (IBuilderParameter2)bpsPhase3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3, PREFIX_STD_DWORD, _bsrPhase3Number, pvtPhase3);

			// set attributes
			pPhase3.SetAttributeOfflineAccess(AccessRight.ReadOnly);
			pPhase3.SetAttributeDownload(true);
			pPhase3.SetAttributeFunctional(false);
			pPhase3.SetDescription(_bsrPhase3Number);

			for (int i = 0; i < module.NumberParamsPhase3; i++)
			{
				IDNITEM elem = (IDNITEM)module._ParamsPhase3[i];

				IBuilderStringRef bsrParameterName = null;

				// create the string reference
                bsrParameterName = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramPhase3_" + stSlaveName + "_" + i.ToString(), elem.stName);

				// create the data type
				pvtPhase3 = builder.CreateValueType(Sercos3DeviceDescriptionConverter.STRUCTSERCOSPARAMETER);
				pvtPhase3.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + elem.EIDN.Bin.ToString("x"));
				pvtPhase3.AddElementValue(SERCOS_PARAMETER_SIZE, elem.ulSize.ToString());
				pvtPhase3.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + elem.ulSercosAttribute.ToString("x"));

				// create the parameter
				pPhase3 = (IBuilderParameter2)bpsPhase3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3 + (i * 2) + 1, Sercos3DeviceDescriptionConverter.STRUCTSERCOSPARAMETER,
									bsrParameterName,
									pvtPhase3);

				// set attributes
				pPhase3.SetAttributeOfflineAccess(AccessRight.ReadOnly);
				pPhase3.SetAttributeDownload(true);

				//idn-list
				if (!string.IsNullOrEmpty(elem.stEIDNList))
				{
					string stPrimitiveDataTypeSpecificProperty = string.Format("IDNLIST Offset=\"{0}\" List=\"{1}\"",
												  elem.uiEIDNOffset.ToString(),
												  elem.stEIDNList);
					pPhase3.AddCustomType(stPrimitiveDataTypeSpecificProperty);
				}

				if (elem.command == IDNCOMMAND.None)
				{
					string stDataType;
					pvtPhase3 = Sercos3DeviceDescriptionConverter.InOutType.CreateInOutType(elem.stDataType, builder, out stDataType);

					// set the value
					pvtPhase3.SetDefaultValue(elem.stDefault);

					// create the parameter
					pPhase3 = (IBuilderParameter2)bpsPhase3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3 + (i * 2) + 2, stDataType, bsrParameterName, pvtPhase3);

					// set attributes
					pPhase3.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					pPhase3.SetAttributeDownload(true);
				}

				if (elem.command == IDNCOMMAND.Execute)
				{
					byte bExecIDNOperationData = (byte)elem.command;

					pvtPhase3 = builder.CreateValueType(Sercos3DeviceDescriptionConverter.PREFIX_STD_USINT);

					// set the value
					pvtPhase3.SetDefaultValue(bExecIDNOperationData.ToString());

					// create the parameter
					pPhase2 = (IBuilderParameter2)bpsPhase3.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE3 + (i * 2) + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET,
												Sercos3DeviceDescriptionConverter.PREFIX_STD_USINT,
												bsrParameterName,
												pvtPhase3);

					// set attributes
					pPhase2.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					pPhase2.SetAttributeDownload(true);
				}

			}

			//
			//	Create the parameter section for phase4
			//
			IBuilderParameterSection bpsPhase4 = connector.AddParameterSection(_bsrSectionPhase4);

			// create the type
			IBuilderValueType pvtPhase4 = builder.CreateValueType(PREFIX_STD_DWORD);
			// Same layout as phase 2, counted from NUMBERPARAMSPHASE4.
			pvtPhase4.SetDefaultValue(module.NumberParamsPhase4.ToString());

			// create the parameter
			IBuilderParameter2 pPhase4;
			pPhase4 = (IBuilderParameter2)bpsPhase4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4, PREFIX_STD_DWORD, _bsrPhase4Number, pvtPhase4);

			// set attributes
			pPhase4.SetAttributeOfflineAccess(AccessRight.ReadOnly);
			pPhase4.SetAttributeDownload(true);
			pPhase4.SetAttributeFunctional(false);
			pPhase4.SetDescription(_bsrPhase4Number);

			for (int i = 0; i < module.NumberParamsPhase4; i++)
			{
				IDNITEM elem = (IDNITEM)module._ParamsPhase4[i];

				IBuilderStringRef bsrParameterName = null;

				// create the string reference
				bsrParameterName = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramPhase4_" + stSlaveName + "_" + i.ToString(), elem.stName);

				// create the data type
				pvtPhase4 = builder.CreateValueType(Sercos3DeviceDescriptionConverter.STRUCTSERCOSPARAMETER);
				pvtPhase4.AddElementValue(SERCOS_PARAMETER_IDN, "16#" + elem.EIDN.Bin.ToString("x"));
				pvtPhase4.AddElementValue(SERCOS_PARAMETER_SIZE, elem.ulSize.ToString());
				pvtPhase4.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + elem.ulSercosAttribute.ToString("x"));

				// create the parameter
				pPhase4 = (IBuilderParameter2)bpsPhase4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4 + (i * 2) + 1, Sercos3DeviceDescriptionConverter.STRUCTSERCOSPARAMETER,
									bsrParameterName,
									pvtPhase4);

				// set attributes
				pPhase4.SetAttributeOfflineAccess(AccessRight.ReadOnly);
				pPhase4.SetAttributeDownload(true);

				//idn-list
				if (!string.IsNullOrEmpty(elem.stEIDNList))
				{
					string stPrimitiveDataTypeSpecificProperty = string.Format("IDNLIST Offset=\"{0}\" List=\"{1}\"",
												  elem.uiEIDNOffset.ToString(),
												  elem.stEIDNList);
					pPhase4.AddCustomType(stPrimitiveDataTypeSpecificProperty);
				}

				if (elem.command == IDNCOMMAND.None)
				{
					string stDataType;
					pvtPhase4 = Sercos3DeviceDescriptionConverter.InOutType.CreateInOutType(elem.stDataType, builder, out stDataType);

					// set the value
					pvtPhase4.SetDefaultValue(elem.stDefault);

					// create the parameter
					pPhase4 = (IBuilderParameter2)bpsPhase4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4 + (i * 2) + 2, stDataType, bsrParameterName, pvtPhase4);

					// set attributes
					pPhase4.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					pPhase4.SetAttributeDownload(true);
				}

				if (elem.command == IDNCOMMAND.Execute)
				{
					byte bExecIDNOperationData = (byte)elem.command;

					pvtPhase4 = builder.CreateValueType(Sercos3DeviceDescriptionConverter.PREFIX_STD_USINT);

					// set the value
					pvtPhase4.SetDefaultValue(bExecIDNOperationData.ToString());

					// create the parameter
					pPhase2 = (IBuilderParameter2)bpsPhase4.AddParameter(Sercos3Constants.NUMBERPARAMSPHASE4 + (i * 2) + 1 + Sercos3Constants.NUMBERPARAMSDATAMASKOFFSET,
												Sercos3DeviceDescriptionConverter.PREFIX_STD_USINT,
												bsrParameterName,
												pvtPhase4);

					// set attributes
					pPhase2.SetAttributeOfflineAccess(AccessRight.ReadOnly);
					pPhase2.SetAttributeDownload(true);
				}

			}

			//
			//	Create the parameter section AvailParams
			//
			IBuilderParameterSection bpsAvail = connector.AddParameterSection(_bsrSectionAvailParams);

			// create the type
			IBuilderValueType pvtAvail = builder.CreateValueType(PREFIX_STD_DWORD);
			// Available parameters are descriptive only: neither the count nor the entries are
			// downloaded.
			pvtAvail.SetDefaultValue(module.NumberAvailableParams.ToString());

			// create the parameter
			IBuilderParameter2 pAvail;
			pAvail = (IBuilderParameter2)bpsAvail.AddParameter(Sercos3Constants.NUMBEROFAVAILABLEPARAMS, PREFIX_STD_DWORD, _bsrAvailParamsNumber, pvtAvail);

			// set attributes
			pAvail.SetAttributeOfflineAccess(AccessRight.ReadOnly);
			// Not downloaded, unlike the phase counts.
			pAvail.SetAttributeDownload(false);
			pAvail.SetAttributeFunctional(false);
			pAvail.SetDescription(_bsrAvailParamsNumber);

			//
			// Create default parameters according to AvailableParams items. 
			// 
			for (int i = 0; i < module.NumberAvailableParams; i++)
			{
				IDNITEM elem = (IDNITEM)module._AvailableParams[i];

				IBuilderStringRef bsrParameterName = null;

				// create the string reference
				bsrParameterName = builder.AddStringRef(Sercos3Constants.LANG_EN, "paramAvail_" + stSlaveName + "_" + i.ToString(), elem.stName);

				// create the data type
				pvtAvail = builder.CreateValueType(Sercos3DeviceDescriptionConverter.STRUCTAVAILABLEPARAMS);
				// The IDN is written here as its text form in an IEC string literal, not as the
				// hex number used in the phase sections.
				pvtAvail.AddElementValue(SERCOS_PARAMETER_IDN, "'" + elem.EIDN.ToString() + "'");
				// Default, min and max are quoted as strings without escaping, so a value that
				// contains a quote would break the literal.
				pvtAvail.AddElementValue(SERCOS_PARAMETER_DEFAULTVALUE, "'" + elem.stDefault + "'");
				pvtAvail.AddElementValue(SERCOS_PARAMETER_MINVALUE, "'" + elem.stMinimum + "'");
				pvtAvail.AddElementValue(SERCOS_PARAMETER_MAXVALUE, "'" + elem.stMaximum + "'");
				// Booleans are emitted via bool.ToString(), that is "True" or "False".
				pvtAvail.AddElementValue(SERCOS_PARAMETER_REALTIME, elem.bIsMappable.ToString());
				pvtAvail.AddElementValue(SERCOS_PARAMETER_WRITABLE, elem.bIsWritable.ToString());
				pvtAvail.AddElementValue(SERCOS_PARAMETER_READABLE, elem.bIsReadable.ToString());
//Sercos 3
				pvtAvail.AddElementValue(SERCOS_PARAMETER_PHASE2WRITEABLE, elem.bPhase2Writeable.ToString());
				pvtAvail.AddElementValue(SERCOS_PARAMETER_PHASE3WRITEABLE, elem.bPhase3Writeable.ToString());
				pvtAvail.AddElementValue(SERCOS_PARAMETER_PHASE4WRITEABLE, elem.bPhase4Writeable.ToString());

				pvtAvail.AddElementValue(SERCOS_PARAMETER_DATATYPE, "'" + elem.stDataType + "'");
				pvtAvail.AddElementValue(SERCOS_PARAMETER_DIMENSION, "'" + elem.stDimension + "'");
				// The attribute stays a hex literal, matching the phase sections.
				pvtAvail.AddElementValue(SERCOS_PARAMETER_SERCOSATTRIBUTE, "16#" + elem.ulSercosAttribute.ToString("x"));

				// create the parameter
				pAvail = (IBuilderParameter2)bpsAvail.AddParameter(Sercos3Constants.NUMBEROFAVAILABLEPARAMS + 1 + i, Sercos3DeviceDescriptionConverter.STRUCTAVAILABLEPARAMS,
									bsrParameterName,
									pvtAvail);

				// set attributes
				pAvail.SetAttributeOfflineAccess(AccessRight.ReadOnly);
				pAvail.SetAttributeDownload(false);
			}
		}

		#endregion //Private methods

		#region IDeviceDescriptionConverter2 Members

		/// <summary>
		/// Returns an Array containing the device-types the converter is responsible for.
		/// </summary>
		/// <value>See Sercos3Constants.SERCOSSLAVE_TYPE, Sercos3Constants.SERCOSMODUL_TYPE, Sercos3Constants.LOGICAL_TYPE</value>
		public uint[] ResponsibleDeviceTypes
		{
			get
			{
				// A new array is returned on every call, so callers cannot alter the converter's
				// list.
				return new uint[] { (uint)Sercos3Constants.SERCOSSLAVE_TYPE, (uint)Sercos3Constants.SERCOSMODUL_TYPE, (uint)Sercos3Constants.LOGICAL_TYPE  };
			}
		}

		/// <summary>
		/// Returns the version of the import plugin.
		/// </summary>
		/// <param name="devdesc">Device Description</param>
		/// <returns>Version</returns>
		public Version GetImportPluginVersion(IDeviceDescription devdesc)
		{
			// The same version is returned for every description; stored descriptions below it are
			// reconverted by CheckUpdateImportFile.
			return SDDMLImportVersion;
		}

		/// <summary>
		/// Function is called for every Device Description to investigate if this converter is responsible for this device.
		/// </summary>
		/// <param name="PluginVersionInstalled">This parameter contains the converter's plugin version read by IDeviceDescription.ConverterPluginVersion</param>
		/// <param name="devdesc">Device Description</param>
		/// <returns></returns>
		public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
		{
            //
            // Convert only devices whose version is given as revision.
            //
            if (devdesc != null && ((PELTELOR.ElreVia.DeviceObject.IDeviceDescription)devdesc).DeviceIdentification != null)
            {
                // Descriptions whose version is not in the "Revision=16#" form are never
                // reconverted by this converter.
                if (!((PELTELOR.ElreVia.DeviceObject.IDeviceDescription)devdesc).DeviceIdentification.Version.StartsWith("Revision=16#"))
                {
                    return false;
                }
            }
            

			//	
			// Check LOGICAL_TYPE 
			//	
			if (devdesc.DeviceIdentification.Type == Sercos3Constants.LOGICAL_TYPE)
			{
				// Logical devices are handled only when their id contains "CSoS"; other logical
				// devices return false before any version check.
				if (!devdesc.DeviceIdentification.Id.Contains("CSoS"))
				{
					return false;	//	no sercos3 master
				}
			
				//
				// Check if interpreter was changed.
				//
				if (PluginVersionInstalled < SDDMLImportVersion)
                {
                    return true;
                }

			}

			// A description that matches logical devices but has no dependent devices yet is
			// reconverted regardless of its stored version, so that the dependents get built.
			if ((devdesc is IDeviceDescription8) && ((IDeviceDescription8)devdesc).MatchingLogicalDevices.Length > 0 && ((IDeviceDescription8)devdesc).DependentDevices.Length == 0) 
			{
				return true; 
			} 			

			if (PluginVersionInstalled < SDDMLImportVersion)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// This function starts the ReImport process via IDeviceEditorConverter.
		/// </summary>
		public void StartReImport()
		{
			// The flag stays set until EndReImport, so the two calls must be paired around the
			// reimport.
			_bReImportInProgress = true;
		}

		/// <summary>
		/// This function ends the ReImport process.
		/// </summary>
		public void EndReImport()
		{
			_bReImportInProgress = false;
		}


		/// <summary>
		/// Function is called when the project is converted to a newer interpreter.
		/// In this function the Device Description has to be converted to a newer version.
		/// </summary>
		/// <param name="stream">XML Document.</param>
		/// <returns></returns>
		public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
		{
			//
			//	just import
			//
			return Import (stream, stStreamName);
		}
		#endregion

		#region IDeviceDescriptionConverter

		/// <summary>
		/// Reads the XML device description file and create an SDDML file
		/// </summary>
		/// <param name="stream">Input stream with the input file</param>
		/// <param name="stStreamName">Name of the input stream for error messages and & progress</param>
		/// <returns>Result of conversion</returns>
		public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
		{
			// The notification handler is not used; conversion runs the same as the two-argument
			// Import.
			return Import(stream, stStreamName);
		}

		#endregion

		/// <summary>
		/// Deletes the temporary directory.
		/// </summary>
		public void CleanUp()
		{
			// Nothing is deleted when no temporary path was set.
			if (!string.IsNullOrEmpty(_stTempPath))
			{
				try
				{
					// The deletion is recursive, and any failure (files in use, missing directory)
					// is swallowed, so CleanUp never throws.
					Directory.Delete(_stTempPath, true);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// This function needs to be overwritten by the converter to identify 
		/// if this converter is resposible for updating the device descriptions 
		/// via external converter.
		/// 
		/// It is called for every IDeviceDescription.
		/// </summary>
		/// <param name="PluginVersionInstalled">This parameter contains the converter's plugin version read by IDeviceDescription.ConverterPluginVersion</param>
		/// <param name="devdesc">the Device Description</param>
		/// <returns>true if the converter is responsible</returns>
		public bool CheckUpdateExternalConverterFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
		{
			//
			// Check if its the dummy entry of version 0.0.0.0 to let external converters execute
			//
			if (PluginVersionInstalled.Major == 0)
			{
				if (!devdesc.DeviceIdentification.Id.Contains("CSoS"))
				{
					return false;
				}
				
				//
				// If a class implementing IExternalConverter is found, accept this setting.
				//
				foreach (Guid polEntry in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof (IExternalConverter).FullName, null))
				{
						// Any single registered IExternalConverter type is enough to accept; the
						// loop never looks past the first entry.
						return true;
				}
				// No external converter is registered, so there is nothing to run.
				return false;
			}

			//
			//	check logical Sercos master
			//
			if (devdesc != null && devdesc.DeviceIdentification != null)
			{
				if (devdesc.DeviceIdentification.Type == Sercos3Constants.LOGICAL_TYPE)
				{
					// As in CheckUpdateImportFile, only logical devices whose id contains "CSoS"
					// qualify.
					if (!devdesc.DeviceIdentification.Id.Contains("CSoS"))
					{
						return false;
					}
				
					//
					// Check if interpreter was changed.
					//
					if (PluginVersionInstalled < SDDMLExternalImportVersion)
					{
						return true;
					}
				}
			}

			// Non-logical devices and unset identifications never go through the external
			// converter here.
			return false;
		}

		/// <summary>
		/// This function shows the version of the external converter this converter supports.
		/// </summary>
		/// <param name="devdesc"></param>
		/// <returns>Version</returns>
		public Version GetExternalConverterPluginVersion (IDeviceDescription devdesc)
		{
			// Kept apart from SDDMLImportVersion so the external threshold can move independently.
			return SDDMLExternalImportVersion;
		}
	}
}
