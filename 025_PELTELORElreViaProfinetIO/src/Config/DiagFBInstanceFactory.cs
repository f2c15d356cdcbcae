/*
 * Finds the diagnostic function block name and its library item for an I/O connector. It climbs
 * the connector tree to the nearest master connector whose driver info lists required libraries.
 * It then resolves the first listed library, through a placeholder looked up in an ancestor
 * device's target settings or else by name, version and vendor. That library is wrapped as an item
 * by one of the application's library managers. ReInit has to set the project handle and
 * application guid first, because the item lookup reads them. A second factory strips two master
 * parameters before a device parameter update and accepts every merge and addition.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Modell für eine Diagnose-FB-Instanz
    /// </summary>
    class FBInstance
    {
        /// <summary>
        /// Plain holder for two type names and an init method name; each starts as an empty string,
        /// not null.
        /// </summary>
        internal string instanceType = string.Empty;
        internal string instanceTypeDiag = string.Empty;
        internal string initMethodName = string.Empty;
    }

    /// <summary>
    /// Keeps the project and application set by ReInit; GetLibManItem reads them, so
    /// FBInstanceDiagnosis depends on an earlier ReInit.
    /// </summary>
    [TypeGuid("{D9BD72BA-EC70-436C-B8DE-E41BADA5D7E8}")]
    class DiagFBInstanceFactory : IFbInstanceFactory
    {
        /// <summary>
        /// Id of the master connector's host parameter whose value is returned as the diagnostic FB
        /// name; StartUpdateParameters below removes the same id as a literal.
        /// </summary>
        private uint SLAVE_DIAG_PARAMID = 262144u;

        /// <summary>
        /// Defaults until ReInit; CleanUp clears only the guid, so the handle keeps its last value.
        /// </summary>
        int nProjectHandle = 0;
        private Guid appGuid = Guid.Empty;

        public void ReInit(int nProjectHandle, Guid appGuid)
        {
            this.nProjectHandle = nProjectHandle;
            this.appGuid = appGuid;
        }

        public void CleanUp()
        {
            this.appGuid = Guid.Empty;
        }

        private static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        static IManagedLibraryManager s_managedLibraryMgr = null;
        /// <summary>
        /// Created through ComponentManager on first access and then kept in a static field, so
        /// every factory instance shares one manager.
        /// </summary>
        private static IManagedLibraryManager ManagedLibraryMgr
        {
            get
            {
                if (s_managedLibraryMgr == null)
                    s_managedLibraryMgr = (IManagedLibraryManager)ComponentManager.Singleton.CreateInstance(GUID_MANAGEDLIBRARYMANAGER);
                return s_managedLibraryMgr;
            }
        }

        /// <summary>
        /// Returns an FB name with its library item, or an empty string with a null item when
        /// nothing applies.
        /// </summary>
        public string FBInstanceDiagnosis(IMetaObject mo, IIoProvider ioProvider, out ILibManItem outlibItem)
        {
            PNIOConfig item = ConfigController.GetInstance().FindPNConfigByDevice(mo.ProjectHandle, mo.ObjectGuid);
            // A PN configuration for this device that already names a slave FB takes precedence,
            // so no diagnostic FB is offered.
            if (item != null && item.masterConfig.slaveFB != null)
            {
                outlibItem = null;
                return string.Empty;
            }
            // Only providers with type id 81 that are also connectors get a master lookup; all
            // others fall through to the empty result.
            if (ioProvider.TypeId == 81 && ioProvider is IConnector)
            {
                IConnector con = ioProvider as IConnector;
                IConnector pnMasterCon = GetPNMasterConnector(con);
                if (pnMasterCon != null)
                {
                    string strDiagFBName;
                    ILibManItem lmItem;
                    if (TryFindDiagFB(pnMasterCon as IConnector2, out strDiagFBName, out lmItem))
                    {
                        outlibItem = lmItem;
                        return strDiagFBName;
                    }
                }
            }
            outlibItem = null;
            return string.Empty;
        }

        /// <summary>
        /// Only the first required library decides the outcome. If it resolves, the call returns
        /// true with its item and the parameter value. If it does not, the call returns false. With
        /// no IDriverInfo8 or an empty list, the call returns true with an empty name and a null
        /// item, and the caller passes those on.
        /// </summary>
        private bool TryFindDiagFB(IConnector2 masterCon, out string diagFBName, out ILibManItem outlibItem)
        {
            IDriverInfo8 masterDriverInfo = masterCon.DriverInfo as IDriverInfo8;

            if (masterDriverInfo != null)
            {
                IRequiredLibsList requiredLibs = masterDriverInfo.RequiredLibs;
                foreach (IRequiredLib rlib in requiredLibs)
                {
                    IManagedLibrary mlib = ResolveRequiredLib(masterCon as IIoProvider, rlib);
                    if (mlib != null)
                    {
                        outlibItem = GetLibManItem(mlib);
                        IParameter dpm = masterCon.HostParameterSet.GetParameter(SLAVE_DIAG_PARAMID);
                        // When the master has no such parameter the library is still returned,
                        // with an empty name.
                        if (dpm != null)
                            diagFBName = dpm.Value;
                        else
                            diagFBName = string.Empty;

                        return true;
                    }
                    else
                    {
                        outlibItem = null;
                        diagFBName = string.Empty;
                        return false;
                    }
                }
            }
            
            
            outlibItem = null;
            diagFBName = string.Empty;
            return true;
        }

        /// <summary>
        /// Asks each library manager of the application in turn and takes the first non-null item;
        /// null when every manager declines or none exists.
        /// </summary>
        private ILibManItem GetLibManItem(IManagedLibrary managedLib)
        {
            foreach (ILibManObject libmanobj in GetLibManagers(nProjectHandle, appGuid))
            {
                ILibManItem item = libmanobj.CreateManagedLibManItem(managedLib);
                if (item != null)
                    return item;
            }
            return null; ;
        }

        /// <summary>
        /// Lazy iterator over the application's direct sub-objects whose stub type implements
        /// ILibManObject; each match is loaded for reading only when enumerated.
        /// </summary>
        private IEnumerable<ILibManObject> GetLibManagers(int projectHandle, Guid appGuid)
        {
            IMetaObjectStub appStub = ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
            foreach (Guid guid in appStub.SubObjectGuids)
            {
                IMetaObjectStub ms = ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ILibManObject).IsAssignableFrom(ms.ObjectType))
                {
                    IMetaObject mo = ObjectMgr.GetObjectToRead(projectHandle, guid);
                    ILibManObject libman = mo.Object as ILibManObject;

                    yield return libman;
                }
            }
        }

        /// <summary>
        /// Component guid used to create the placeholder resolution service.
        /// </summary>
        private static readonly Guid GUID_PLACEHOLDERRESOLUTION = new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");

        /// <summary>
        /// Builds a lookup string in the form "name, version (vendor)", for example "Foo, 1.0 (V)"
        /// for name Foo, version 1.0 and vendor V. When the library carries a placeholder, the
        /// ancestor devices are searched for concrete versions first.
        /// </summary>
        static IManagedLibrary ResolveRequiredLib(IIoProvider ioProvider, IRequiredLib lib)
        {
            IIoProvider currentProvider = ioProvider;
            string name = lib.LibName;
            string version = lib.Version;
            string vendor = lib.Vendor;
            string placeholderLib = string.Empty;

            IRequiredLib3 rlib3 = lib as IRequiredLib3;
            // A placeholder is used only for IRequiredLib3 instances with a non-empty placeholder
            // name.
            if (rlib3 != null && !string.IsNullOrEmpty(rlib3.PlaceHolderLib))
            {
                placeholderLib = rlib3.PlaceHolderLib;
            }

            if (placeholderLib != string.Empty)
            {
                // The service may be absent; the target settings key below is then the only source
                // of versions.
                ILibraryPlaceholderResolution libPlaceholderResolution = ComponentManager.Singleton.CreateInstance(GUID_PLACEHOLDERRESOLUTION) as ILibraryPlaceholderResolution;
                string error = null;

                // Walks from the given provider through its Parent chain until a device yields
                // library versions or the chain ends.
                while (currentProvider != null)
                {
                    IMetaObject metaObject = currentProvider.GetMetaObject();
                    if (metaObject != null && metaObject.Object is IDeviceObject)
                    {
                        IDeviceObject deviceObject = (IDeviceObject)(metaObject.Object);
                        IDeviceIdentification deviceId = null;
                        // IDeviceObject5 exposes the identification without simulation, so that
                        // one is preferred for the settings lookup.
                        if (deviceObject is IDeviceObject5)
                        {
                            deviceId = ((IDeviceObject5)deviceObject).DeviceIdentificationNoSimulation;
                        }
                        else
                        {
                            deviceId = deviceObject.DeviceIdentification;
                        }
                        bool bIsModuleIdentification = deviceId is IModuleIdentification;
                        // Module identifications are skipped; target settings are looked up only
                        // for device identifications.
                        if (!bIsModuleIdentification)
                        {
                            ITargetSettings ts = TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                            if (ts != null)
                            {
                                string libraryVersions = null;

                                if (libPlaceholderResolution != null)
                                {
                                    string libDisplayName = string.Format("{0}, {1} ({2})", name, version, vendor);
                                    libraryVersions = libPlaceholderResolution.ResolvePlaceholder(ts, placeholderLib, libDisplayName, out error);
                                }
                                // Falls back to the placeholder entry under
                                // library-management\placeholder-libraries in the device's target
                                // settings.
                                if (string.IsNullOrEmpty(libraryVersions))
                                {
                                    string key = string.Format("library-management\\placeholder-libraries\\{0}", placeholderLib);
                                    libraryVersions = ts.GetStringValue(key, null);
                                }
                                // The first non-empty version string ends the search, and
                                // FindLibrary's result, even null, is returned without trying
                                // further ancestors.
                                if (!string.IsNullOrEmpty(libraryVersions))
                                {
                                    IManagedLibraryRepository repository;
                                    return ManagedLibraryMgr.FindLibrary(libraryVersions, out repository);
                                }
                            }
                        }
                    }
                    currentProvider = currentProvider.Parent;
                }

            }
            // Reached when there is no placeholder or no ancestor supplied versions; the search
            // then uses the library's own name, version and vendor.
            string actLib = string.Format("{0}, {1} ({2})", name, version, vendor);
            IManagedLibraryRepository reposi = null;
            return ManagedLibraryMgr.FindLibrary(actLib, out reposi);
        }

        /// <summary>
        /// Module type 80 with RequiredLibs is returned as the master. Type 80 without it and type
        /// 81 both continue upward. Any other type, or a missing parent, ends the search with null.
        /// </summary>
        private IConnector GetPNMasterConnector(IConnector con)
        {
            IConnector2 parentCon = GetParentConnector(con) as IConnector2;           
            while (parentCon != null)
            {
                if (parentCon.ModuleType == 80)
                {
                    IDriverInfo8 slaveDI = parentCon.DriverInfo as IDriverInfo8;
                    if (slaveDI != null && slaveDI.RequiredLibs != null)
                    {
                        //If we have a RequiredLibs, the master "controls" this connector
                        return parentCon;
                    }
                    parentCon = GetParentConnector(parentCon) as IConnector2;
                }
                else if (parentCon.ModuleType == 81)
                {
                    parentCon = GetParentConnector(parentCon) as IConnector2;
                }
                else
                {
                    return null;
                }

            }
            return null;
        }

        /// <summary>
        /// Gets the parent through a module iterator and returns null when there is no parent or it
        /// is not a connector. The connector is taken from the editor helper before the helper and
        /// the iterator are disposed.
        /// </summary>
        private IConnector GetParentConnector(IConnector connector)
        {
            IConnector5 con5 = connector as IConnector5;

            using (IIoModuleIterator imi = con5.CreateModuleIterator())
            {
                if (imi.MoveToParent() && imi.Current.IsConnector)
                {

                    using (IIoModuleEditorHelper ieh = imi.Current.CreateEditorHelper())
                    {
                        IConnector parentCon = ieh.GetConnector(false);

                        return parentCon;
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Handles parameter updates of PROFINET master connectors.
    /// </summary>
    [TypeGuid("{F4EDA8FA-0633-4BD6-B0B0-DCFA60B787D7}")]
    class PNUpdateDeviceParametersFactory : IUpdateDeviceParametersFactory
    {
        public bool GetMatch(IDeviceObject deviceObject, IConnector con)
        {
            // Matches only module type 80 connectors that already carry the vendor-id host
            // parameter.
            return con.ModuleType == 80 && con.HostParameterSet.Contains((long)PELTELOR.ElreVia.ProfinetIO.ProfinetMasterConstants.PARAMETERVENDORID);
        }

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector con)
        {
            // Both the slave FB parameter and the diagnostic FB name parameter are dropped before
            // the update starts.
            con.HostParameterSet.RemoveParameter(ProfinetMasterConstants.SLAVE_FB);
            con.HostParameterSet.RemoveParameter(262144);
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector con)
        {
        }

        /// <summary>
        /// Returns true for every old and new parameter pair without inspecting either.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            return true;
        }

        /// <summary>
        /// Returns true for every new parameter without inspecting it.
        /// </summary>
        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }
    }
}
