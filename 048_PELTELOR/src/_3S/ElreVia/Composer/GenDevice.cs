/*
 * Provides the generator factory for the device generator and a static helper class, DGH, for
 * device-generation code. DGH builds undoable actions that change IO mappings and referenced
 * instances on module instance objects. It also creates and adds device objects, makes names
 * unique within a container or among roots, and collects interface filters for library selection.
 * It builds and parses identification strings and looks up or adds parameters. DGH lazily caches
 * the device repository and the device object factory in static fields on first use, and every
 * later call shares those cached instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Registers the generator: it has no default settings and no settings editor (both return
    /// null), and it declares no dependencies on other generators.
    /// </summary>
    public class GenDeviceFactory : IGeneratorFactory
    {
        #region IGeneratorFactory Members

        /// <summary>
        /// Returns a new generator on each call; nothing is cached here.
        /// </summary>
        public IGenerator Create()
        {
            return new GenDevice();
        }

        public IGeneratorSettings CreateDefaultSettings()
        {
            return null;
        }

        public IGeneratorSettingsEditor CreateSettingsEditor()
        {
            return null;
        }

        public string DisplayName
        {
            get
            {
                return Strings.DevGen_Name;
            }
        }

        public string DisplayDescription
        {
            get
            {
                return Strings.DevGen_Desc;
            }
        }

        /// <summary>
        /// The generator's identity is the fixed DEV_GEN_GUID, so that value must not change
        /// between builds.
        /// </summary>
        public Guid Guid
        {
            get { return DEV_GEN_GUID; }
        }    

        /// <summary>
        /// Returns a new empty array on each call, so no caller can change a shared instance.
        /// </summary>
        public Guid[] DependsOn
        {
            get { return new Guid[0]; }
        }
        #endregion


        public static readonly Guid DEV_GEN_GUID = new Guid("{4022471C-8446-4770-B294-174670FF597C}");

        
    }
    /// <summary>
    /// Static helpers shared by device generation; the only state is the two lazily filled caches
    /// for the repository and the device object factory.
    /// </summary>
    public static class DGH
    {
        /// <summary>
        /// The action works on the module instance given by nProj and gdMio: doing it maps IOId to
        /// the channel through an IoAutoMapping, and undoing it removes the mapping stored under
        /// that same IOId.
        /// </summary>
        public static IReversableUndoableAction AutoMapAction(int nProj, Guid gdMio, string IOId, IIoChannel con)
        {
            return new GenericObjAction<IModuleInstanceObject>(nProj, gdMio,
                delegate(IModuleInstanceObject mioW)
                {
                    mioW.MapIo(new IoAutoMapping(IOId, con));
                },
                delegate(IModuleInstanceObject mioW)
                {
                    mioW.RemoveIoMapping(IOId);
                },
                "Automatically map Module-IO", "Remove automatic mapping of Module-IO");
        }
     
        public static IUndoableAction MapInstRefAction(IGenDevModuleObj currentDevObj, string Id, IModuleInstRef curNewInstRef, IModuleInstRef curInstRef)
        {
            // Both references are rebuilt as new objects of the same kind (auto-mapping or plain)
            // before the delegates capture them, so redo and undo use these snapshots and not the
            // caller's objects.
            IModuleInstRef oldInstRef = curInstRef == null ? null : curInstRef is InstRefAutoMapping ? new InstRefAutoMapping(curInstRef.DeclId, curInstRef.Instances) : new ModuleInstRef(curInstRef.DeclId, curInstRef.Instances);
            IModuleInstRef newInstRef = curNewInstRef == null ? null : curNewInstRef is InstRefAutoMapping ? new InstRefAutoMapping(curNewInstRef.DeclId, curNewInstRef.Instances) : new ModuleInstRef(curNewInstRef.DeclId, curNewInstRef.Instances);

            // Local copy of the id captured by both delegates.
            string instRefId = Id;
            IUndoableAction action = new GenericObjAction<IModuleInstanceObject>(currentDevObj.Instance.MetaObject.ProjectHandle, currentDevObj.Instance.InstanceGuid,
                delegate(IModuleInstanceObject mioW)
                {
                    // Do: the existing references under the id are removed only when an old
                    // reference existed, then the new one is set.
                    if (oldInstRef != null)
                        mioW.RemoveReferencedInstances(instRefId);
                    mioW.SetReferencedInstances(newInstRef);
                },
                delegate(IModuleInstanceObject mioW)
                {
                    // Undo: whatever is stored under the id is removed first, then the old
                    // reference is restored if there was one, so do followed by undo returns to
                    // the starting state.
                    mioW.RemoveReferencedInstances(instRefId);
                    if (oldInstRef != null)
                        mioW.SetReferencedInstances(oldInstRef);
                },
                "Prepare Automapping", "Un-Prepare Automapping");
            return action;

        }


        /// <summary>
        /// Used with ObjHelper.CreateInstance to obtain the device object factory.
        /// </summary>
        public static readonly Guid GUID_DEVICE_OBJECT_FACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");
        /// <summary>
        /// Marker that GetFiltersForDevice adds once to the filter list when any connector carries
        /// constraints.
        /// </summary>
        private static readonly string CONSTRAINT_STRING = "{7C73CE4B-773F-48c2-A450-3A6C245B4E30}";



        public static bool DeviceIdInRepository(IDeviceIdentification devId)
        {
            return DeviceRepository.GetDevice(devId) != null;
        }


        static IDeviceRepository s_DevRep = null;
        /// <summary>
        /// On first access the repository is looked up through the component manager by the
        /// interface's full type name, then reused.
        /// </summary>
        public static IDeviceRepository DeviceRepository
        {
            get
            {
                if (s_DevRep == null)
                {
                    s_DevRep = (IDeviceRepository)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IDeviceRepository).FullName);
                }
                return s_DevRep;
            }
        }

        static IObjectFactory s_DeviceObjectFactory = null;
        /// <summary>
        /// Filled on first access; AddDevice uses this cached factory, while the overload of
        /// CreateDevice without a factory makes a new one on every call.
        /// </summary>
        public static IObjectFactory DeviceObjectFactory
        {
            get
            {
                if (s_DeviceObjectFactory == null)
                {
                    s_DeviceObjectFactory = ObjHelper.CreateInstance<IObjectFactory>(GUID_DEVICE_OBJECT_FACTORY);
                }
                return s_DeviceObjectFactory;
            }
        }




        /// <summary>
        /// Creates a unique name for the object to be inserted to the container
        /// </summary>
        /// <param name="parent">The container holding the object</param>
        /// <param name="name">The suggested name</param>
        /// <param name="gdOwn">Om prüfung ob aktueller an der stelle vorhanden ist (wenn es rename oder paste mit overrite ist z.B.)</param>
        /// <returns></returns>
        public static string MakeDevNameUnique(int nProj, Guid parent, string name, Guid gdOwn)
        {
            // container != null ==> check unique in container
            if (parent != Guid.Empty)
            {
                // If the parent guid no longer exists, the suggested name comes back unchanged.
                if (OH.Exists(nProj, parent))
                {
                    IMetaObjectStub container = OH.GetStub(nProj, parent);
                    // Siblings are compared by name, skipping gdOwn, so that a rename or an
                    // overwriting paste does not count the object's own current name as a clash.
                    return OH.MakeUnique(name,
                      from gd2 in container.SubObjectGuids
                      where !gd2.Equals(gdOwn)
                      let m2 = OH.GetStub(nProj, gd2)
                      select m2.Name);
                }
                else
                {
                    return name;
                }
            }

            // container == null ==> check unique in root
            else
            {
                // With no parent, uniqueness is checked against the names of all root objects
                // except gdOwn.
                return OH.MakeUnique(name, from mos2 in OH.EnumRoots(nProj)
                                          where !mos2.ObjectGuid.Equals(gdOwn)
                                          select mos2.Name);
            }

        }     
       
        public static IDeviceObject CreateDevice(IDeviceIdentification devId, Guid? gdParent, int nProj, bool bHiddenAndTransient)
        {
            IObjectFactory factory = ObjHelper.CreateInstance<IObjectFactory>(DGH.GUID_DEVICE_OBJECT_FACTORY);

            return CreateDevice(devId, factory, gdParent, nProj, bHiddenAndTransient);
        }

        /// <summary>
        /// The factory receives a string array: type, id, version, then the module id (or an empty
        /// string for a plain device), then a flag, then the project handle and parent guid when a
        /// parent is given. The flag is "7" or "1" for modules and "6" or "0" for plain devices,
        /// chosen by bHiddenAndTransient. Example: a plain device with a parent, not hidden, in
        /// project 3 gives {type, id, version, "", "0", "3", parentGuid}.
        /// </summary>
        public static IDeviceObject CreateDevice(IDeviceIdentification devId, IObjectFactory deviceObjectFactory, Guid? gdParent, int nProj, bool bHiddenAndTransient)
        {
            List<string> param = new List<string>();
            param.AddRange(new string[] { devId.Type.ToString(), devId.Id, devId.Version });
            if (devId is IModuleIdentification)
            {
                // AddDevice passes a non-nullable Guid, so this branch always runs from there,
                // even for Guid.Empty.
                if (gdParent != null)
                {
                    param.AddRange(new string[] { ((devId) as IModuleIdentification).ModuleId, bHiddenAndTransient ? "7" : "1", nProj.ToString(), gdParent.ToString() });
                }
                else
                {
                    // Without a parent, bHiddenAndTransient has no effect and no project handle or
                    // parent is passed.
                    param.AddRange(new string[] { ((devId) as IModuleIdentification).ModuleId, "1" });
                }
            }
            else
            {
                if (gdParent != null)
                {
                    // Higdden and Transient Object 6 
                    param.AddRange(new string[] { "", bHiddenAndTransient ? "6" : "0", nProj.ToString(), gdParent.ToString() });
                }
                else
                {
                    param.AddRange(new string[] { "", "0" });
                }
            }                      

            return (IDeviceObject)deviceObjectFactory.Create(param.ToArray());
        }

        /// <summary>
        /// Steps in order: create the device through the cached factory, set Exclude and Disable to
        /// the hidden flag, add the object under gdParent at position -1, notify the factory with
        /// the new guid, and optionally attach an AutoGenProperty. Any exception in these steps
        /// yields Guid.Empty, which callers must test for.
        /// </summary>
        public static Guid AddDevice(int nProj, IDeviceIdentification devId, string name, Guid gdParent, Guid gdNewDev, bool bHiddenAndTransient, bool bAutoGenProp)
        {
            try
            {
                IDeviceObject newDev = CreateDevice(devId, DeviceObjectFactory, gdParent, nProj, bHiddenAndTransient);
                newDev.Exclude = bHiddenAndTransient;
                newDev.Disable = bHiddenAndTransient;                
                Guid newGD = OH.OM.AddObject(nProj, gdParent, gdNewDev, newDev, name, -1);
                DeviceObjectFactory.ObjectCreated(nProj, newGD);
                if (bAutoGenProp)
                {
                    ObjHelper.AddProperty(nProj, newGD, new AutoGenProperty());
                }
                
                return newGD;
            }
            catch
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// A write happens only when at least one of the two flags is still false; it goes through
        /// a writable resolve inside a CommitWrapper. In every case dev is then replaced by a
        /// freshly resolved read-only object, so the caller's reference reflects the committed
        /// state.
        /// </summary>
        public static void ExcludeAndDisable(ref IDeviceObject dev)
        {
            int nProj = dev.MetaObject.ProjectHandle;
            Guid gdConf = dev.MetaObject.ObjectGuid;
            if (!dev.Exclude || !dev.Disable)
            {
                IDeviceObject devW = OH.ResolveW<IDeviceObject>(dev);
                using (new CommitWrapper(devW.MetaObject))
                {
                    devW.Exclude = true;
                    devW.Disable = true;
                }
            }
            dev = OH.Resolve<IDeviceObject>(nProj, gdConf);
        }


        /// <summary>
        /// Returns null when the instance has no metadata or when its extension declaration is not
        /// an IDevGenDecl.
        /// </summary>
        public static IDevGenDecl GetDevGenDecl(IModuleInstanceObject mio)
        {
            if (mio.MetaData == null)
                return null;
            return mio.MetaData.GetExtensionDecl(DevGenDeclCreator.ID) as IDevGenDecl;
        }
        public static Guid[] FindObjectsByName(int nProj, string name)
        {
            return PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetAllObjects(nProj, name);
        }

        /// <summary>
        /// Returns the first object with this name that is both a root and a device object, in the
        /// order GetAllObjects gives them, or Guid.Empty if none matches.
        /// </summary>
        public static Guid FindToplevelDeviceByName(int nProj, string name)
        {
            foreach(Guid gd in  FindObjectsByName(nProj, name))
            {
                IMetaObjectStub mios = OH.GetStub(nProj, gd);
                if ( OH.IsRoot(mios) && OH.HasObjType<IDeviceObject>(mios))
                    return gd;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Each pair holds the object guid (first) and the message (second); every entry is logged
        /// as an error at position -1, 0 through the generator's logger.
        /// </summary>
        public static void LogErrors(IGeneratorArgs args, params Pair<Guid,string>[] mioErrors)
        {
            foreach (Pair<Guid, string> error in mioErrors)
            {
                args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, error.first, -1, 0), error.second);
            }
        }

        /// <summary>
        /// Same as LogErrors but at warning severity and taking a list rather than a params array.
        /// </summary>
        public static void LogWarnings(IGeneratorArgs args, IList<Pair<Guid, string>> mioErrors)
        {
            foreach (Pair<Guid, string> error in mioErrors)
            {
                args.Logger.Log(ELogSeverity.Warning, new LoggerPosObject(args.ProjectHandle, error.first, -1, 0), error.second);
            }
        }

        /// <summary>
        /// Writes directly through Logging in the module tree message category, not through a
        /// generator's logger, so it needs no generator arguments.
        /// </summary>
        public static void ImmediateLogWarning(string stError, Guid gd, int nProj)
        {
            Logging.Write(
                stError,
                gd,
                nProj,
                -1,
                0,
                ELogSeverity.Warning,
                MessageCatModuleTree.Inst);
        }   

        /// <summary>
        /// The log position is taken from the generic device object's module instance and its
        /// project.
        /// </summary>
        public static void ImmediateLogWarning(string stError, IGenDevDeviceObj genDevObj)
        {
            Logging.Write(
                stError,
                genDevObj.ModuleDeviceObj.Instance.InstanceGuid,
                genDevObj.ModuleDeviceObj.Instance.MetaObject.ProjectHandle,
                -1,
                0,
                ELogSeverity.Warning,
                MessageCatModuleTree.Inst);
        }

        /// <summary>
        /// Determine a List with Filters for library selection depended on given device object
        /// </summary>
        /// <param name="devObj">Device to determine filters of</param>
        /// <param name="filter">Filters for selection of libs</param>        
        /// <param name="allowedOnly">Devices to only include when selecting libs</param>
        public static void GetFiltersForDevice(IDeviceObject devObj, bool bIncludeExplict, List<string> filter, List<IDeviceIdentification> allowedOnly)
        {


            // The lists are appended to, never cleared. Interfaces come from
            // GetPossibleInterfaces, and the allowed-only devices of every connector are added.
            string[] interfaces = GetPossibleInterfaces(devObj, bIncludeExplict);
            if (interfaces != null) { filter.AddRange(interfaces); }
            bool bConstraintsFound = false;
            foreach (IConnector8 con in devObj.Connectors)
            {
                ArrayList filterFromCon = null;
                try
                {
                    // A failure to read the "Constraints" value is swallowed and treated as no
                    // constraints for that connector.
                    filterFromCon = ((IArchivable)con).GetSerializableValue("Constraints") as ArrayList;
                }
                catch { }

                if (filterFromCon != null && filterFromCon.Count > 0)
                {
                    bConstraintsFound = true;
                }

                IDeviceIdentification[] e = con.AllowOnlyDevices;
                if (e != null) { allowedOnly.AddRange(e); }
            }
            // The constraint marker is added at most once, however many connectors carry
            // constraints.
            if (bConstraintsFound)
            {
                filter.Add(CONSTRAINT_STRING);
            }
        }

        public static void GetFiltersForExplicitConnector(PELTELOR.ElreVia.DeviceObject.IExplicitConnector con, List<string> filter, List<PELTELOR.ElreVia.Core.Device.IDeviceIdentification> allowedOnly)
        {

            // The possible interfaces depend on how many sub-objects the connector already has.
            string[] interfaces = con.GetPossibleInterfacesForInsert(con.MetaObject.SubObjectGuids.Length);

            if (interfaces != null) { filter.AddRange(interfaces); }
        }

        static private string[] GetPossibleInterfaces(IDeviceObject devObj, bool bIncludeExplicit)
        {
            // A null device or a device without a meta object gives an empty array rather than
            // null.
            if (devObj == null || devObj.MetaObject == null) { return new string[0]; }

            IList<string> additionalSelectableInterfaces = new List<string>();
            if (bIncludeExplicit)
            {
                // Only when bIncludeExplicit is set, the interfaces of explicit consumer
                // connectors are added after the device's own insertable interfaces.
                foreach (IConnector con in devObj.Connectors)
                {
                    if (con.ConnectorRole == ConnectorRole.Consumer &&
                        con.IsExplicit)
                    { additionalSelectableInterfaces.Add(con.Interface); }
                }
            }

            return (from s in Fun.Join(
                        devObj.GetPossibleInterfacesForInsert
                            (devObj.MetaObject.SubObjectGuids.Length)
                        , additionalSelectableInterfaces)
                    select s).ToArray();
        }
    

        /// <summary>
        /// Matches only input with input and output with output; any other channel type never
        /// matches.
        /// </summary>
        public static bool IOMatchesParameter(IModuleIoDecl moduleIO, PELTELOR.ElreVia.DeviceObject.IParameter par)
        {
            return (par.ChannelType == ChannelType.Input
                    && moduleIO.Dir == EModuleIo.Input)
                || (par.ChannelType == ChannelType.Output
                    && moduleIO.Dir == EModuleIo.Output);
        }
    
        /// <summary>
        /// Letters a–z and A–Z, digits, underscore, hyphen, dot and space are kept; every other
        /// character is written as its UTF-8 bytes in %XX uppercase hex. Example: "a/b" becomes
        /// "a%2Fb" and "ä" becomes "%C3%A4".
        /// </summary>
        public static string EscapeString(string stName)
        {
            // One-character buffer reused for each character that needs encoding.
            char[] cc = new char[1];
            // Capacity of twice the input length is only an initial size; the builder grows as
            // needed.
            LStringBuilder sb = new LStringBuilder(stName.Length * 2); // Estimate length 

            foreach (char c in stName)
            {
                if ((c >= 'a' && c <= 'z') ||
                    (c >= 'A' && c <= 'Z') ||
                    (c >= '0' && c <= '9') ||
                    ("_-. ".IndexOf(c) >= 0))
                {
                    sb.Append(c);
                }
                else
                {
                    cc[0] = c;
                    byte[] cb = System.Text.Encoding.UTF8.GetBytes(cc);
                    for (int i = 0; i < cb.Length; ++i)
                    {
                        sb.AppendFormat("%{0:X2}", cb[i]);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fields are joined with "|||", for example type 4, id "X", version "1.0" gives
        /// "4|||X|||1.0", and a module identification appends "|||" plus its module id.
        /// </summary>
        public static string BuildDevIdString(IDeviceIdentification devId)
        {
            return devId.Type + "|||" + devId.Id + "|||" + devId.Version
                    + (devId is IModuleIdentification ? "|||" + (devId as IModuleIdentification).ModuleId : string.Empty);
        }

        public static IDeviceIdentification ParseDevIdString(string str)
        {

            // Empty fields are dropped by RemoveEmptyEntries, so an empty id or version changes
            // the part count. Three parts give a device identification, four give a module
            // identification, and any other count gives null.
            string[] sarr = str.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);
            if (sarr.Length == 3)
            {
                // Int32.Parse throws if the first field is not a number.
                return DeviceRepository.CreateDeviceIdentification(Int32.Parse(sarr[0]), sarr[1], sarr[2]);
            }
            else if (sarr.Length == 4)
            {
                return DeviceRepository.CreateModuleIdentification(Int32.Parse(sarr[0]), sarr[1], sarr[2], sarr[3]);
            }
            return null;
        }

        /// <summary>
        /// A null connector is written as "null", for example connector null, parameter 5 and path
        /// p give "IO:null:5:p".
        /// </summary>
        public static string BuildDataElementIdString(int? connectorId, long parameterId, DPath elementPath)
        {
            string stConId = connectorId == null ? "null" : connectorId.ToString();
            return "IO:" + stConId + ":" + parameterId + ":" + elementPath;
        }

        public static string BuildLibFBIdString(IRequiredLib lib, IFbInstance fb)
        {
            string name = string.Empty;
            if (fb is GenericObject2)
            {
                // BaseName is read only from a GenericObject2; if reading fails, the last field
                // stays empty.
                try { name = (string)((fb as GenericObject2).GetSerializableValue("BaseName")); }
                catch { }
            }
            return "InstRef:" + lib.LibName + ":" + lib.Vendor + ":" + lib.Version + ":" + fb.FbName + ":" + name;
        }

        /// <summary>
        /// Returns false if either argument is null or if di1 is a module identification while di2
        /// is not. Otherwise id, type and version must be equal. The module ids are then compared
        /// only when di1 is a module identification.
        /// </summary>
        public static bool DevIdEq(IDeviceIdentification di1, IDeviceIdentification di2)
        {
            if (di1 == null || di2 == null
                || ((!(di1 is IModuleIdentification) || !(di2 is IModuleIdentification))
                    && (di1 is IModuleIdentification)))
                return false;
            if (di1.Id.Equals(di2.Id) && di1.Type.Equals(di2.Type) && di1.Version.Equals(di2.Version))
            {
                if (!(di1 is IModuleIdentification))
                    return true;
                return (di1 as IModuleIdentification).ModuleId.Equals((di2 as IModuleIdentification).ModuleId);
            }
            return false;
        }

        /// <summary>
        /// Picks the highest version among repository entries with this type and id, comparing them
        /// as System.Version values. Example: "1.2" and "1.10" give "1.10", because 10 is greater
        /// than 2. Returns an empty string when no entry matches.
        /// </summary>
        public static string NewestDeviceVersion(int type, string id)
        {
            string version = null;
            Version verTest = null;
            foreach (IDeviceDescription devDesc in from dd in DeviceRepository.GetAllDevices().Cast<IDeviceDescription>() where dd.DeviceIdentification.Type == type && dd.DeviceIdentification.Id.Equals(id) select dd)
            {
                string verCur = devDesc.DeviceIdentification.Version;
                Version verTestCur = null;
                // Comparison starts only once a version has been parsed; while verTest is null,
                // each entry simply replaces the current candidate.
                if (version != null && verTest != null)
                {
                    // Later entries whose version does not parse are skipped.
                    if (Version.TryParse(verCur, out verTestCur))
                    {
                        if (verTestCur > verTest)
                        {
                            version = verCur;
                            verTest = verTestCur;
                        }
                    }
                }
                else
                {
                    version = verCur;
                    Version.TryParse(verCur, out verTest);
                }
            }
            return version == null ? string.Empty : version;

        }
       
        /// <summary>
        /// Get the Generator-Parameter from given parameter
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="connectorID">The connector id</param>
        /// <param name="parameterID">The parameter id</param>
        public static PELTELOR.ElreVia.DeviceObject.IParameter GetParameter(IDeviceObject device, int? connectorID, long parameterID)
        {
            IParameterSet prms = null;
            PELTELOR.ElreVia.DeviceObject.IParameter prm = null;

            // Returns null when the device or connector has no parameter set; an ArgumentException
            // from the lookup also leaves the result null.
            prms = IOH.GetParamSet(device, connectorID);
            if (prms == null) return null;
            try
            {
                prm =  prms.GetParameter(parameterID);                
            }
            catch (ArgumentException)
            {
                
            }
            
           
            return prm;
        }

        /// <summary>
        /// Get or Add parameter from the device with given parameters
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="connectorID">The connector id</param>
        /// <param name="parameterID">The parameter id</param>
        /// <param name="parameterName">The parameter name</param>
        /// <param name="stType">The parameter type</param>
        public static PELTELOR.ElreVia.DeviceObject.IParameter AddOrGetParameter(IDeviceObject device, int? connectorID, long parameterID, string parameterName, string stType)
        {
            IParameterSet prms = null;
            PELTELOR.ElreVia.DeviceObject.IParameter prm = null;

            prms = IOH.GetParamSet(device, connectorID);
            if (prms == null) return null;
            try
            {
                // An existing parameter is returned unchanged. A missing one is added with read
                // and write rights, no channel type and the given type string.
                if (prms.Contains(parameterID))
                {
                    prm = prms.GetParameter(parameterID);
                }
                else
                {
                    prm = prms.AddParameter(parameterID, parameterName, AccessRight.Read | AccessRight.Write, 
                                                                        AccessRight.Read | AccessRight.Write,
                                                                        ChannelType.None,
                                                                        stType);
                }
            }
            catch (ArgumentException)
            {
                
            }
            
           
            return prm;
        }

        /// <summary>
        /// Convert the parameter declarations per key to GenDevParametersObj
        /// </summary>
        /// <param name="dic">Parameter declarations to convert</param>        
        public static IDictionary<string, IGenDevParametersObj> BuildGenerGeneratedDeviceParametersObj(IDictionary<string, IList<IGenDevParameterDecl>> dic)
        {
            // Keeps the same keys, wrapping each declaration list in its own GenDevParametersObj.
            IDictionary<string, IGenDevParametersObj> ret = new Dictionary<string, IGenDevParametersObj>();
            foreach(String key in dic.Keys)
                ret[key] = new GenDevParametersObj(dic[key]);
            return ret;

        }

        /// <summary>
        /// Copies each serializable value from src into a writable resolve of dest, all inside one
        /// CommitWrapper. If any copy throws, the method returns false.
        /// </summary>
        public static bool CloneSeriaziableValues(IObject src, IObject dest)
        {
            int nProj = dest.MetaObject.ProjectHandle;
            Guid gdDest = dest.MetaObject.ObjectGuid;
            dest = OH.ResolveW<IObject>(dest);
            using (new CommitWrapper(dest.MetaObject))
            {
                try
                {
                    foreach (string name in ((IArchivable)src).SerializableValueNames)
                    {
                        ((IArchivable)dest).SetSerializableValue(name, ((IArchivable)src).GetSerializableValue(name));
                    }
                }
                catch
                {
                    return false;
                }

            }
            dest = OH.Resolve<IDeviceObject>(nProj, gdDest);
            return true;
        }

        public static IRequiredLibsList GetRequiredLibs(IDeviceObject dev, int? connectorId)
        {
            // With no connector id, the required libraries come from the device's driver info, and
            // only if the device is an IDeviceObject2; otherwise null.
            if (connectorId == null)
            {
                return (dev is IDeviceObject2) ? (dev as IDeviceObject2).DriverInfo.RequiredLibs : null;
            }
            IConnector con = IOH.GetConnector(dev, connectorId.Value);
            // Otherwise they come from the addressed connector's driver info, or null if it is not
            // an IConnector2.
            return (con is IConnector2) ? (con as IConnector2).DriverInfo.RequiredLibs : null;
        }

        public static string GetFBPath(IDeviceObject devObj, IRequiredLib reqLib, IFbInstance fbInst)
        {
            // The result is the object path, a colon, and the "InstRef:" id from
            // BuildLibFBIdString.
            string stBaseDevPath = OH.GetObjPath(devObj);
            String stFbId = DGH.BuildLibFBIdString(reqLib, fbInst);
            return stBaseDevPath + ":" + stFbId;
        }

       
       
    }
}
