/*
 * Reads a Sercos III device description (SDDML XML) from a stream and turns it into a list of
 * Sercos3Device objects. Each sub-device of each device structure produces one entry. The method
 * deserializes the document, checks that the device type is a module or a slave, and takes
 * identity data from an electronic label. It then collects SCP communication profile types and
 * pulls in the referenced profile files through ReadSercosSPDMLFile. From the FSP entries it
 * builds modules, function groups, pluggable modules, connector interfaces and phase parameters.
 * Problems are reported through ShowMessage or ShowError, and some of them end the read early with
 * an empty or null result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public partial class Sercos3DeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Returns one Sercos3Device per accepted sub-device, or null when the stream is not an
        /// SDDML document, when a GDP electronic label is invalid, or when any exception is thrown.
        /// fsName is used for message text, is stored as the device file name, and supplies the
        /// directory in which referenced profile files are looked up.
        /// </summary>
        private List<Sercos3Device> ReadSercos3XMLFile(System.IO.Stream fsSource, string fsName)
        {
            // Collects the devices in document order. On a device-type error this list is returned
            // as it stands, so devices from earlier device structures are kept.
            List<Sercos3Device> liSercosDevice = new List<Sercos3Device>();
            // Every failure inside the parse, including deserialization errors and failures while
            // reading profile files, lands in the catch below. There it is reported as an error
            // and the method returns null.
            try
            {
                // The reader wraps the caller's stream without owning it. Only the reader is
                // closed on the normal paths, and the stream itself is left to the caller.
                XmlTextReader xmlreader = new XmlTextReader(fsSource);
                // A single XmlSerializer instance for the SDDML Device type is shared through
                // S_DeviceSerializer, so the serializer is not rebuilt on each call.
                XmlSerializer serializer = S_DeviceSerializer.Value;

                // Stays null when CanDeserialize rejects the root element. In that case control
                // goes to the else branch, which reports NotSercos3XML and returns null.
                SDDML.Device sddmldevice = null;
                if (serializer.CanDeserialize(xmlreader))
                {
                   sddmldevice = (SDDML.Device)serializer.Deserialize(xmlreader);
                }

                // fspType and scpType hold a profile type constant combined by bitwise OR with the
                // profile revision number. Both are declared once for the whole document, not per
                // sub-device, and fspType is written into every device as usFspTypeSoll.
                uint fspType = 0;
                uint scpType = 0;
                // The module and slave flags are declared once for the whole document and are set
                // from the DeviceType element. They are copied into every Sercos3Device created
                // afterwards, and they decide how diagnosis and vendor recommendations are
                // handled.
                Boolean bModule = false;
                Boolean bSlave = false;

                if (sddmldevice != null)
                {
                    // Each DeviceStructure entry is handled on its own. Its SERCOSIII_Interface
                    // supplies the device type, an optional shared electronic label, and the
                    // sub-devices that become the result entries.
                    foreach (SDDML.DeviceStructureType ds in sddmldevice.DeviceStructure)
                    {
                        if (ds.SERCOSIII_Interface != null)
                        {
                            // A device structure counts as an error when its DeviceType element is
                            // missing, or when DeviceType holds neither a Module nor a Slave item.
                            // Either case stops the whole read.
                            Boolean bError = false;
                            if (ds.SERCOSIII_Interface.DeviceType != null)
                            {
                                // The Item of DeviceType is a choice element. The runtime type of
                                // the deserialized object tells which choice was made, so the "is"
                                // checks decide whether the entry is a module or a slave.
                                if (ds.SERCOSIII_Interface.DeviceType.Item is DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeModule)
                                {
                                    bModule = true;
                                }
                                if (ds.SERCOSIII_Interface.DeviceType.Item is DeviceStructureTypeSERCOSIII_InterfaceDeviceTypeSlave)
                                {
                                    bSlave = true;
                                }
                                if (bModule == false && bSlave == false)
                                {
                                    bError = true;
                                }
                            }
                            else
                            {
                                bError = true;
                            }
                            if (bError == true)
                            {
                                // The DeviceTypeNotSlave error is shown and the devices gathered
                                // so far are returned. The result is not null, so the caller
                                // receives an empty or partial list instead of a failure value.
                                ShowMessage(strings.DeviceTypeNotSlave, DeviceDescriptionMessageSeverity.Error);
                                return liSercosDevice;
                            }
                        }

                        // bXmlElectronicLabel becomes true once the interface-level label is
                        // accepted. From then on, the GDP labels of this and later sub-devices in
                        // the same structure are not read. uiModularDeviceModuleClass counts the
                        // sub-devices of a multi-sub-device structure and starts again at 0 for
                        // each structure.
                        Boolean bXmlElectronicLabel = false;
                        uint uiModularDeviceModuleClass = 0;
                        
                        // Each SubDevice element produces exactly one Sercos3Device candidate. The
                        // candidate is added to the result at the end of the loop only if it ended
                        // up with a non-empty device name.
                        foreach (SDDML.SubDeviceType subdevice in ds.SERCOSIII_Interface.SubDevice)
                        {     
                            Sercos3Device sercosdevice = new Sercos3Device();

                            // Every device from this document keeps a reference to the same
                            // deserialized SDDML.Device object. Any change made through one device
                            // is therefore visible to the others.
                            sercosdevice.sercosdevice = sddmldevice;
                            sercosdevice.iDialogSwitch = SercosIIIAdaption.ParamDialogSwitch;
                            sercosdevice.bIsModule = bModule;
                            sercosdevice.bIsSlave = bSlave;

                            // When addresses are not used numerically, the logical, target and
                            // topological Sercos addresses all start at zero. Otherwise they keep
                            // whatever values Sercos3Device gives them.
                            if (SercosIIIAdaption.UseAddressesNumerical == false)
                            {
                                sercosdevice.usSercAddrLog = 0;
                                sercosdevice.usSercAddrSoll = 0;
                                sercosdevice.usSercAddrTop = 0;
                            }
                            // The SDDML major and minor revision are copied only when the version
                            // element exists. Without it, both fields keep their defaults.
                            if (sddmldevice.SDDML_Version != null)
                            {
                                sercosdevice.uiMajorRevision = (uint)sddmldevice.SDDML_Version.MajorRevision;
                                sercosdevice.uiMinorRevision = (uint)sddmldevice.SDDML_Version.MinorRevision;
                            }

                            // An electronic label on the interface applies to every sub-device of
                            // this structure. Each Sercos3Device built in the loop gets the same
                            // identity fields from it.
                            if (ds.SERCOSIII_Interface.ElectronicLabel != null)
                            {
                                SDDML.ElectronicLabelType electroniclabel = ds.SERCOSIII_Interface.ElectronicLabel;
                                // The label is used only when it names a vendor code and a
                                // non-empty device ID. If it fails this check it is skipped
                                // without a message, and the GDP labels further down are used
                                // instead.
                                if (electroniclabel.VendorCodeSpecified == true
                                && !string.IsNullOrEmpty(electroniclabel.DeviceID))
                                {
                                    bXmlElectronicLabel = true;

                                    // When DeviceName is empty, the name is built from the decimal
                                    // vendor code and the device ID. For example, vendor code 42
                                    // and device ID "ABC" give "42 ABC".
                                    if (!string.IsNullOrEmpty(electroniclabel.DeviceName))
                                    {
                                        sercosdevice.strDeviceName = electroniclabel.DeviceName.Trim();
                                    }
                                    else
                                    {
                                        sercosdevice.strDeviceName = electroniclabel.VendorCode.ToString() + " " + electroniclabel.DeviceID;
                                    }
                                    // The description is the trimmed ComponentName. When there is
                                    // no ComponentName, the device name chosen just above is used.
                                    if (electroniclabel.ComponentName != null)
                                    {
                                        sercosdevice.strDeviceDescription = electroniclabel.ComponentName.Trim();
                                    }
                                    else
                                    {
                                        sercosdevice.strDeviceDescription = sercosdevice.strDeviceName;
                                    }
                                    if (electroniclabel.VendorName != null)
                                    {
                                        sercosdevice.strVendorName = electroniclabel.VendorName;
                                    }
                                    if (electroniclabel.DeviceID != null)
                                    {
                                        // ulLabelCheck is a bit set. Bit value 2 records that a
                                        // device ID was taken from the label, and bit value 1
                                        // records that a vendor code was taken from it, so a label
                                        // with both gives 3.
                                        sercosdevice.strProductCode = electroniclabel.DeviceID.Trim();
                                        sercosdevice.ulLabelCheck |= 2ul;
                                    }
                                    else
                                    {
                                        // The product code falls back first to the order number
                                        // and then to the device name, so it always ends up with a
                                        // value in this branch.
                                        if (!String.IsNullOrEmpty(electroniclabel.OrderNumber))
                                        {
                                            sercosdevice.strProductCode = electroniclabel.OrderNumber;
                                        }
                                        else
                                        {
                                            sercosdevice.strProductCode = sercosdevice.strDeviceName;
                                        }
                                    }
                                    if (electroniclabel.OrderNumber != null)
                                    {
                                        sercosdevice.strOrderNumber = electroniclabel.OrderNumber;
                                    }

                                    // A label without a revision gets the product revision text
                                    // "0". When a revision is present, its numeric value is turned
                                    // into text, for example 5 becomes "5".
                                    if (!electroniclabel.RevisionSpecified)
                                    {
                                        sercosdevice.strProductRevisionNo = "0";
                                    }
                                    else
                                    {
                                        sercosdevice.strProductRevisionNo = electroniclabel.Revision.ToString();
                                    }

                                    if (electroniclabel.VendorCodeSpecified)
                                    {
                                        sercosdevice.ulVendorCodeSoll = electroniclabel.VendorCode;
                                        // The vendor code is stored both as a number and as
                                        // lowercase hexadecimal text without a prefix. For
                                        // example, 255 becomes "ff". This hex text is compared
                                        // later to find sibling sub-devices.
                                        sercosdevice.strVendorCode = sercosdevice.ulVendorCodeSoll.ToString("x");
                                        sercosdevice.ulLabelCheck |= 1ul;
                                    }

                                    sercosdevice.strFilename = fsName;
                                    // The target vendor device ID is copied from the product code,
                                    // so it follows the same fallback rules. bRevisionAvailable
                                    // tells readers whether usRevision holds a value taken from
                                    // the label.
                                    sercosdevice.strVendorDeviceIDSoll = sercosdevice.strProductCode;
                                    sercosdevice.bRevisionAvailable = electroniclabel.RevisionSpecified;
                                    if (electroniclabel.RevisionSpecified)
                                    {
                                        sercosdevice.usRevision = electroniclabel.Revision;
                                    }
                                }
                            }
                            // Exactly one Sercos3SubDevice is attached to each device. The FSP
                            // item loop below adds pluggable modules and additional interface
                            // names to it.
                            Sercos3SubDevice subsercosdevice = new Sercos3SubDevice();
                            sercosdevice.liSubDevices.Add(subsercosdevice);

                            // Each CIP Safety application found in the GDP classes is turned into
                            // a logical device, provided the null checks along the path all pass.
                            if (subdevice.GDP != null &&
                                subdevice.GDP.Classes != null && 
                                subdevice.GDP.Classes.CIPSafetyDev != null && 
                                subdevice.GDP.Classes.CIPSafetyDev.SafetyApplication != null)
                            {
                                foreach (CSosTypeSafetyApplication tSafetyApplication in subdevice.GDP.Classes.CIPSafetyDev.SafetyApplication)
                                {
                                    bool foundSomething = false;
                                    // Asks the plug-in cache for registered IExternalConverter
                                    // types. The loop only tests whether the list has at least one
                                    // entry; the GUIDs themselves are not used.
                                    IEnumerable<Guid> lst = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IExternalConverter).FullName, null);
                                    foreach (Guid type in lst)
                                    {
                                        foundSomething = true;
                                    }
                                    if (foundSomething == true)
                                    {
                                        // The logical device links the owning Sercos device, the
                                        // whole CIPSafetyDev class and the one application. It is
                                        // stored both in the converter-wide _devdescbuilders list
                                        // and in the device's own LogicalDevices list.
                                        Sercos3LogicalDevice safetydevice = new Sercos3LogicalDevice();
                                        safetydevice.Device = sercosdevice;
                                        safetydevice.CSos = subdevice.GDP.Classes.CIPSafetyDev;
                                        safetydevice.CSosApplication = tSafetyApplication;
                                        _devdescbuilders.Add(safetydevice);
                                        sercosdevice.LogicalDevices.Add(safetydevice);
                                    }
                                    else
                                    {
                                        // Without any external converter plug-in, no logical
                                        // device is created. The device is only flagged with
                                        // bMissingLogical, once for each safety application that
                                        // could not be handled.
                                        sercosdevice.bMissingLogical = true;
                                    }
                                }
                            }

                            if (sercosdevice.bIsSlave == true)
                            {
                                // Only slaves get the module diagnosis flag. Its value is the
                                // result of SearchVarCfgProducerIdn for this sub-device and the
                                // IDN text "S-0-1500.x.31".
                                sercosdevice.bHasModuleDiagnosis = SearchVarCfgProducerIdn(subdevice, "S-0-1500.x.31");
                            }


                            // The Synchronization and WatchdogOfConnection classes of the primary
                            // SCP element add the bare SCP_SYNC and SCP_WD constants, without any
                            // revision bits. The Contains checks keep each value in the list at
                            // most once.
                            if (subdevice.SCP != null && subdevice.SCP.Classes != null)
                            {
                                if (subdevice.SCP.Classes.Synchronization != null)
                                {
                                    if (!sercosdevice.liScpTypes.Contains(Sercos3Constants.SCP_SYNC))
                                        sercosdevice.liScpTypes.Add(Sercos3Constants.SCP_SYNC);
                                }
                                if (subdevice.SCP.Classes.WatchdogOfConnection != null)
                                {
                                    if (!sercosdevice.liScpTypes.Contains(Sercos3Constants.SCP_WD))
                                        sercosdevice.liScpTypes.Add(Sercos3Constants.SCP_WD);
                                }
                            }

                            // For a slave without an SCPCompatibilty list, only a warning naming
                            // the file is shown. The device is still built and added to the
                            // result.
                            if (subdevice.SCPCompatibilty == null && sercosdevice.bIsSlave == true)
                            {
                                string xmlScpError = string.Format(strings.ErrorXmlScpTypeMissing, fsName);
                                ShowMessage(xmlScpError, DeviceDescriptionMessageSeverity.Warning);
                            }

                            if (subdevice.SCPCompatibilty != null)
                            {
                                // Each compatible SCP entry can add class-based types and a
                                // profile type. Values are added only when not yet present, so
                                // overlapping entries do not create duplicates in liScpTypes.
                                foreach (SubDeviceTypeSCP subdevicetype in subdevice.SCPCompatibilty)
                                {
                                    if (subdevicetype.Classes != null)
                                    {
                                        if (subdevicetype.Classes.Synchronization != null)
                                        {
                                            if (!sercosdevice.liScpTypes.Contains(Sercos3Constants.SCP_SYNC))
                                                sercosdevice.liScpTypes.Add(Sercos3Constants.SCP_SYNC);
                                        }
                                        if (subdevicetype.Classes.WatchdogOfConnection != null)
                                        {
                                            if (!sercosdevice.liScpTypes.Contains(Sercos3Constants.SCP_WD))
                                                sercosdevice.liScpTypes.Add(Sercos3Constants.SCP_WD);
                                        }
                                    }

                                    if (subdevicetype.ProfileName != null)
                                    {
                                        String strProfileName = subdevicetype.ProfileName.ToUpperInvariant();
                                        // SIS returns Profile names in PascalCase (even though specs say first name in uppercase and subsequential in lowercase)
                                        switch (strProfileName)
                                        {
                                            case "SCP_FIXCFG": scpType = Sercos3Constants.SCP_FIXCFG; break;
                                            case "SCP_VARCFG": scpType = Sercos3Constants.SCP_VARCFG; break;
                                            case "SCP_SYNC": scpType = Sercos3Constants.SCP_SYNC; break;
                                            case "SCP_WD": scpType = Sercos3Constants.SCP_WD; break;
                                            case "SCP_DIAG": scpType = Sercos3Constants.SCP_DIAG; break;
                                            case "SCP_RTB": scpType = Sercos3Constants.SCP_RTB; break;
                                            case "SCP_HP": scpType = Sercos3Constants.SCP_HP; break;
                                            case "SCP_SMP": scpType = Sercos3Constants.SCP_SMP; break;
                                            case "SCP_MUX": scpType = Sercos3Constants.SCP_MUX; break;
                                            case "SCP_NRT": scpType = Sercos3Constants.SCP_NRT; break;
                                            case "SCP_SIG": scpType = Sercos3Constants.SCP_SIG; break;
                                        }

                                        // The revision number is combined into the profile
                                        // constant by bitwise OR. For example, a "Scp_VarCfg"
                                        // entry with revision 1 adds SCP_VARCFG | 1, while the
                                        // class checks above add SCP_SYNC with no revision bits.
                                        scpType |= subdevicetype.SERCOSIIIProfileRevisionNumber;
                                        if (!sercosdevice.liScpTypes.Contains(scpType))
                                        {
                                            sercosdevice.liScpTypes.Add(scpType);
                                        }

                                        // The profile name is treated as a file name in the
                                        // directory of the SDDML file. For example,
                                        // "devices/x.xml" with profile "SCP_Sync.xml" reads
                                        // "devices/SCP_Sync.xml". If fsName has no directory part,
                                        // the profile name alone is used.
                                        string fullPath = Path.Combine(Path.GetDirectoryName(fsName), subdevicetype.ProfileName);
                                        ReadSercosSPDMLFile(fullPath, sercosdevice);
                                    }
                                }
                            }

                            if (subdevice.GDP != null)
                            {
                                // electroniclabel has not been read -> take one from the slave tag
                                if (bXmlElectronicLabel == false)
                                {
                                    // GDP labels are read only when no interface-level label was
                                    // accepted. Each valid label overwrites the identity fields,
                                    // so when there are several labels the last one decides the
                                    // result.
                                    foreach (SDDML.ElectronicLabelType electroniclabel in subdevice.GDP.ElectronicLabel)
                                    {
                                        if (electroniclabel.VendorCodeSpecified == true
                                        && !string.IsNullOrEmpty(electroniclabel.DeviceID))
                                        {
                                            // The fallbacks match those of the interface-level
                                            // label above. The device name is built from the
                                            // decimal vendor code and the device ID, the
                                            // description from the name, and the product code from
                                            // the order number or the name.
                                            if (!string.IsNullOrEmpty(electroniclabel.DeviceName))
                                            {
                                                sercosdevice.strDeviceName = electroniclabel.DeviceName.Trim();
                                            }
                                            else
                                            {
                                                sercosdevice.strDeviceName = electroniclabel.VendorCode.ToString() + " " + electroniclabel.DeviceID;
                                            }
                                            if (electroniclabel.ComponentName != null)
                                            {
                                                sercosdevice.strDeviceDescription = electroniclabel.ComponentName.Trim();
                                            }
                                            else
                                            {
                                                sercosdevice.strDeviceDescription = sercosdevice.strDeviceName;
                                            }
                                            if (electroniclabel.VendorName != null)
                                            {
                                                sercosdevice.strVendorName = electroniclabel.VendorName;
                                            }
                                            if (electroniclabel.DeviceID != null)
                                            {
                                                sercosdevice.strProductCode = electroniclabel.DeviceID.Trim();
                                                sercosdevice.ulLabelCheck |= 2ul;
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(electroniclabel.OrderNumber))
                                                {
                                                    sercosdevice.strProductCode = electroniclabel.OrderNumber;
                                                }
                                                else
                                                {
                                                    sercosdevice.strProductCode = sercosdevice.strDeviceName;
                                                }
                                            }
                                            if (electroniclabel.OrderNumber != null)
                                            {
                                                sercosdevice.strOrderNumber = electroniclabel.OrderNumber;
                                            }
                                            // Unlike the interface-level branch, the revision
                                            // value is turned into text even when
                                            // RevisionSpecified is false. bRevisionAvailable below
                                            // still records whether the label actually carried a
                                            // revision.
                                            sercosdevice.strProductRevisionNo = electroniclabel.Revision.ToString();
                                            if (sercosdevice.strProductRevisionNo == null)
                                            {
                                                sercosdevice.strProductRevisionNo = "0";        // no message since warning only, needed for deviceid component
                                            }

                                            if (electroniclabel.VendorCodeSpecified)
                                            {
                                                sercosdevice.ulVendorCodeSoll = electroniclabel.VendorCode;
                                                sercosdevice.strVendorCode = sercosdevice.ulVendorCodeSoll.ToString("x");
                                                sercosdevice.ulLabelCheck |= 1ul;
                                            }

                                            sercosdevice.strFilename = fsName;
                                            sercosdevice.strVendorDeviceIDSoll = sercosdevice.strProductCode;
                                            sercosdevice.bRevisionAvailable = electroniclabel.RevisionSpecified;
                                            if (electroniclabel.RevisionSpecified)
                                            {
                                                sercosdevice.usRevision = electroniclabel.Revision;
                                            }
                                        }
                                        else
                                        {
                                            // A GDP label that lacks a vendor code or a device ID
                                            // ends the whole read. An error is shown and null is
                                            // returned, and devices already collected are dropped.
                                            ShowMessage(strings.NotElectronicLabel, DeviceDescriptionMessageSeverity.Error);
                                            return null;
                                        }
                                    }
                                }
                                // A profile file named in the GDP element is read after the
                                // labels, again relative to the directory of the SDDML file.
                                if (subdevice.GDP.ProfileName != null)
                                {
                                    string fullPath = Path.Combine(Path.GetDirectoryName(fsName), subdevice.GDP.ProfileName);
                                    ReadSercosSPDMLFile(fullPath, sercosdevice);
                                }
                            }

                            // Each FSP entry can set fspType, read a profile file, add fixed
                            // modules for encoder, power supply or drive, and contribute pluggable
                            // modules, connectors and IO modules through its Items.
                            if (subdevice.FSP != null)
                            {
                                foreach (SubDeviceTypeFSP subdevicetype in subdevice.FSP)
                                {
                                    if (subdevicetype.ProfileName != null)
                                    {
                                        // Matching is done on the upper-case profile name, so any
                                        // letter case such as "Fsp_Io" is accepted. The revision
                                        // number is then combined into the constant, just as for
                                        // SCP profiles.
                                        string strProfileName = subdevicetype.ProfileName.ToUpperInvariant();
                                        switch (strProfileName)
                                        {
                                            case "FSP_IO": fspType = Sercos3Constants.FSP_IO; break;
                                            case "FSP_DRIVE": fspType = Sercos3Constants.FSP_DRIVE; break;
                                            case "FSP_ENCODER": fspType = Sercos3Constants.FSP_ENCODER; break;
                                            case "FSP_POWERSUPPLY": fspType = Sercos3Constants.FSP_POWERSUPPLY; break;
                                        }
                                        fspType |= subdevicetype.SERCOSIIIProfileRevisionNumber;
                                        string fullPath = System.IO.Path.Combine(Path.GetDirectoryName(fsName), subdevicetype.ProfileName);
                                        ReadSercosSPDMLFile(fullPath, sercosdevice);
                                    }

                                    // pmodule stays null until an IO module item is found. It then
                                    // points at the most recent IO module, which receives the
                                    // function groups and proprietary parameters built from that
                                    // module's IOFG entries.
                                    Sercos3Module pmodule = null;
                                    Sercos3XMLFileHelper xmlFileHelper = new Sercos3XMLFileHelper(null);

                                    // FSP_MASK removes the revision bits added above, so a drive
                                    // profile with revision 1 still matches FSP_DRIVE. Encoder and
                                    // power supply profiles each add one fixed, non-removable
                                    // module with a fixed name.
                                    if ((fspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_ENCODER)
                                    {
                                        Sercos3Module encoderModul = new Sercos3Module();
                                        encoderModul.Removable = false;
                                        encoderModul.strModuleName = "Encoder";
                                        sercosdevice._modules.Add(encoderModul);
                                    }
                                    if ((fspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_POWERSUPPLY)
                                    {
                                        Sercos3Module powerModul = new Sercos3Module();
                                        powerModul.Removable = false;
                                        powerModul.strModuleName = "PowerSupply";
                                        sercosdevice._modules.Add(powerModul);
                                    }
                                    if ((fspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
                                    {
                                        Boolean bAddDriveModul = false;
                                        // A drive module is added when the FSP entry has no Items,
                                        // or when its profile name is exactly "fsp_drive" ignoring
                                        // case.
                                        if (subdevicetype == null ||
                                            subdevicetype.Items == null)
                                        {
                                            bAddDriveModul = true;
                                        }
                                        else
                                        {
                                            if (subdevicetype.Items != null
                                            && subdevicetype.ProfileName.ToLowerInvariant() == "fsp_drive")
                                            {
                                                bAddDriveModul = true;
                                            }
                                        }
                                        if (bAddDriveModul == true)
                                        {
                                            // When the adaption asks for reduced drive parameters,
                                            // only an empty, non-removable "Drive" module is
                                            // added. The Primary mode parameter, the default
                                            // function groups and the available parameters are all
                                            // left out.
                                            Boolean bNoExtendedDriveParams = SercosIIIAdaption.ReducedParamsForDrive;
                                            IDNITEM phase3param;
                                            if (!bNoExtendedDriveParams)
                                            {
                                                // Primary mode (IDN 32) goes to the device-level
                                                // phase 2 parameters, not to the drive module. It is
                                                // a 2-byte WORD with default "3" and is writable in
                                                // phase 2.
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.stName = "Primary mode";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 32u;
                                                phase3param.ulSize = 2;
                                                phase3param.stDataType = "WORD";
                                                phase3param.stDefault = "3";
                                                sercosdevice._ParamsPhase2.Add(phase3param);
                                            }

                                            Sercos3Module driveModule = new Sercos3Module();
                                            driveModule.Removable = false;
                                            driveModule.strModuleName = "Drive";
                                            if (!bNoExtendedDriveParams)
                                            {
                                                // Four default function groups are set up, each with
                                                // one channel. Status Word (IDN 135, 16 bit) and
                                                // Actual Position encoder 1 (IDN 51, 32 bit) are
                                                // inputs. Control Word (IDN 134, 16 bit) and Demand
                                                // Position (IDN 47, 32 bit) are outputs. All four
                                                // are removable and configuration-writable.
                                                FunctionGroupItem functiongroup = new FunctionGroupItem();
                                                functiongroup.EIDN = new EIDN();
                                                functiongroup.EIDN.uiIDN = 135u;
                                                functiongroup.bRemovable = true;
                                                functiongroup.stName = "Status Word";
                                                functiongroup.PDIn = new FunctionGroupData();
                                                functiongroup.PDIn.uiChannelNbr = 1;
                                                functiongroup.PDIn.uiChannelWidth = 16;
                                                functiongroup.uiConfigWriteable = 1;
                                                driveModule._FunctionsGroups.Add(functiongroup);
                                                functiongroup = new FunctionGroupItem();
                                                functiongroup.EIDN = new EIDN();
                                                functiongroup.EIDN.uiIDN = 51u;
                                                functiongroup.bRemovable = true;
                                                functiongroup.stName = "Actual Position encoder 1";
                                                functiongroup.PDIn = new FunctionGroupData();
                                                functiongroup.PDIn.uiChannelNbr = 1;
                                                functiongroup.PDIn.uiChannelWidth = 32;
                                                functiongroup.uiConfigWriteable = 1;
                                                driveModule._FunctionsGroups.Add(functiongroup);
                                                functiongroup = new FunctionGroupItem();
                                                functiongroup.EIDN = new EIDN();
                                                functiongroup.EIDN.uiIDN = 134u;
                                                functiongroup.bRemovable = true;
                                                functiongroup.stName = "Control Word";
                                                functiongroup.PDOut = new FunctionGroupData();
                                                functiongroup.PDOut.uiChannelNbr = 1;
                                                functiongroup.PDOut.uiChannelWidth = 16;
                                                functiongroup.uiConfigWriteable = 1;
                                                driveModule._FunctionsGroups.Add(functiongroup);
                                                functiongroup = new FunctionGroupItem();
                                                functiongroup.EIDN = new EIDN();
                                                functiongroup.EIDN.uiIDN = 47u;
                                                functiongroup.bRemovable = true;
                                                functiongroup.stName = "Demand Position";
                                                functiongroup.PDOut = new FunctionGroupData();
                                                functiongroup.PDOut.uiChannelNbr = 1;
                                                functiongroup.PDOut.uiChannelWidth = 32;
                                                functiongroup.uiConfigWriteable = 1;
                                                driveModule._FunctionsGroups.Add(functiongroup);

                                                // Eight mappable parameters are offered for the
                                                // drive module, all writable in phases 2 to 4. The
                                                // first four (actual velocity, encoder 1 and 2
                                                // positions, status word) are readable only. The
                                                // last four (demand velocity, position, torque and
                                                // the control word) are writable only.
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Actual velocity";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 40u;
                                                // Sizes are in bytes and match the function group
                                                // widths. 32-bit values are 4-byte DWORDs and 16-bit
                                                // values are 2-byte WORDs, so a channel width of 32
                                                // for IDN 51 corresponds to ulSize 4 here.
                                                phase3param.ulSize = 4;
                                                phase3param.stDataType = "DWORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = true;
                                                phase3param.bIsWritable = false;
                                                driveModule._AvailableParams.Add(phase3param);
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Actual Position encoder 1";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 51u;
                                                phase3param.ulSize = 4;
                                                phase3param.stDataType = "DWORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = true;
                                                phase3param.bIsWritable = false;
                                                driveModule._AvailableParams.Add(phase3param);
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Actual Position encoder 2";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 53u;
                                                phase3param.ulSize = 4;
                                                phase3param.stDataType = "DWORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = true;
                                                phase3param.bIsWritable = false;
                                                driveModule._AvailableParams.Add(phase3param);
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Status Word";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 135u;
                                                phase3param.ulSize = 2;
                                                phase3param.stDataType = "WORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = true;
                                                phase3param.bIsWritable = false;
                                                driveModule._AvailableParams.Add(phase3param);
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Demand Velocity";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 36u;
                                                phase3param.ulSize = 4;
                                                phase3param.stDataType = "DWORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = false;
                                                phase3param.bIsWritable = true;
                                                driveModule._AvailableParams.Add(phase3param);
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Demand Position";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 47u;
                                                phase3param.ulSize = 4;
                                                phase3param.stDataType = "DWORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = false;
                                                phase3param.bIsWritable = true;
                                                driveModule._AvailableParams.Add(phase3param);
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Demand Torque";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 80u;
                                                phase3param.ulSize = 2;
                                                phase3param.stDataType = "WORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = false;
                                                phase3param.bIsWritable = true;
                                                driveModule._AvailableParams.Add(phase3param);
                                                phase3param = new IDNITEM();
                                                phase3param.bPhase2Writeable = true;
                                                phase3param.bPhase3Writeable = true;
                                                phase3param.bPhase4Writeable = true;
                                                phase3param.stName = "Control Word";
                                                phase3param.EIDN = new EIDN();
                                                phase3param.EIDN.uiIDN = 134u;
                                                phase3param.ulSize = 2;
                                                phase3param.stDataType = "WORD";
                                                phase3param.stDefault = "0";
                                                phase3param.bIsMappable = true;
                                                phase3param.bIsReadable = false;
                                                phase3param.bIsWritable = true;
                                                driveModule._AvailableParams.Add(phase3param);
                                            }

                                            sercosdevice._modules.Add(driveModule);
                                        }
                                    }

                                    if (subdevicetype != null && subdevicetype.Items != null)
                                    {
                                        // Items is a mixed list. Pluggable module type codes,
                                        // connectors and IO modules are each handled by their own
                                        // branch, and items of any other type are skipped.
                                        foreach (var item in subdevicetype.Items)
                                        {                                           
                                            if (item is FSPTypePluggableModuleTypeCode)
                                            {
                                                FSPTypePluggableModuleTypeCode tPluggableModuleTypeCode
                                                          = item as FSPTypePluggableModuleTypeCode;
                                                if (tPluggableModuleTypeCode != null)
                                                {
                                                    String tPluggableModuleTypeCodeString = tPluggableModuleTypeCode.PluggableModuleTypeCode;
                                                    if (tPluggableModuleTypeCodeString != null && tPluggableModuleTypeCodeString != String.Empty)
                                                    {
                                                        PluggableModule pluggablemodule = new PluggableModule();
                                                        // The type code is parsed as hexadecimal without a
                                                        // prefix, so "1A" becomes 26. If parsing fails, for
                                                        // example with "0x1A", the pluggable module is not
                                                        // added and its slot lists are not read.
                                                        if (UInt64.TryParse(tPluggableModuleTypeCodeString, System.Globalization.NumberStyles.HexNumber, null, out pluggablemodule._uiModuleTypeCode))
                                                        {
                                                            subsercosdevice._listPluggableModules.Add(pluggablemodule);

                                                            if (tPluggableModuleTypeCode.AllowedInSlots != null)
                                                            {
                                                                // The allowed, fixed and used slot lists are
                                                                // converted to integer lists through
                                                                // ValueListT_to_Int_List. Each list is converted
                                                                // only when its element is present.
                                                                pluggablemodule._listAllowedSlots = ValueListT_to_Int_List(tPluggableModuleTypeCode.AllowedInSlots);
                                                            }
                                                            if (tPluggableModuleTypeCode.FixedInSlots != null)
                                                            {
                                                                pluggablemodule._listFixedSlots = ValueListT_to_Int_List(tPluggableModuleTypeCode.FixedInSlots);
                                                            }
                                                            if (tPluggableModuleTypeCode.UsedInSlots != null)
                                                            {
                                                                pluggablemodule._listUsedSlots = ValueListT_to_Int_List(tPluggableModuleTypeCode.UsedInSlots);
                                                            }
                                                            if (tPluggableModuleTypeCode.IsSubBusSlave == true)
                                                            {
                                                                // bIsSubModule is set only when IsSubBusSlave is
                                                                // true. The vendor code is copied only when the
                                                                // description marks it as specified.
                                                                pluggablemodule.bIsSubModule = tPluggableModuleTypeCode.IsSubBusSlave;
                                                            }
                                                            pluggablemodule.stModuleRefId = tPluggableModuleTypeCode.ModuleRefId;
                                                            if (tPluggableModuleTypeCode.VendorCodeSpecified)
                                                            {
                                                                pluggablemodule.bVendorCodeSpecified = tPluggableModuleTypeCode.VendorCodeSpecified;
                                                                pluggablemodule.iVendorCode = tPluggableModuleTypeCode.VendorCode;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (item is FSPTypeConnector)
                                            {
                                                FSPTypeConnector tconnector = item as FSPTypeConnector;
                                                if (tconnector != null)
                                                {
                                                    // The fixed interface identifier is added once per
                                                    // sub-device, whatever the number of connectors. The
                                                    // Contains check keeps repeated connectors from
                                                    // duplicating it.
                                                    if (subsercosdevice._listAdditionalInterfaces.Contains("{23DC158C-CE17-4209-8F54-97D702C2FBC4}") == false)
                                                    {
                                                        subsercosdevice._listAdditionalInterfaces.Add("{23DC158C-CE17-4209-8F54-97D702C2FBC4}");
                                                    }
                                                    foreach (var anyitem in tconnector.Interface)
                                                    {
                                                        // Each interface entry is expected to be an XmlNode
                                                        // array of raw XML content. Every node adds one
                                                        // interface name made from
                                                        // INTERFACE_COMMON_SERCOS3_MODULE, ".Connector.",
                                                        // the upper-case direction and the node text, for
                                                        // example prefix + ".Connector.IN.Bus".
                                                        XmlNode[] xmlnodes = anyitem as XmlNode[];
                                                        foreach (XmlNode node in xmlnodes)
                                                        {
                                                            string connectorinterface = INTERFACE_COMMON_SERCOS3_MODULE
                                                                                        + ".Connector."
                                                                                        + tconnector.Direction.ToUpperInvariant()
                                                                                        + "."
                                                                                        + node.InnerText;
                                                            subsercosdevice._listAdditionalInterfaces.Add(connectorinterface);
                                                        }
                                                    }
                                                }
                                            }

                                            if (item is FSPTypeIOModul)
                                            {
                                                FSPTypeIOModul tModul = item as FSPTypeIOModul;
                                                // Each IO module item creates a new Sercos3Module
                                                // that keeps the raw deserialized item in Modul. The
                                                // module is added to the device after its name, type
                                                // code, removability and passive flag are set.
                                                pmodule = new Sercos3Module();
                                                pmodule.Modul = tModul;

                                                if (tModul.ModuleRefId != null)
                                                {
                                                    pmodule.ModuleRefId = tModul.ModuleRefId;
                                                }
                                                // A warning naming the file is shown when the module
                                                // has no IOFG list or when the first IOFG lacks an
                                                // IO type. The module is still created.
                                                if (tModul.IOFG == null || string.IsNullOrEmpty(tModul.IOFG[0].IO_type_String))
                                                {
                                                    string xmlIoError = string.Format(strings.ErrorXmlIoTypeMissing, fsName);
                                                    ShowMessage(xmlIoError, DeviceDescriptionMessageSeverity.Warning);
                                                }

                                                // The module name falls back in steps: the explicit
                                                // Name, then the IO type of the first IOFG, then the
                                                // literal "Module".
                                                if (tModul.Name != null)
                                                {
                                                    pmodule.strModuleName = tModul.Name;
                                                }
                                                else if (tModul.IOFG != null && !string.IsNullOrEmpty(tModul.IOFG[0].IO_type_String))
                                                {
                                                    pmodule.strModuleName = tModul.IOFG[0].IO_type_String;
                                                }
                                                else
                                                {
                                                    pmodule.strModuleName = "Module";
                                                }


                                                if (tModul.ModuleTypeCode != null)
                                                {
                                                    // The "0x" prefix is removed before parsing because
                                                    // the hex number style does not accept it. For
                                                    // example, "0x00A1" becomes "00A1", which is 161.
                                                    // When parsing fails, the target type code is left
                                                    // at 0 by TryParse.
                                                    String modTypeCodeString = tModul.ModuleTypeCode.Replace("0x", "");
                                                    UInt64.TryParse(modTypeCodeString, System.Globalization.NumberStyles.HexNumber, null, out pmodule.uiModulTypeCodeSoll);
                                                }
                                                else
                                                {
                                                    string xmlModCodeError = string.Format(strings.ErrorXmlModuletypecodeMissing, fsName);
                                                    ShowMessage(xmlModCodeError, DeviceDescriptionMessageSeverity.Warning);
                                                }

                                                // An explicit Pluggable attribute decides whether
                                                // the module can be removed. Without that attribute,
                                                // the Removable flag of the first IOFG is used.
                                                if (tModul.PluggableSpecified)
                                                {
                                                    pmodule.Removable = tModul.Pluggable;
                                                }
                                                else
                                                {
                                                    pmodule.Removable = tModul.IOFG[0].Removable;
                                                }

                                                if (!string.IsNullOrEmpty(tModul.IOFG[0].IO_type_String))
                                                {
                                                    // A module is passive when its first IO type is
                                                    // "passive" in any letter case or is exactly "1516".
                                                    // The non-short-circuit operator still gives a plain
                                                    // logical OR here.
                                                    pmodule.Passive = (tModul.IOFG[0].IO_type_String.ToLowerInvariant() == "passive" | tModul.IOFG[0].IO_type_String == "1516");
                                                }
                                                sercosdevice._modules.Add(pmodule);

                                                // Each IOFG becomes one FunctionGroupItem. ReadIoFg
                                                // fills the item's process data input and output and
                                                // its diagnosis input and output data from the
                                                // matching XML elements.
                                                foreach (FSPTypeIOModulIOFG tIOFG in tModul.IOFG)
                                                {
                                                    FunctionGroupItem tFGItem = new FunctionGroupItem();
                                                    ReadIoFg(tIOFG.PDIN, tFGItem, tFGItem.PDIn);
                                                    ReadIoFg(tIOFG.PDOUT, tFGItem, tFGItem.PDOut);
                                                    ReadIoFg(tIOFG.DIAGIN, tFGItem, tFGItem.DiagIn);
                                                    ReadIoFg(tIOFG.DIAGOUT, tFGItem, tFGItem.DiagOut);
                                                    if (tIOFG.SupportedQualifier != null)
                                                    {
                                                        // An explicit ConfigurableOutsideContainer value is
                                                        // used first. If it is false or absent, the flag may
                                                        // become true from SearchVarCfgProducerIdn for the
                                                        // IN qualifier IDN, and failing that for the OUT
                                                        // qualifier IDN.
                                                        if (tIOFG.SupportedQualifier.ConfigurableOutsideContainerSpecified)
                                                        {
                                                            tFGItem.IoMonitoring.bConfigurableOutsideContainer = tIOFG.SupportedQualifier.ConfigurableOutsideContainer;
                                                        }
                                                        if (!String.IsNullOrEmpty(tIOFG.SupportedQualifier.IDN_IN))
                                                        {
                                                            tFGItem.IoMonitoring.EIDN_IN = new EIDN();
                                                            tFGItem.IoMonitoring.EIDN_IN.Parse(tIOFG.SupportedQualifier.IDN_IN);
                                                            // After parsing, the structure instance of each
                                                            // qualifier EIDN is set to 0, whatever value the
                                                            // parsed text gave it.
                                                            tFGItem.IoMonitoring.EIDN_IN.uiSI = 0;
                                                            if (tFGItem.IoMonitoring.bConfigurableOutsideContainer == false)
                                                            {
                                                                tFGItem.IoMonitoring.bConfigurableOutsideContainer = SearchVarCfgProducerIdn(subdevice, tIOFG.SupportedQualifier.IDN_IN);
                                                            }
                                                        }
                                                        if (!String.IsNullOrEmpty(tIOFG.SupportedQualifier.IDN_OUT))
                                                        {
                                                            tFGItem.IoMonitoring.EIDN_OUT = new EIDN();
                                                            tFGItem.IoMonitoring.EIDN_OUT.Parse(tIOFG.SupportedQualifier.IDN_OUT);
                                                            tFGItem.IoMonitoring.EIDN_OUT.uiSI = 0;
                                                            if (tFGItem.IoMonitoring.bConfigurableOutsideContainer == false)
                                                            {
                                                                tFGItem.IoMonitoring.bConfigurableOutsideContainer = SearchVarCfgProducerIdn(subdevice, tIOFG.SupportedQualifier.IDN_OUT);
                                                            }
                                                        }
                                                    }

                                                    // The function group is named after its IO type, or
                                                    // "Unknown" when none is given. Its removable and
                                                    // replace flags are copied unchanged from the IOFG.
                                                    if (!string.IsNullOrEmpty(tIOFG.IO_type_String))
                                                    {
                                                        tFGItem.stName = tIOFG.IO_type_String;
                                                    }
                                                    else
                                                    {
                                                        tFGItem.stName = "Unknown";
                                                    }
                                                    
                                                    tFGItem.bRemovable = tIOFG.Removable;
                                                    tFGItem.bReplace = tIOFG.Replace;

                                                    // uiConfigFG is rebuilt from zero. Each direction
                                                    // whose channel count times channel width is 0 is
                                                    // disabled. For example, a PDIn with 8 channels of
                                                    // width 0 gives 0, so inputs are disabled.
                                                    tFGItem.uiConfigFG = 0;
                                                    if ((tFGItem.PDIn.uiChannelNbr * tFGItem.PDIn.uiChannelWidth) == 0)
                                                    {
                                                        tFGItem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                                                    }
                                                    if ((tFGItem.PDOut.uiChannelNbr * tFGItem.PDOut.uiChannelWidth) == 0)
                                                    {
                                                        tFGItem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                                                    }
                                                    // Function groups with IO type "SMP IO", or named
                                                    // "safety smp" in any letter case, have both inputs
                                                    // and outputs disabled, whatever their channel sizes
                                                    // are.
                                                    if (tIOFG.IO_type_String == "SMP IO"
                                                        || (tIOFG.FG_Name != null && tIOFG.FG_Name.ToLowerInvariant() == "safety smp"))
                                                    {
                                                        tFGItem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                                                        tFGItem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                                                    }

                                                    // The group is configuration-writable (value 1) when
                                                    // either the PDIN or the PDOUT element explicitly
                                                    // marks itself as configurable outside the
                                                    // container.
                                                    tFGItem.uiConfigWriteable = 0;
                                                    if (tIOFG.PDIN != null && tIOFG.PDIN.ConfigurableOutsideContainerSpecified &&tIOFG.PDIN.ConfigurableOutsideContainer)
                                                    {
                                                        tFGItem.uiConfigWriteable = 1;
                                                    }
                                                    if (tIOFG.PDOUT != null && tIOFG.PDOUT.ConfigurableOutsideContainerSpecified && tIOFG.PDOUT.ConfigurableOutsideContainer)
                                                    {
                                                        tFGItem.uiConfigWriteable = 1;
                                                    }

                                                    if (pmodule != null)
                                                    {
                                                        pmodule._FunctionsGroups.Add(tFGItem);
                                                    }

                                                    if (tIOFG.PropritaryParameterSet != null)
                                                    {
                                                        // Each proprietary parameter set becomes a
                                                        // byte-array IDNITEM named after its EIDN. For
                                                        // example, a byte length of 4 gives "ARRAY [0..3] OF
                                                        // BYTE", while a length of 1 or 0 gives "ARRAY
                                                        // [0..0] OF BYTE".
                                                        List<SercosPropritaryParameterSet> lstPropritaryParameters = xmlFileHelper.GetPropritaryParameters(tIOFG, true);
                                                        foreach (SercosPropritaryParameterSet propritaryParameterSet in lstPropritaryParameters)
                                                        {
                                                            IDNITEM propritaryItem = new IDNITEM();
                                                            propritaryItem.stName = "PropritaryParameterSet_" + propritaryParameterSet.EIDN.ToString();
                                                            propritaryItem.EIDN = propritaryParameterSet.EIDN;
                                                            propritaryItem.ulSize = propritaryParameterSet.uiByteLength;
                                                            propritaryItem.stDataType = string.Format("ARRAY [0..{0}] OF BYTE", propritaryItem.ulSize > 1 ? propritaryItem.ulSize - 1 : 0);
                                                            propritaryItem.stDefault = propritaryParameterSet.GetDefault;
                                                            propritaryItem.stEIDNList = propritaryParameterSet.stEIDNList;
                                                            propritaryItem.uiEIDNOffset = propritaryParameterSet.uiEIDNOffset;
                                                            // A parameter set marked as a procedure command gets
                                                            // the Execute command, so it is treated as a command
                                                            // and not as a plain value.
                                                            if (propritaryParameterSet.bIsProcedureCommand)
                                                            {
                                                                propritaryItem.command = IDNCOMMAND.Execute;
                                                            }

                                                            // Phases 3 and 4 go to their own module lists. Every
                                                            // other phase value, 2 included, goes to the phase 2
                                                            // list.
                                                            switch (propritaryParameterSet.uiPhase)
                                                            {
                                                                case 3:
                                                                    pmodule._ParamsPhase3.Add(propritaryItem);
                                                                    break;
                                                                case 4:
                                                                    pmodule._ParamsPhase4.Add(propritaryItem);
                                                                    break;
                                                                default:
                                                                    pmodule._ParamsPhase2.Add(propritaryItem);
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Vendor recommendations are read when the sub-device has any
                                // Items or a VendorRecommandation element. They become byte-array
                                // IDNITEMs in the same way as the proprietary parameter sets
                                // above.
                                if ((subdevice.Items != null && subdevice.Items.Length > 0) || subdevice.VendorRecommandation != null)
                                {
                                    Sercos3XMLFileHelper fileHelper = new Sercos3XMLFileHelper(null);
                                    List<SercosPropritaryParameterSet> lstVendorRecommendation = new List<SercosPropritaryParameterSet>();

                                    lstVendorRecommendation = fileHelper.GetVendorRecommondation(subdevice, true);

                                    foreach (SercosPropritaryParameterSet vendorRecommendation in lstVendorRecommendation)
                                    {
                                        IDNITEM vendorItem = new IDNITEM();
                                        vendorItem.stName = "VendorRecommendation_" + vendorRecommendation.EIDN.ToString();
                                        vendorItem.EIDN = vendorRecommendation.EIDN;
                                        vendorItem.ulSize = vendorRecommendation.uiByteLength;
                                        // The upper array bound is the byte length minus one, and
                                        // lengths of 0 or 1 give a single-element array. For
                                        // example, 2 bytes give "ARRAY [0..1] OF BYTE".
                                        vendorItem.stDataType = string.Format("ARRAY [0..{0}] OF BYTE", vendorItem.ulSize > 1 ? vendorItem.ulSize - 1 : 0);
                                        vendorItem.stDefault = vendorRecommendation.GetDefault;
                                        vendorItem.stEIDNList = vendorRecommendation.stEIDNList;
                                        vendorItem.uiEIDNOffset = vendorRecommendation.uiEIDNOffset;
                                        if (vendorRecommendation.bIsProcedureCommand)
                                        {
                                            vendorItem.command = IDNCOMMAND.Execute;
                                        }

                                        // For a slave, each item goes to the device's phase 2, 3
                                        // or 4 list. For a module device, it goes to the single
                                        // module only when exactly one module exists. With zero or
                                        // several modules the item is not stored at all.
                                        switch (vendorRecommendation.uiPhase)
                                        {
                                            case 3:
                                                if (sercosdevice.bIsModule)
                                                {                         
                                                    if (sercosdevice._modules.Count == 1)
                                                    {
                                                        Sercos3Module _module = sercosdevice._modules[0];
                                                        _module._ParamsPhase3.Add(vendorItem);
                                                    }
                                                }
                                                else
                                                {
                                                    sercosdevice._ParamsPhase3.Add(vendorItem);
                                                }
                                                break;
                                            case 4:
                                                if (sercosdevice.bIsModule)
                                                {
                                                    if (sercosdevice._modules.Count == 1)
                                                    {
                                                        Sercos3Module _module = sercosdevice._modules[0];
                                                        _module._ParamsPhase4.Add(vendorItem);
                                                    }
                                                }
                                                else
                                                {
                                                    sercosdevice._ParamsPhase4.Add(vendorItem);
                                                }
                                                break;
                                            default:
                                                if (sercosdevice.bIsModule)
                                                {
                                                    if (sercosdevice._modules.Count == 1)
                                                    {
                                                        Sercos3Module _module = sercosdevice._modules[0];
                                                        _module._ParamsPhase2.Add(vendorItem);
                                                    }
                                                }
                                                else
                                                {
                                                    sercosdevice._ParamsPhase2.Add(vendorItem);
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                            // The target FSP type holds the last matched profile constant together
                            // with its revision bits. It stays 0 when no FSP profile name was
                            // recognised anywhere in the document.
                            sercosdevice.usFspTypeSoll = fspType;

                            // Only structures with several sub-devices get a module index. For
                            // example, with three sub-devices the indices are "0", "1" and "2",
                            // and only the first stays visible.
                            if (ds.SERCOSIII_Interface.SubDevice.Length > 1)
                            {
                                if (uiModularDeviceModuleClass > 0)
                                {                                  
                                    // Each later sub-device is linked in both directions with
                                    // every device already collected whose hex vendor code and
                                    // product code are the same, and is then hidden. Devices
                                    // gathered from earlier structures are checked as well.
                                    foreach (Sercos3Device sd in liSercosDevice)
                                    {
                                        if (sd.strVendorCode == sercosdevice.strVendorCode
                                           && sd.strProductCode == sercosdevice.strProductCode)
                                        {
                                            sd.liDependentDevices.Add(sercosdevice);
                                            sercosdevice.liDependentDevices.Add(sd);                                          
                                        }
                                    }
                                    sercosdevice.bHide = true;
                                }
                                sercosdevice.strModulIndex = uiModularDeviceModuleClass.ToString();
                                uiModularDeviceModuleClass++;
                            }

                            // Only devices with a name other than the empty string are added. Any
                            // other device produces a NotElectronicLabel error and is skipped,
                            // while the remaining sub-devices are still processed.
                            if (sercosdevice.strDeviceName != string.Empty)
                            {
                                liSercosDevice.Add(sercosdevice);
                            }
                            else
                            {
                                ShowMessage(strings.NotElectronicLabel, DeviceDescriptionMessageSeverity.Error);
                            }
                        }
                    }
                }
                else
                {
                    // A stream whose root element the SDDML serializer rejects is reported
                    // together with its file name. The reader is closed and the method returns
                    // null.
                    ShowError(fsName + ":" + strings.NotSercos3XML);
                    xmlreader.Close();
                    return null;
                }
                // The reader is closed here on the normal path and before the not-SDDML return.
                // The early returns for a device-type error or an invalid GDP label, and the
                // exception path, leave it open.
                xmlreader.Close();
                return liSercosDevice;
            }
            catch (Exception e)
            {
                // Any exception is reported together with its message, and the method returns
                // null, dropping the devices collected so far.
                ShowMessage(strings.ErrorInXMLFile + " " + e.Message, DeviceDescriptionMessageSeverity.Error);
            }

            return null;
        }
    }
}
