/*
 * Builds a device description for a CSoS safety logical device of a Sercos III device and writes
 * it into a stream. CreateLogicalDevice names temporary output files after the device file and the
 * CIP assembly instance number. It runs each external converter plugin found in the plugin cache
 * to fill those files and return parameter bytes. Only when safety parameter bytes come back does
 * it configure a builder with identification, icon, connector, file references, a SafetyConfig
 * custom type and byte-array parameters. The helpers share one temporary directory, whose path
 * GetTempPath creates on first use and caches in _stTempPath.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.Schema;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Security.Cryptography;
using System.Reflection;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4
    {
        #region Create


        /// <summary>
        /// Returns without writing anything to stream when dev.CSos is null or when no converter
        /// produced safety bytes, so callers cannot assume the stream received a description.
        /// </summary>
        internal void CreateLogicalDevice(Stream stream, Sercos3LogicalDevice dev)
        {
            if (dev.CSos == null)
            {
                return;
            }

            byte[] arrBytesForSafetyConfigParam = null;
            //284889
            byte[] arrBytesForConfigParam = null;

            // Called for its side effect of setting _stTempPath; Path.Combine below throws on a
            // null first argument, so this must run first.
            GetTempPath();
            // For device file "C:\dd\Drive.xml" and instance 100 this gives
            // "<temp>\Drive-100.sdd.xml"; the instance number keeps several logical devices of one
            // device file apart.
            string stFilenameSafety = Path.Combine(_stTempPath, Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-" + dev.CSosApplication.CIPAssemblyInstanceNumber + ".sdd.xml");
            // The CRC file names are never handed to the converters here, only referenced in the
            // description.
            string stFilenameSafetyCRC = Path.Combine(_stTempPath, Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-" + dev.CSosApplication.CIPAssemblyInstanceNumber + ".sdd.xml.crc");

            //284889
            string stFilenameConfig = Path.Combine(_stTempPath, Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-" + dev.CSosApplication.CIPAssemblyInstanceNumber + ".ipar.sdd.xml");
            string stFilenameConfigCRC = Path.Combine(_stTempPath, Path.GetFileNameWithoutExtension(dev.Device.strFilename) + "-" + dev.CSosApplication.CIPAssemblyInstanceNumber + ".ipar.sdd.xml.crc");


            List<IExternalConverter> listCsosConverter = new List<IExternalConverter>();
            // Collects the GUIDs of every plugin type registered for IExternalConverter; instances
            // are created one by one below.
            IEnumerable<Guid> converters = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IExternalConverter).FullName, null);
            foreach (Guid g in converters)
            {
                // A plugin that cannot be created or cast is skipped silently, so one broken
                // plugin does not stop the others.
                try
                {
                    IExternalConverter conv = ComponentManager.Singleton.CreateInstance(g) as IExternalConverter;
                    if (conv != null)
                    {
                        listCsosConverter.Add(conv);
                    }
                }
                catch
                {
                }
            }

            // Every converter gets the same output paths and the same out variables, so a later
            // converter overwrites bytes from an earlier one, even with null.
            foreach (IExternalConverter csosConverter in listCsosConverter)
            {
                try
                {
                    if (csosConverter != null)
                    {
                        //284889
                        if (csosConverter is IExternalConverter2)
                        {
                            (csosConverter as IExternalConverter2).GenerateDevice(dev.Device.strFilename, dev.Device.strDeviceName, stFilenameSafety, 
                                stFilenameConfig, dev.CSosApplication.Name, dev.CSosApplication.CIPAssemblyInstanceNumber, out arrBytesForSafetyConfigParam, out arrBytesForConfigParam);
                        }
                        else
                        {
                            // The older interface returns only safety bytes and leaves
                            // arrBytesForConfigParam at whatever an earlier converter set.
                            csosConverter.GenerateDevice(dev.Device.strFilename, dev.Device.strDeviceName, stFilenameSafety, dev.CSosApplication.Name,
                            dev.CSosApplication.CIPAssemblyInstanceNumber, out arrBytesForSafetyConfigParam);
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    // A failing converter is reported and the loop continues with the next one.
                    ShowMessage(ex.Message, DeviceDescriptionMessageSeverity.Error);
                }
            }



            // No safety bytes means no description at all; the config bytes are optional and only
            // add extra files, types and parameters below.
            if (arrBytesForSafetyConfigParam != null)
            {
                IBuilder2 builder = CreateBuilder();

                // String, type and file entries all go into the local prefixes, so ids such as
                // "devicename" are scoped to this description.
                builder.SetStringsNamespace(PREFIX_LOCAL);
                builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
                builder.SetFilesNamespace(PREFIX_LOCAL);

                //Bug 14552
                if (builder is IBuilder5)
                {
                    (builder as IBuilder5).SetImportPluginVersion(SDDMLImportVersion);
                }

                //284344
                if (builder is IBuilder6)
                {
                    (builder as IBuilder6).SetExternalConverterPluginVersion(SDDMLExternalImportVersion);
                }

                // Hashing the safety bytes makes the identification change whenever the parameter
                // bytes change, giving e.g. "0000 CSoS <md5> - 100" for instance 100.
                string stMD5String = Sercos3LogicalDevice.CreateMD5String(arrBytesForSafetyConfigParam);
                string stDeviceIdentification = "0000 CSoS " + stMD5String + " - " + dev.CSosApplication.CIPAssemblyInstanceNumber;
                // With strProductRevisionNo "0102" the version becomes "Revision=16#0102".
                string stDeviceVersion = "Revision=16#" + dev.Device.strProductRevisionNo;
                // The same identification and version are stored on dev, so the logical device
                // refers to exactly the description built here.
                dev.DeviceIdentification = stDeviceIdentification;
                dev.DeviceVersion = stDeviceVersion;

                IBuilderFileRef frefDevIcon = null;
                // Any icon failure leaves frefDevIcon null, and the device info is then created
                // without an icon.
                try
                {
                    string stPath = CreateDeviceIconFile(SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.DeviceEditorSercos3.Resources.Safety.ico"), "Safety.ico");
                    frefDevIcon = BuildDeviceIcon(builder, stPath, false, true);
                }
                catch
                { }

                string stName = dev.Device.strDeviceName + " " + dev.CSosApplication.Name;
                // Appends the name of each profile whose comma-separated assembly list contains
                // the instance number; with list "100,101" and instance 100 the profile name is
                // added, and entries that do not parse are ignored.
                if (dev.CSos != null && dev.CSos.Profile != null)
                {
                    foreach (CSosTypeProfile ctp in dev.CSos.Profile)
                    {
                        string[] OutofCips = ctp.LIstOfCIPAssemblies.Split(new char[]{','});
                        foreach (String outofStr in OutofCips)
                        {
                            int intAssemblyInstance;
                            if (Int32.TryParse(outofStr, out intAssemblyInstance) && intAssemblyInstance == dev.CSosApplication.CIPAssemblyInstanceNumber)
                            {
                                stName += " " + ctp.Name;
                            }
                        }
                    }
                }

                IBuilderStringRef strrefDeviceName = builder.AddStringRef(Sercos3Constants.LANG_EN, "devicename", stName);
                IBuilderStringRef strrefDeviceDescription = CreateDeviceDescription(dev.Device, builder);
                // The vendor name also becomes a string id, so spaces are removed and other
                // non-alphanumeric characters replaced: "My Co." becomes "MyCo." and then "MyCoa".
                string stSanitizedVendorName = dev.Device.strVendorName.Replace(" ", "");
                stSanitizedVendorName = Regex.Replace(stSanitizedVendorName, "[^a-zA-Z0-9]", "a");
                IBuilderStringRef strrefVendorName = builder.AddStringRef(Sercos3Constants.LANG_EN, stSanitizedVendorName, dev.Device.strVendorName);

                
                IBuilderDeviceIdentification deviceIdentification = builder.CreateDeviceIdentification(Sercos3Constants.LOGICAL_TYPE, stDeviceIdentification, stDeviceVersion);
                IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(strrefDeviceName, strrefDeviceDescription, strrefVendorName, "", null, frefDevIcon);
                deviceInfo.AddCategory(101072);
               


                IBuilderDevice2 builderDevice = builder.CreateDevice2(deviceIdentification, deviceInfo);


                // The connector is attached to a slot adapter created with argument 1.
                IBuilderSlotAdapter slotadapter = (builderDevice as IBuilderDeviceModuleElements).CreateSlotAdapter(1, false);
                
                //Connection
                IBuilderConnector conn = (builderDevice as IBuilderAddConnector).AddConnector(Sercos3Constants.LOGICAL_TYPE, "Common.LogicalIO", slotadapter);
                // Parent role, id 0 and host path -1 make this the top connector of the logical
                // device.
                conn.SetConnectorRole(ConnectorRole.Parent);
                conn.SetConnectorId(0);
                conn.SetHostPath(-1);
                IBuilderStringRef intName = builder.AddStringRef(Sercos3Constants.LANG_EN, "SercosIIILogical", "SercosIIILogical");
                conn.SetInterfaceName(intName);

                //creation of extended driver info
                IBuilderExtendedDriverInfo3 driverInfo = (conn as IBuilderConnector2).SetExtendedDriverInfo(false) as IBuilderExtendedDriverInfo3;
                // The generated device requires the SafetyCSos library and gets a CSosOriginator
                // function block instance named after the device.
                driverInfo.AddRequiredLib("SafetyCSos", "System", "*", "SafetyCSos", "SAFETYCSOS").AddFBInstance("CSosOriginator", "$(DeviceName)");

                // Both file refs point into the temp directory where the converters wrote their
                // output.
                IBuilderFileRef fileRef = builder.AddFileRef(null, "local", "SafetyDescription", stFilenameSafety);
                IBuilderFileRef fileRefCRC = builder.AddFileRef(null, "local", "SafetyDescriptionCRC", stFilenameSafetyCRC);
                //284889
                deviceInfo.AddFileRef("Common.File.SafetyDescription", fileRef);
                deviceInfo.AddFileRef("Common.File.SafetyDescriptionCRC", fileRefCRC);
                // The same description and CRC files are also registered under the mapping keys,
                // so both keys resolve to one pair of files.
                deviceInfo.AddFileRef("Common.File.SafetyMapping", fileRef);
                deviceInfo.AddFileRef("Common.File.SafetyMappingCRC", fileRefCRC);
                //284889
                if (arrBytesForConfigParam != null)
                {
                    // The config file pair is only referenced when a converter returned config
                    // bytes, matching the extra parameter added further down.
                    IBuilderFileRef fileRefIPar = builder.AddFileRef(null, "local", "SafetyIParDescription", stFilenameConfig);
                    IBuilderFileRef fileRefIParCRC = builder.AddFileRef(null, "local", "SafetyIPaDescriptionCRC", stFilenameConfigCRC);
                    deviceInfo.AddFileRef("Common.File.SafetyIParDescription", fileRefIPar);
                    deviceInfo.AddFileRef("Common.File.SafetyIParDescriptionCRC", fileRefIParCRC);
                }

                // The SafetyConfig type and both parameters are added only when deviceInfo
                // supports custom types; otherwise the description has file refs but no CSoS
                // parameters.
                IBuilderAddCustomType customtypesSafety = deviceInfo as IBuilderAddCustomType;
                if (customtypesSafety != null)
                {
                    SafetyConfig safetyconfig = new SafetyConfig();
                    safetyconfig.MappingParameter = new MappingParameter();
                    // Inputs and outputs each cover an inclusive range of 100 IDs.
                    safetyconfig.MappingParameter.Inputs.StartID = 33554433;
                    safetyconfig.MappingParameter.Inputs.EndID = 33554532;
                    safetyconfig.MappingParameter.Outputs.StartID = 16777217;
                    safetyconfig.MappingParameter.Outputs.EndID = 16777316;
                    safetyconfig.ConnectorID = 1;

                    SafetyConfigParameter safetyconfigParameter = new SafetyConfigParameter();
                    safetyconfigParameter.ParamID = Sercos3Constants.SERCOS_CSOS_SAFETYPARAM;
                    Component comp = new Component();
                    comp.Path = "-";
                    Section section = new Section();
                    // Lengths are in bits: 12 safety bytes give a section of 96 bits starting at
                    // offset 0.
                    section.Length = (UInt32)(arrBytesForSafetyConfigParam.Length * 8);
                    section.Offset = 0;
                    comp.Sections.Add(section);
                    safetyconfigParameter.Components.Add(comp);

                    // Safety bytes go in as a protocol parameter, while config bytes below go in
                    // as a device parameter.
                    safetyconfig.AddProtocolParameter(safetyconfigParameter);

                    //284889
                    if (arrBytesForConfigParam != null)
                    {
                        SafetyConfigParameter configparameter = new SafetyConfigParameter();
                        configparameter.ParamID = Sercos3Constants.SERCOS_CSOS_CONFIGPARAM;
                        comp = new Component();
                        comp.Path = "-";
                        section = new Section();
                        section.Length = (UInt32)(arrBytesForConfigParam.Length * 8);
                        section.Offset = 0;
                        comp.Sections.Add(section);
                        configparameter.Components.Add(comp);

                        safetyconfig.AddDeviceParameter(configparameter);
                    }

                    // The whole SafetyConfig object tree is wrapped in a node and stored as a
                    // custom type of the device info.
                    ObjectNode safetyconfigNode = new ObjectNode(safetyconfig);

                    customtypesSafety.AddCustomType(safetyconfigNode);


                    IBuilderStringRef strrefParameterSection = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoS", "CSoS");
                    // Both byte-array parameters live in one "CSoS" section on the connector.
                    IBuilderParameterSection paramSection = (conn as IBuilderAddParameter).AddParameterSection(strrefParameterSection);

                    IBuilderStringRef strrefCSoSSafetyParameters = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSSafetyParameters", "CSoSSafetyParameters");


                    // The array bounds follow the byte count: 12 bytes give "std:ARRAY[0..11] OF
                    // BYTE".
                    string stTypeIdentifierSafety = String.Format("std:ARRAY[0..{0}] OF BYTE", arrBytesForSafetyConfigParam.Length - 1);
                    IBuilderValueType setSafetyType = builder.CreateValueType(stTypeIdentifierSafety);
                    // The default value is the exact byte content the converter returned, written
                    // in decimal.
                    String stDefaultValue = SercosPropritaryParameterSet.ConvertArrayToString(arrBytesForSafetyConfigParam, DisplayMode.Decimal);
                    setSafetyType.SetDefaultValue(stDefaultValue);
                    IBuilderParameter safetyParameter = (paramSection as IBuilderAddParameter).AddParameter(Sercos3Constants.SERCOS_CSOS_SAFETYPARAM, stTypeIdentifierSafety, strrefCSoSSafetyParameters, setSafetyType);
                    // The parameter is downloaded, read-only online and editable offline.
                    safetyParameter.SetAttributeDownload(true);
                    safetyParameter.SetAttributeChannel(ChannelType.None);
                    safetyParameter.SetAttributeOnlineAccess(AccessRight.Read);
                    safetyParameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);

                    IBuilderStringRef strrefParameterSectionDesc = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSSafetyParametersDescr", "CSoS safety parameters");
                    safetyParameter.SetDescription(strrefParameterSectionDesc);
                    // Map offset 0 and a size in bits (8 per byte) place the parameter over the
                    // full byte block; builders without IBuilderParameter4 skip these settings.
                    if (safetyParameter is IBuilderParameter4)
                    {
                        (safetyParameter as IBuilderParameter4).SetLogicalParameter(true);
                        //284889
                        (safetyParameter as IBuilderParameter4).SetMapOffset(0);
                        (safetyParameter as IBuilderParameter4).SetMapSize((ulong)arrBytesForSafetyConfigParam.Length * 8);
                    }

                    //284889
                    if (arrBytesForConfigParam != null)
                    {
                        IBuilderStringRef strrefCSoSDeviceParameters = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSDeviceParameters", "CSoSDeviceParameters");
                        // Reuses the safety variables for the config parameter, and the ARRAY
                        // bounds follow the config byte count.
                        stTypeIdentifierSafety = String.Format("std:ARRAY[0..{0}] OF BYTE", arrBytesForConfigParam.Length - 1);
                        setSafetyType = builder.CreateValueType(stTypeIdentifierSafety);
                        stDefaultValue = SercosPropritaryParameterSet.ConvertArrayToString(arrBytesForConfigParam, DisplayMode.Decimal);
                        setSafetyType.SetDefaultValue(stDefaultValue);
                        safetyParameter = (paramSection as IBuilderAddParameter).AddParameter(Sercos3Constants.SERCOS_CSOS_CONFIGPARAM, stTypeIdentifierSafety, strrefCSoSDeviceParameters, setSafetyType);
                        safetyParameter.SetAttributeDownload(true);
                        safetyParameter.SetAttributeChannel(ChannelType.None);
                        safetyParameter.SetAttributeOnlineAccess(AccessRight.Read);
                        safetyParameter.SetAttributeOfflineAccess(AccessRight.ReadWrite);

                        IBuilderStringRef strrefParameterSectionDescDev = builder.AddStringRef(Sercos3Constants.LANG_EN, "CSoSDeviceParametersDescr", "CSoS device parameters");
                        safetyParameter.SetDescription(strrefParameterSectionDescDev);
                        if (safetyParameter is IBuilderParameter4)
                        {
                            (safetyParameter as IBuilderParameter4).SetLogicalParameter(true);
                            (safetyParameter as IBuilderParameter4).SetMapOffset(0);
                            (safetyParameter as IBuilderParameter4).SetMapSize((ulong)arrBytesForConfigParam.Length * 8);
                        }
                    }
                }


                // Only the file name without its directory is referenced as the common XML file.
                string stFileName = Path.GetFileName(dev.Device.strFilename);
                IBuilderFileRef fileRefXML = builder.AddFileRef(null, "local", "XMLFile", stFileName);
                deviceInfo.AddFileRef(Sercos3Constants.FILEKEY_COMMON_XML, fileRefXML);

                // Writes the assembled description into the caller's stream.
                builder.BuildDeviceDescription(stream);
            }
        }

        /// <summary>
        /// Saves the icon under stIcon in the temp directory and returns its path, or null when
        /// icon is null or saving throws; errors from File.Open are not caught here and reach the
        /// caller's catch.
        /// </summary>
        private string CreateDeviceIconFile(Icon icon, string stIcon)
        {
            string stIconPath = null;
            if(icon != null)
            {
                GetTempPath();
                stIconPath = Path.Combine(_stTempPath, stIcon);
                using (FileStream fs = File.Open(stIconPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    try
                    {
                        icon.Save(fs);
                    }
                    catch
                    {
                        stIconPath = null;
                    }
                }
            }
            return stIconPath;
        }
        #endregion

        #region Create


        /// <summary>
        /// The file id is FILEID_DEVICEICON with ".Module" and then ".Safety" appended as flagged;
        /// with bModule false and bSaftey true it is FILEID_DEVICEICON + ".Safety", and a missing
        /// file gives null.
        /// </summary>
        private IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stFile, bool bModule, bool bSaftey)
        {
            IBuilderFileRef frefDevice = null;
            if(stFile != null && File.Exists(stFile))
            {
                string stFileIdDevImage = FILEID_DEVICEICON;
                if(bModule)
                {
                    stFileIdDevImage +=".Module";
                }
                if(bSaftey)
                {
                    stFileIdDevImage +=".Safety";
                }
                frefDevice = builder.AddFileRef("", "local", stFileIdDevImage, stFile);
            }
            return frefDevice;
        }


        /// <summary>
        /// On first use builds "&lt;system temp&gt;&lt;new GUID&gt;\" and creates it; later calls
        /// return the cached path. Creation errors are ignored, so any failure shows up only when
        /// files are written there.
        /// </summary>
        private string GetTempPath()
        {
            if (string.IsNullOrEmpty(_stTempPath))
            {
                StringBuilder bldr = new StringBuilder(System.IO.Path.GetTempPath());
                bldr.Append(Guid.NewGuid().ToString());
                bldr.Append(@"\"); 
                _stTempPath = bldr.ToString();

                try
                {
                    Directory.CreateDirectory(_stTempPath);
                }
                catch
                {
                }
            }
            return _stTempPath;
        }

        /// <summary>
        /// The file id is FILEID_DEVICEIMAGE followed by the file name without extension passed
        /// through BuildIecIdentifier; a null or missing file gives null.
        /// </summary>
        private IBuilderFileRef BuildDeviceImage(IBuilder builder, string stFile)
        {
            IBuilderFileRef frefDevice = null;
            if (stFile != null && File.Exists(stFile))
            {
                string stFileIdDevImage = FILEID_DEVICEIMAGE + BuildIecIdentifier(Path.GetFileNameWithoutExtension(stFile));
                frefDevice = builder.AddFileRef("", "local", stFileIdDevImage, stFile);
            }
            return frefDevice;
        }

        /// <summary>
        /// Unlike the overload with flags, the icon id here gets its suffix from the file name
        /// passed through BuildIecIdentifier, so different icon files get distinct ids.
        /// </summary>
        private IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stFile)
        {
            IBuilderFileRef frefDevice = null;
            if (stFile != null && File.Exists(stFile))
            {
                string stFileIdDevImage = FILEID_DEVICEICON + BuildIecIdentifier(Path.GetFileNameWithoutExtension(stFile));
                frefDevice = builder.AddFileRef("", "local", stFileIdDevImage, stFile);
            }
            return frefDevice;
        }

        #endregion
    }
}
