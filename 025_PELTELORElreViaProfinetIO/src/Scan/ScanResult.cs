/*
 * Turns the results of a network scan into rows for the scan dialog's tree and maps each row back
 * to the scanned object it came from. Init must run first: it reads one PNScanInfo per connector.
 * CreateScannerItems then builds the slave, module and submodule hierarchy through
 * ScanDevice.CreateScanDevices. It flattens that hierarchy into scanDevices and, in step with it,
 * into the returned item list. Each item carries a reference parameter holding its position in
 * scanDevices, which FindDevice parses to recover the object and FindMatchingDevdescs uses to
 * collect candidate descriptions. The two static helpers query the device repository for module
 * descriptions belonging to a device description.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using static PELTELOR.ElreVia.ProfinetIO.Parameters;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Scan {
    class ScanResult {
        /// <summary>
        /// One PNScanInfo per connector, in the order the connectors were passed to Init. Init
        /// replaces the list each time it runs.
        /// </summary>
        private List<PNScanInfo> scannedSlaves = new List<PNScanInfo>();
        private SortedDictionary<string, List<IDeviceDescription>> devdescs = new SortedDictionary<string, List<IDeviceDescription>>();
        private DevicePNIOScanFactory factory;
        /// <summary>
        /// Flat list of slaves, modules and submodules rebuilt by CreateScannerItems. A device's
        /// position here is the number written into its item's reference parameter, so FindDevice
        /// can index straight into this list.
        /// </summary>
        private List<IPNScanDevice> scanDevices = new List<IPNScanDevice>();
        /// <summary>
        /// Slave hierarchy produced by the latest CreateScannerItems call. Modules and submodules
        /// reach their slave through their parent links.
        /// </summary>
        private List<PNScanSlave> scanSlaves = new List<PNScanSlave>();

        internal List<PNScanInfo> ScannedSlaves { get { return scannedSlaves; } set { scannedSlaves = value; } }
        /// <summary>
        /// Starts fresh slave and description collections and numbers the scan infos by connector
        /// position. For example, three connectors give scanIndex 0, 1 and 2.
        /// </summary>
        internal void Init(DevicePNIOScanFactory factory, List<IScanConnector> connectors) {
            this.factory = factory;
            devdescs = new SortedDictionary<string, List<IDeviceDescription>>();
            ScannedSlaves = new List<PNScanInfo>();

            IDeviceRepository repository = (IDeviceRepository) ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);

            int scanIndex = 0;
            foreach (IScanConnector con in connectors) {
                PNScanInfo info = DeviceScanner.GetScanInfo(con);
                info.scanIndex = scanIndex++;
                ScannedSlaves.Add(info);
            }
        }

        /// <summary>
        /// Must run after Init, and before any FindDevice or FindMatchingDevdescs call, because it
        /// rebuilds scanDevices.
        /// </summary>
        internal List<ScannerDeviceItem> CreateScannerItems() {
            // Takes the scanned DCP data from connectors and produces a list of ScannerItems
            // The ScannerItems are more generic representation of the data and are transferred
            // to the treeview in the scan dialog

            IDeviceRepository repository = (IDeviceRepository) ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);

            scanSlaves = ScanDevice.CreateScanDevices(ScannedSlaves, repository);
            scanDevices = new List<IPNScanDevice>();

            // the index in the ConfigParam "DeviceReference"
            int refIndex = 0;
            // Items are appended in the same order as scanDevices, so item i and scanDevices[i]
            // always describe the same device.
            List<ScannerDeviceItem> scannerItems = new List<ScannerDeviceItem>();
            // add and check all slaves with all its modules
            foreach (PNScanSlave slave in scanSlaves) {
                // The device is added before its item takes refIndex++, so the stored value equals
                // its index in scanDevices. Example: a slave with two modules of one submodule
                // each gives slave 0, module 1, submodule 2, module 3, submodule 4.
                scanDevices.Add(slave);
                ScannerDeviceItem slaveItem = CreateSlaveScannerItem(slave.scanInfo, refIndex++);
                scannerItems.Add(slaveItem);
                // A slave without a device description contributes only its own row. None of its
                // modules or submodules are listed or added to scanDevices.
                if (slave.scanInfo.Devdesc != null) {
                    foreach (PNScanModule module in slave.modules) {
                        scanDevices.Add(module);
                        ScannerDeviceItem moduleItem = CreateModuleScannerItem(module, slave.scanInfo, refIndex++);
                        scannerItems.Add(moduleItem);
                        foreach (PNScanSubmodule submodule in module.submodules) {
                            scanDevices.Add(submodule);
                            ScannerDeviceItem subModuleItem = CreateSubmoduleScannerItem(submodule, slave.scanInfo, refIndex++);
                            scannerItems.Add(subModuleItem);
                        }
                    }
                }
            }
            return scannerItems;
        }

        /// <summary>
        /// Builds a module row that reuses the slave's vendor, product and revision and has type
        /// code 82. Its slot comes from the scanned slot identification.
        /// </summary>
        private ScannerDeviceItem CreateModuleScannerItem(PNScanModule module, PNScanInfo device, int deviceNr) {
            ScannerDeviceItem mod_item = new ScannerDeviceItem();
            mod_item.iDeviceType = 82;
            mod_item.iVendorId = device.iVendorId;
            mod_item.iProductID = device.iProductID;
            mod_item.iRevision = device.iRevision;
            mod_item.DeviceType = string.Empty;
            // Only the first matching module entry names the row's type. With no match the type
            // stays empty.
            if (module.matchingModules.Count > 0) {
                mod_item.DeviceType = module.matchingModules[0].moduleID;
            }
            mod_item.iSlotnumber = module.slotIdent.slot;
            mod_item.AdditionalParams = new List<DeviceScanAdditionalParameters>();
            // Station name, IP and subnet mask are added read-only with whatever value the factory
            // gives them. Only the ident number and the reference get values from the scan here.
            DeviceScanAdditionalParameters stationName = factory.CreateStationNameParam();
            stationName.bEditable = false;
            mod_item.AdditionalParams.Add(stationName);
            DeviceScanAdditionalParameters identNr = factory.CreateIdentNumberParam();
            identNr.stValue = FormatUtil.CreateIdentNr(module.slotIdent.moduleIdentNr);
            mod_item.AdditionalParams.Add(identNr);
            mod_item.AdditionalParams.Add(factory.CreateMacParam());
            DeviceScanAdditionalParameters IP = factory.CreateIPParam();
            IP.bEditable = false;
            mod_item.AdditionalParams.Add(IP);
            DeviceScanAdditionalParameters mask = factory.CreateSubnetMaskParam();
            mask.bEditable = false;
            mod_item.AdditionalParams.Add(mask);
            DeviceScanAdditionalParameters refParam = factory.CreateScanItemRefParam();
            refParam.stValue = deviceNr.ToString();
            // The reference value is the index into scanDevices that FindDevice later parses.
            mod_item.AdditionalParams.Add(refParam);
            return mod_item;
        }

        /// <summary>
        /// Same parameter layout as a module row, but with type code 84. It takes its subslot
        /// number and submodule ident number from the subslot identification, and its type from the
        /// first matching submodule entry.
        /// </summary>
        private ScannerDeviceItem CreateSubmoduleScannerItem(PNScanSubmodule submodule, PNScanInfo device, int deviceNr) {
            ScannerDeviceItem sub_item = new ScannerDeviceItem();
            sub_item.iDeviceType = 84;
            sub_item.iVendorId = device.iVendorId;
            sub_item.iProductID = device.iProductID;
            sub_item.iRevision = device.iRevision;
            sub_item.DeviceType = string.Empty;
            if (submodule.matchingSubmodules.Count > 0) {
                sub_item.DeviceType = submodule.matchingSubmodules[0].submoduleID;
            }
            sub_item.iSlotnumber = submodule.subslotIdent.subslot;
            sub_item.AdditionalParams = new List<DeviceScanAdditionalParameters>();
            DeviceScanAdditionalParameters stationName = factory.CreateStationNameParam();
            stationName.bEditable = false;
            sub_item.AdditionalParams.Add(stationName);
            DeviceScanAdditionalParameters identNr = factory.CreateIdentNumberParam();
            identNr.stValue = FormatUtil.CreateIdentNr(submodule.subslotIdent.submoduleIdentNr);
            sub_item.AdditionalParams.Add(identNr);
            sub_item.AdditionalParams.Add(factory.CreateMacParam());
            DeviceScanAdditionalParameters IP = factory.CreateIPParam();
            IP.bEditable = false;
            sub_item.AdditionalParams.Add(IP);
            DeviceScanAdditionalParameters mask = factory.CreateSubnetMaskParam();
            mask.bEditable = false;
            sub_item.AdditionalParams.Add(mask);
            DeviceScanAdditionalParameters refParam = factory.CreateScanItemRefParam();
            refParam.stValue = deviceNr.ToString();
            sub_item.AdditionalParams.Add(refParam);
            return sub_item;
        }

        /// <summary>
        /// Linear search that returns the first parameter with the given ID, or null when none
        /// matches.
        /// </summary>
        internal DeviceScanAdditionalParameters FindAdditionalParam(List<DeviceScanAdditionalParameters> paramlist, long paramID) {
            foreach (DeviceScanAdditionalParameters param in paramlist) {
                if (param.lParameterID == paramID) {
                    return param;
                }
            }
            return null;
        }

        internal IPNScanDevice FindDevice(ScannerDeviceItem item) {
            // Looks up the parameter with ID 18. If the item has none, the null passed on makes
            // the overload return null.
            DeviceScanAdditionalParameters refParam = FindAdditionalParam(item.AdditionalParams, 18L);
            return FindDevice(refParam);
        }

        /// <summary>
        /// Returns null when the parameter is missing, its text isn't an integer, or the number is
        /// not below the current scanDevices count.
        /// </summary>
        internal IPNScanDevice FindDevice(DeviceScanAdditionalParameters itemRefParam) {
            if (itemRefParam != null) {
                int refIndex = -1;
                if (int.TryParse(itemRefParam.stValue, out refIndex)) {
                    if (refIndex < scanDevices.Count) {
                        IPNScanDevice item = scanDevices[refIndex];
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the item to its scanned device through its reference parameter and returns that
        /// device's candidate descriptions.
        /// </summary>
        public List<IDeviceDescription> FindMatchingDevdescs(int scanIndex, ScannerDeviceItem scannerItem) {
            IPNScanDevice scanDevice = FindDevice(scannerItem);
            return FindMatchingDevdescs(scanDevice);
        }

        internal List<IDeviceDescription> FindMatchingDevdescs(DeviceScanAdditionalParameters itemRefParam) {
            IPNScanDevice scanDevice = FindDevice(itemRefParam);
            return FindMatchingDevdescs(scanDevice);
        }

        /// <summary>
        /// Slaves, null and unknown device kinds give an empty list. A module or submodule yields
        /// one description for each matching ID found in its slave's moduleDevdescs, and IDs not
        /// found there are skipped.
        /// </summary>
        private static List<IDeviceDescription> FindMatchingDevdescs(IPNScanDevice scanDevice) {
            List<IDeviceDescription> devdescs = new List<IDeviceDescription>();
            if (scanDevice is PNScanModule) {
                PNScanModule module = scanDevice as PNScanModule;
                PNScanSlave slave = module.parent;
                IDeviceDescription slaveDevDesc = slave.scanInfo.Devdesc;
                // With no slave description there is nothing to match against, so the list stays
                // empty.
                if (slaveDevDesc != null) {
                    Dictionary<string, IDeviceDescription> modules = slave.scanInfo.moduleDevdescs;
                    foreach (ModuleEntry modEntry in module.matchingModules) {
                        IDeviceDescription modDev = null;
                        if (modules.TryGetValue(modEntry.moduleID, out modDev)) {
                            devdescs.Add(modDev);
                        }
                    }
                }
            } else if (scanDevice is PNScanSubmodule) {
                PNScanSubmodule submodule = scanDevice as PNScanSubmodule;
                // A submodule reaches its slave through two parent links: submodule to module to
                // slave.
                PNScanSlave slave = submodule.parent.parent;
                IDeviceDescription slaveDevDesc = slave.scanInfo.Devdesc;
                if (slaveDevDesc != null) {
                    Dictionary<string, IDeviceDescription> modules = slave.scanInfo.moduleDevdescs;
                    foreach (SubmoduleEntry subModEntry in submodule.matchingSubmodules) {
                        IDeviceDescription subModDev = null;
                        // Submodule IDs are looked up in the same moduleDevdescs dictionary as
                        // module IDs.
                        if (modules.TryGetValue(subModEntry.submoduleID, out subModDev)) {
                            devdescs.Add(subModDev);
                        }
                    }
                }
            }
            return devdescs;
        }

        /// <summary>
        /// Builds the top-level row, type code 81, for a scanned station. It copies the station
        /// name and formats the MAC, IP and mask from the scan data.
        /// </summary>
        internal ScannerDeviceItem CreateSlaveScannerItem(PNScanInfo device, int deviceNr) {
            ScannerDeviceItem item = new ScannerDeviceItem();
            item.iDeviceType = 81;
            item.iVendorId = device.iVendorId;
            item.iProductID = device.iProductID;
            item.iRevision = device.iRevision;
            item.DeviceType = DevicePNIOScanFactory.CreateDeviceID(item.iVendorId, item.iProductID);
            // Slave rows carry slot -1, since they don't belong to any slot.
            item.iSlotnumber = -1;
            List<DeviceScanAdditionalParameters> AdditionalParams = new List<DeviceScanAdditionalParameters>();
            DeviceScanAdditionalParameters T_201 = factory.CreateStationNameParam();
            T_201.stValue = device.StationName;
            AdditionalParams.Add(T_201);
            // The ident parameter exists only when ident numbers are enabled. Parameter order is
            // then station name, ident, MAC, IP, mask, reference; otherwise the ident is left out.
            DeviceScanAdditionalParameters T_205 = null;
            if (factory.ScanData.IsIdentNrEnabled) {
                T_205 = factory.CreateIdentNumberParam();
                AdditionalParams.Add(T_205);
            }
            DeviceScanAdditionalParameters T_202 = factory.CreateMacParam();
            T_202.stValue = FormatUtil.CreateMac(device.Mac);
            AdditionalParams.Add(T_202);
            DeviceScanAdditionalParameters T_203 = factory.CreateIPParam();
            T_203.stValue = FormatUtil.CreateIP(device.IPAddress);
            AdditionalParams.Add(T_203);
            DeviceScanAdditionalParameters T_204 = factory.CreateSubnetMaskParam();
            T_204.stValue = FormatUtil.CreateIP(device.SubnetMask);
            AdditionalParams.Add(T_204);
            DeviceScanAdditionalParameters T_211 = factory.CreateScanItemRefParam();
            T_211.stValue = deviceNr.ToString();
            AdditionalParams.Add(T_211);
            // Examine the scan parameters only if enabled
            if (factory.ScanData.IsIdentNrEnabled) {
                // T_205 is non-null here because the same condition created it. A station that
                // reported no ident number gets an error text instead of a number.
                if (device.hasIdentNr) {
                    T_205.stValue = FormatUtil.CreateIdentNr(device.IdentNr);
                }
                else {
                    T_205.stValue = Strings.ErrorScanIdentNr;
                }
            }
            item.AdditionalParams = AdditionalParams;
            return item;
        }

        /// <summary>
        /// Maps ModuleId to description for every repository entry with the same Id, Version and
        /// Type as the device that has a module identification. A null device description gives an
        /// empty map.
        /// </summary>
        internal static Dictionary<string, IDeviceDescription> FindModules(IDeviceRepository repos, IDeviceDescription deviceDevdesc) {
            Dictionary<string, IDeviceDescription> result = new Dictionary<string, IDeviceDescription>();

            if (deviceDevdesc != null) {
                IDeviceCollection modules = repos.GetAllDevices(deviceDevdesc.DeviceIdentification);
                foreach (IDeviceDescription mod in modules) {
                    if (mod.DeviceIdentification.Id == deviceDevdesc.DeviceIdentification.Id &&
                        mod.DeviceIdentification.Version == deviceDevdesc.DeviceIdentification.Version &&
                        mod.DeviceIdentification.Type == deviceDevdesc.DeviceIdentification.Type &&
                        mod.DeviceIdentification is Core.Device.IModuleIdentification) {
                        Core.Device.IModuleIdentification modId = mod.DeviceIdentification as Core.Device.IModuleIdentification;
                        // If two entries share a ModuleId, the later one overwrites the earlier.
                        result[modId.ModuleId] = mod;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Groups the device's module descriptions by the ModuleIdentNumber read from their
        /// connector parameters. The result is empty when the description is null or no repository
        /// instance is found.
        /// </summary>
        internal static Dictionary<uint, List<IDeviceDescription>> FindModuleDevdescsByIdentNr(IDeviceDescription deviceDevdesc) {
            Dictionary<uint, List<IDeviceDescription>> result = new Dictionary<uint, List<IDeviceDescription>>();

            if (deviceDevdesc != null) {
                IDeviceRepository repos = (IDeviceRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);
                if (repos != null) {
                    IDeviceCollection modules = repos.GetAllDevices(deviceDevdesc.DeviceIdentification);
                    foreach (IDeviceDescription mod in modules) {
                        if (mod.DeviceIdentification.Id == deviceDevdesc.DeviceIdentification.Id &&
                            mod.DeviceIdentification.Version == deviceDevdesc.DeviceIdentification.Version &&
                            mod.DeviceIdentification.Type == deviceDevdesc.DeviceIdentification.Type &&
                            mod.DeviceIdentification is Core.Device.IModuleIdentification) {
                            IConnectorCollection connectors = mod.Connectors;
                            foreach (IConnector con in connectors) {
                                // Only a child connector with module type 82 whose Id struct
                                // exists supplies the ident number.
                                if (con.ModuleType == 82 && con.ConnectorRole == ConnectorRole.Child) {
                                    ParameterSetAdapter adapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                                    StructParameter moduleId = adapter.ReadStruct(ModuleParameters.Id);
                                    if (moduleId.Exists) {
                                        UInt32 identNr = (uint)moduleId.ReadNumber<uint>("ModuleIdentNumber");
                                        List<IDeviceDescription> matchingModDevdescs = null;
                                        // Descriptions sharing an ident number go into one list,
                                        // created the first time that number is seen.
                                        if (!result.TryGetValue(identNr, out matchingModDevdescs)) {
                                            matchingModDevdescs = new List<IDeviceDescription>();
                                            result[identNr] = matchingModDevdescs;
                                        }
                                        matchingModDevdescs.Add(mod);
                                        // Stops after the first qualifying connector, so each
                                        // description is counted under at most one ident number.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
