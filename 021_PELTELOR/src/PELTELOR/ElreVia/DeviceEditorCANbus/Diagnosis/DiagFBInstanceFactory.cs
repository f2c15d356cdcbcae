/*
 * For a CANopen module connector whose parent is also a connector, this finds the diagnosis
 * function block name stored on the remote device's connector, along with a library-manager item
 * for the CANopen stack library. FBInstanceDiagnosis goes from the module's parent device to the
 * remote connector. TryFindModuleDiagFB then finds the manager device, and GetStackLibrary picks
 * the stack library from the manager's driver requirements. ResolveRequiredLib turns that
 * requirement into a managed library, either through placeholder resolution or through a fixed
 * library reference. ReInit must run first, because the project handle and application GUID it
 * stores drive both placeholder resolution and the library-manager lookup.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;


namespace PELTELOR.ElreVia.DeviceEditorCANbus.Diagnosis {
    /// <summary>
    /// This class select the diag FB of the node for Diagnosis 
    /// </summary>
    [TypeGuid("{9FA2A558-E8FC-4936-A493-F7A346C74233}")]
    class DiagFBInstanceFactory : IFbInstanceFactory {
        /// <summary>
        /// Project handle from ReInit, used with the application GUID to read the application
        /// object and its sub-objects.
        /// </summary>
        private int _nProjectHandle;
        /// <summary>
        /// Empty until ReInit and again after CleanUp. While empty, the
        /// ILibraryPlaceholderResolution3 branch skips resolution and only the target-settings
        /// fallback can resolve a placeholder.
        /// </summary>
        private Guid _appGuid = Guid.Empty;

        public void ReInit(int nProjectHandle, Guid appGuid) {
            _nProjectHandle = nProjectHandle;
            _appGuid = appGuid;
        }

        public void CleanUp() {
            // Only the GUID is reset; the project handle keeps its value until the next ReInit.
            _appGuid = Guid.Empty;
        }

        /// <summary>
        /// Create the module diag FB instance.
        /// </summary>
        public string FBInstanceDiagnosis(IMetaObject mo, IIoProvider ioProvider, out ILibManItem outlibItem) {
            //the Diag FB only for slave
            if (ioProvider.TypeId == CANConstants.CAN_MODULE && ioProvider is IConnector) {
                // The parent connector supplies the device object from which the remote node's
                // connector is located.
                IIoProvider parent = ioProvider.Parent;
                if (parent != null && parent is IConnector) {
                    IDeviceObject remoteDeviceObject = ((IConnector)parent).GetDeviceObject();
                    if (remoteDeviceObject != null) {
                        IConnector remoteConnector = CANHelper.GetRemoteDeviceConnector(remoteDeviceObject);
                        string diagFBName = string.Empty;
                        ILibManItem libItem = null;
                        if (TryFindModuleDiagFB(remoteConnector as IConnector2, out diagFBName, out libItem)) {
                            outlibItem = libItem;
                            // This can be an empty name with a non-null library item, because
                            // TryFindModuleDiagFB succeeds once the stack library resolves,
                            // whether or not the diagnosis parameter exists.
                            return diagFBName;
                        }
                    }
                }
            }

            // Every unmatched path ends here with no library item and an empty name.
            outlibItem = null;
            return string.Empty;
        }

        /// <summary>
        /// Find the manager library CANConfig
        /// </summary>
        private IManagedLibrary GetStackLibrary(IDeviceObject managerdevice) {
            IRequiredLib3 stackLib = null;
            IManagedLibrary returnLib = null;
            if (managerdevice != null) {
                // The break only leaves the inner loop, so a later connector with a matching
                // library replaces an earlier match. The chosen library is the first match of the
                // last matching connector.
                foreach (IConnector2 slaveconnector in managerdevice.Connectors) {
                    IDriverInfo driverinfo = slaveconnector.DriverInfo;
                    if (driverinfo != null) {
                        foreach (IRequiredLib3 lib in driverinfo.RequiredLibs) {
                            // The comparison is case-insensitive and accepts either the CANConfig
                            // placeholder or the CANopen stack placeholder.
                            if (string.Equals(lib.PlaceHolderLib, CANConstants.REQUIREDLIB_CANCONFIG, StringComparison.InvariantCultureIgnoreCase)
                                || string.Equals(lib.PlaceHolderLib, CANConstants.REQUIREDLIB_CANOPENSTACK, StringComparison.InvariantCultureIgnoreCase)) {
                                stackLib = lib;
                                break;
                            }
                        }
                    }
                }

                if (stackLib != null) {
                    // Resolution starts at the manager device and climbs its parents.
                    returnLib = ResolveRequiredLib(_appGuid, managerdevice as IIoProvider, stackLib);
                }
            }
            return returnLib;
        }

        /// <summary>
        /// Get the Module Diag FB by the Current Node and find the library item
        /// </summary>
        private bool TryFindModuleDiagFB(IConnector2 slavecon, out string diagFBName, out ILibManItem outlibItem) {
            //get the mananger device
            IDeviceObject managerDevice = CANHelper.GetCanOpenManagerDevice(slavecon.GetDeviceObject());
            IManagedLibrary managedLib = GetStackLibrary(managerDevice);
            //find out the diag FB
            if (managedLib != null) {
                // This can still be null if no library manager produces an item for the library.
                outlibItem = GetLibManItem(managedLib);

                IParameter param = slavecon.HostParameterSet.GetParameter(CANConstants.MODULE_DIAG_TYPE_ID);
                if (param != null) {
                    // The diagnosis type parameter's value is used directly as the function block
                    // name.
                    diagFBName = ((IDataElement)param).Value;
                }
                else {
                    diagFBName = string.Empty;
                }

                return true;
            }
            outlibItem = null;
            diagFBName = string.Empty;
            return false;
        }

        private ILibManItem GetLibManItem(IManagedLibrary managedLib) {
            // Managers are tried in sub-object order, and the first non-null item wins. Because
            // GetLibManagers is an iterator, the remaining managers are never read once an item is
            // found.
            foreach (ILibManObject libMan in GetLibManagers(_nProjectHandle, _appGuid)) {
                ILibManItem libItem = libMan.CreateManagedLibManItem(managedLib);
                if (libItem != null) {
                    return libItem;
                }
            }
            return null;
        }
        private IEnumerable<ILibManObject> GetLibManagers(int projectHandle, Guid appGuid) {
            // Reads the object identified by the application GUID, then yields each sub-object
            // whose type implements ILibManObject.
            IMetaObjectStub prj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
            Guid[] subids = prj.SubObjectGuids;
            for (int i = 0; i < subids.Length; i++) {
                IMetaObjectStub subject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subids[i]);
                if (typeof(ILibManObject).IsAssignableFrom(subject.ObjectType)) {
                    ILibManObject pobj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, subids[i]).Object as ILibManObject;
                    yield return pobj;
                }
            }
        }

        /// <summary>
        /// Tries placeholder resolution at each device from ioProvider up to the root, then falls
        /// back to a direct lookup by name, version and vendor.
        /// </summary>
        private static IManagedLibrary ResolveRequiredLib(Guid ApplicationGuid, IIoProvider ioProvider, IRequiredLib lib) {
            IIoProvider currentModule = ioProvider;

            string libName = lib.LibName;
            string version = lib.Version;
            string vendor = lib.Vendor;

            // get placeholder name if present
            string placeHolder = String.Empty;
            IRequiredLib3 lib3 = lib as IRequiredLib3;
            if ((lib3 != null) && !String.IsNullOrEmpty(lib3.PlaceHolderLib)) {
                placeHolder = lib3.PlaceHolderLib;
            }
            // Without a placeholder name, the search goes straight to the fixed reference below.
            if (placeHolder != String.Empty) {
                // creation of  placeholder library references
                ILibraryPlaceholderResolution loc_resolution = APEnvironment.CreatePlaceholderResolution();
                while (currentModule != null) {
                    // Levels with no device object, a module identification or no target settings
                    // are skipped, and the search moves on to the parent.
                    IDeviceObject currentModuleObject = CANHelper.GetDeviceObject(currentModule.GetMetaObject());
                    if (currentModuleObject != null) {
                        IDeviceIdentification deviceIdentification = null;
                        // Uses the identification that ignores simulation when the device supports
                        // it.
                        if (currentModuleObject is IDeviceObject5) {
                            deviceIdentification = ((IDeviceObject5)currentModuleObject).DeviceIdentificationNoSimulation;
                        } else {
                            deviceIdentification = currentModuleObject.DeviceIdentification;
                        }
                        if (!(deviceIdentification is IModuleIdentification)) {
                            ITargetSettings targetsettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
                            if (targetsettings != null) {
                                string resolvedLib = null;
                                // For example, library name Stack, version 1.0 and vendor V give
                                // "Stack, 1.0 (V)".
                                string specificInfo = string.Format("{0}, {1} ({2})", libName, version, vendor);
                                if (loc_resolution is ILibraryPlaceholderResolution3) {
                                    if (ApplicationGuid != Guid.Empty) {
                                        String librarySource = null;
                                        String languageModelInfo = null;
                                        Boolean isPlaceholderWithoutResolution = false;
                                        resolvedLib = ((ILibraryPlaceholderResolution3)loc_resolution).ResolvePlaceholder(targetsettings, ApplicationGuid, placeHolder, specificInfo, true, out languageModelInfo, out librarySource, out isPlaceholderWithoutResolution);
                                    }
                                } else {
                                    resolvedLib = loc_resolution.ResolvePlaceholder(targetsettings, placeHolder, specificInfo, out _);
                                }
                                // fallback: use fixed path from TargetSettings
                                if (String.IsNullOrEmpty(resolvedLib)) {
                                    // For placeholder P, this key is
                                    // library-management\placeholder-libraries\P, and it defaults
                                    // to null when absent.
                                    String xpath = String.Format("library-management\\placeholder-libraries\\{0}", placeHolder);
                                    resolvedLib = targetsettings.GetStringValue(xpath, null);
                                }
                                if (!String.IsNullOrEmpty(resolvedLib)) {
                                    IManagedLibraryRepository libraryRepository;
                                    // Returns as soon as any level resolves a name, even if
                                    // FindLibrary then finds nothing, so higher levels are not
                                    // tried.
                                    return APEnvironment.ManagedLibraryMgr.FindLibrary(resolvedLib, out libraryRepository);
                                }
                            }
                        }
                    }

                    // Moves to the parent when this level resolved nothing; the loop ends once the
                    // root has been checked.
                    currentModule = currentModule.Parent;
                }
            }
            // Also reached when the placeholder resolved at no level, so the library is looked up
            // by its plain "name, version (vendor)" reference.
            string libRef = string.Format("{0}, {1} ({2})", libName, version, vendor);
            IManagedLibraryRepository repository = null;
            return APEnvironment.ManagedLibraryMgr.FindLibrary(libRef, out repository);
        }
    }
}
