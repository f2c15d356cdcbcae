/*
 * Supports package handling around project archives and device libraries. NotifyHandler turns the
 * archive extractor's overwrite and error questions into message-service prompts.
 * ReferencedLibraryCollector builds a device object from a device description and gathers the
 * managed libraries it needs: driver-required libraries of the device and its connectors,
 * placeholder libraries from its target settings, and all of their dependencies, recursively.
 * PathHandler keeps one static, process-wide map from package paths to existing source files, so
 * package files can be checksum-compared against their sources until Clear or Remove drops the
 * entries.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Event data carrying a single file name, fixed at construction and read-only afterwards.
    /// </summary>
    public class FileEventArgs : EventArgs 
    {
        public FileEventArgs(string stFilename)
        {
            _stFilename = stFilename;
        }

        private string _stFilename;
        public string Filename
        {
            get { return _stFilename; }
        }
    }

    /// <summary>
    /// Answers the archive extractor's callbacks by prompting the user through the environment's
    /// message service.
    /// </summary>
    internal class NotifyHandler: IExtractProjectArchiveNotifyHandler
    {
        /// <summary>
        /// Key under which an "Apply to all" answer is remembered. It is a new brace-formatted GUID
        /// per handler instance, so remembered answers belong to one handler only.
        /// </summary>
        private string _stStoredResultKey=Guid.NewGuid().ToString("B");

        /// <summary>
        /// Maps the prompt answer: Yes gives Overwrite, Cancel gives Cancel, and No or any other
        /// answer gives Skip.
        /// </summary>
        public PromptOverwriteResult PromptOverwrite(
            string stItemOrFile, string stAdditionalText)
        {
            // When extra text accompanies the question and stored results are supported, the
            // answer remembered under this handler's key is reset before prompting.
            if (stAdditionalText != null && 
                APEnvironment.Engine.MessageService is IMessageService2)
            {
                APEnvironment.MessageService.ResetStoredResult(_stStoredResultKey);
            }

            if (stAdditionalText == null)
            {
                stAdditionalText=string.Empty;
            }

            PromptResult pr;
            string stMessage=string.Format("'{0}' already exists. Do you want to overwrite it?{1}{2}",
                stItemOrFile, Environment.NewLine, stAdditionalText);

            // Only an IMessageService2 gets the "Apply to all" option tied to the handler's key;
            // other services receive a fixed key string instead.
            if(APEnvironment.Engine.MessageService is IMessageService2)
            {
                pr=APEnvironment.MessageService.Prompt(stMessage,
                    PromptChoice.YesNoCancel, PromptResult.No,
                    "Apply to all", _stStoredResultKey);
            }
            else
            {
                pr=APEnvironment.MessageService.Prompt(stMessage,
                    PromptChoice.YesNoCancel, PromptResult.No, 
                    "ProjectArchivePromptError");
            }

            switch(pr)
            {
            case PromptResult.Yes:
                return PromptOverwriteResult.Overwrite;
            case PromptResult.No:
            default:
                return PromptOverwriteResult.Skip;
            case PromptResult.Cancel:
                return PromptOverwriteResult.Cancel;
            }
        }

        /// <summary>
        /// OK means ignore the error and continue. Any other answer, including the default Cancel,
        /// aborts.
        /// </summary>
        public PromptErrorResult PromptError(
            string stItemOrFile, string stReason)
        {
            if(APEnvironment.MessageService.Prompt(string.Format("'{0}': {1}", stItemOrFile, stReason),
                PromptChoice.OKCancel, PromptResult.Cancel,
				"ProjectArchivePromptError")!=
                PromptResult.OK)
            {
                return PromptErrorResult.Abort;
            }

            return PromptErrorResult.Ignore;
        }
    }

    /// <summary>
    /// Collects the managed libraries a device needs, together with their transitive dependencies,
    /// and reports the names that could not be resolved.
    /// </summary>
    internal class ReferencedLibraryCollector
    {
        /// <summary>
        /// Resolver identity checked in LibraryDisplayNameFromDependency; a placeholder naming this
        /// resolver is resolved without target settings.
        /// </summary>
        static readonly Guid GUID_VISULIBRARYRESOLVER = new Guid("{2717EB6A-DD07-4c66-8D8D-CACEBD7B18AE}");

        private readonly IObjectFactory _factory = APEnvironment.CreateDeviceObjectFactory();

        /// <summary>
        /// Collected libraries keyed by DisplayName. It doubles as the visited set for the
        /// recursion and keeps its contents across Collect calls on the same instance.
        /// </summary>
        private Hashtable _result = new Hashtable();

        private IDeviceObject _device = null;

        private Core.TargetSettings.ITargetSettings _targetsettings = null;

        private LHashSet<string> _skippedLibs = new LHashSet<string>();

        /// <summary>
        /// Creates the device object from the id's type, id and version, and looks up target
        /// settings by the same id. Collect copes with a null device, and a null settings object
        /// only limits placeholder resolution.
        /// </summary>
        public ReferencedLibraryCollector(DeviceDescriptionItem deviceItem)
        {
            Debug.Assert(deviceItem != null);
            _device = (IDeviceObject)_factory.Create(new string[]{
                deviceItem.DeviceId.Type.ToString(), deviceItem.DeviceId.Id, 
                deviceItem.DeviceId.Version});

            _targetsettings = 
                APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceItem.DeviceId);
        }
        
        /// <summary>
        /// Gathers required libraries first, then resolves placeholder libraries from target
        /// settings, then resolves each required library; every hit is expanded recursively into
        /// _result.
        /// </summary>
        public IEnumerable<IManagedLibrary> Collect(out IList<string> skippedLibs)
        {
            // The skipped list is new on every call, while _result is not.
            skippedLibs = new LList<string>();

            // Without a device object nothing is collected and the result is empty.
            if (_device == null)
            {
                return System.Linq.Enumerable.Empty<IManagedLibrary>();
            }

            // Any exception during collection is swallowed. Whatever was gathered and skipped up
            // to that point is still returned.
            try
            {
                // Only IDeviceObject2 devices expose driver info, so nothing is collected for
                // other device objects.
                if (_device is IDeviceObject2)
                {
                    // Required libraries of the device's own driver come first, followed by those
                    // of each IConnector2 connector, in connector order.
                    LList<IRequiredLib> allRequiredLibs = new LList<IRequiredLib>();

                    (_device as IDeviceObject2).DriverInfo.RequiredLibs.OfType<IRequiredLib>().ToLList().ForEach(p =>
                    {
                        allRequiredLibs.Add(p);
                    });
                    
                    foreach (IConnector connector in _device.Connectors)
                    {
                        if (connector is IConnector2)
                        {
                            (connector as IConnector2).DriverInfo.RequiredLibs.OfType<IRequiredLib>().ToLList().ForEach(p =>
                            {
                                allRequiredLibs.Add(p);
                            });
                        }
                    }

                    // Each setting under "library-management"/"placeholder-libraries" holds a
                    // library name in its default value. That name is looked up directly; a miss
                    // records the name as skipped.
                    if (_targetsettings != null)
                    {
                        foreach (Core.TargetSettings.ITargetSection ts in _targetsettings.Sections)
                        {
                            if (ts.Name == "library-management")
                            {
                                foreach (Core.TargetSettings.ITargetSection tss in ts.SubSections)
                                {
                                    if (tss.Name == "placeholder-libraries")
                                    {
                                        foreach (Core.TargetSettings.ITargetSetting tset in tss.Settings)
                                        {
                                            if (tset != null && tset.DefaultValue != null)
                                            {
                                                IManagedLibraryRepository repo;
                                                string stPlaceholderLib = tset.DefaultValue.ToString();
                                                IManagedLibrary ml = APEnvironment.ManagedLibraryMgr.FindLibrary(stPlaceholderLib, out repo);
                                                if (ml != null)
                                                {
                                                    CollectDependantLibrariesRec(_result, skippedLibs, ml);
                                                }
                                                else
                                                {
                                                    skippedLibs.Add(stPlaceholderLib);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    foreach (var lib in allRequiredLibs)
                    {
                        // Required libraries are always resolved starting from the first
                        // connector, so placeholders are looked up along that connector's parent
                        // chain; a device without connectors starts from itself.
                        IManagedLibrary ml = ResolveRequiredLib((_device.Connectors.Count > 0 ? (object)_device.Connectors[0] : _device) as IIoProvider, lib, _device);

                        // An unresolved required library is recorded by its bare LibName, not by
                        // its full display name.
                        if (ml != null)
                        {
                            CollectDependantLibrariesRec(_result, skippedLibs, ml);
                        }
                        else
                        {
                            skippedLibs.Add(lib.LibName);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return _result.Values.Cast<IManagedLibrary>();
        }

        /// <summary>
        /// Depth-first walk. The library is stored before its dependencies are visited, so cycles
        /// and shared dependencies are expanded only once. Two libraries with the same DisplayName
        /// count as one, and the first one seen wins.
        /// </summary>
        private void CollectDependantLibrariesRec(Hashtable allLibs,
            IList<string> skippedLibs, IManagedLibrary lib)
        {
            if (allLibs.ContainsKey(lib.DisplayName))
            {
                return;
            }

            allLibs[lib.DisplayName]=lib;

            foreach (string stDep in lib.Dependencies)
            {
                try
                {
                    bool bToIgnore;
                    bool bUnresolved;
                    string stResolution;
                    IManagedLibrary dep=LibraryFromDependency(stDep, out bToIgnore,
                        out bUnresolved, out stResolution);

                    // A found dependency recurses. An empty resolution is dropped silently. A
                    // placeholder that cannot be resolved records the raw dependency string, and a
                    // resolved name that is not installed records the resolved name.
                    if (dep != null)
                    {
                        CollectDependantLibrariesRec(allLibs,
                            skippedLibs, dep);
                    }
                    else if(!bToIgnore)
                    {
                        if (bUnresolved)
                        {
                            skippedLibs.Add(stDep);
                        }
                        else
                        {
                            skippedLibs.Add(stResolution);
                        }
                    }
                }
                catch
                {
                    skippedLibs.Add(stDep);
                }
            }
        }

        /// <summary>
        /// Out values: bToIgnore is true only for an empty resolution; bUnresolved is true when
        /// resolution gives null; otherwise stResolution holds the name passed to FindLibrary,
        /// whose result may still be null.
        /// </summary>
        private IManagedLibrary LibraryFromDependency(string stDep,
            out bool bToIgnore, out bool bUnresolved, out string stResolution)
        {
            Debug.Assert(stDep!=null);

            stDep=LibraryDisplayNameFromDependency(stDep);

            bToIgnore=false;
            bUnresolved=true;
            stResolution=null;

            if (stDep==null)
            {
                return null;
            }

            if (stDep==string.Empty)
            {
                bToIgnore=true;
                return null;
            }

            stResolution=stDep;
            bUnresolved=false;

            IManagedLibraryRepository repo;
            return APEnvironment.ManagedLibraryMgr.FindLibrary(stDep, out repo);
        }

        /// <summary>
        /// A dependency not starting with '#' is already a display name and comes back unchanged.
        /// Otherwise it is split on '#' with empty parts dropped: "#Name#{guid}" gives ["Name",
        /// "{guid}"] and uses that resolver, "#Name" gives ["Name"] and uses default resolution,
        /// and "#" alone gives no tokens and returns null.
        /// </summary>
        string LibraryDisplayNameFromDependency(string stDep)
        {
            if (stDep.StartsWith("#"))
            {
                string[] tokens=stDep.Split(new char[]{'#'}, StringSplitOptions.RemoveEmptyEntries);

                if (tokens.Length>=2)
                {
                    // The second token must parse as a GUID. Otherwise the constructor throws, and
                    // the caller records the dependency as skipped.
                    Guid guidResolver=new Guid(tokens[1]);

                    // Any other resolver needs target settings and throws without them. If no
                    // resolution object can be created for that GUID, the placeholder counts as
                    // unresolved.
                    if (guidResolver != GUID_VISULIBRARYRESOLVER)
                    {
                        if (_targetsettings==null)
                        {
                            throw new Exception(string.Format("Placeholder '{0}' can not be resolved.", stDep));
                        }

                        Core.LanguageModel.ILibraryPlaceholderResolution resolution=
                            (Core.LanguageModel.ILibraryPlaceholderResolution)APEnvironment.TryCreateLibraryPlaceholderResolution(guidResolver);
                        if (resolution != null)
                        {
                            string stReason;
                            return resolution.ResolvePlaceholder(_targetsettings, tokens[0], 
                                null, out stReason);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // The known resolver is called with null target settings, so it works even
                        // when the device has none.
                        Core.LanguageModel.ILibraryPlaceholderResolution resolution=
                            (Core.LanguageModel.ILibraryPlaceholderResolution)APEnvironment.TryCreateLibraryPlaceholderResolution(guidResolver);
                        string stReason;
                        return resolution.ResolvePlaceholder(null, tokens[0], 
                            null, out stReason);
                    }
                }

                // A bare placeholder name uses the default placeholder resolution, which requires
                // target settings.
                if (tokens.Length==1)
                {
                    if (_targetsettings==null)
                    {
                        throw new Exception(string.Format("Placeholder '{0}' can not be resolved.", stDep));
                    }

                    Core.LanguageModel.ILibraryPlaceholderResolution resolution=
                        APEnvironment.CreatePlaceholderResolution();
                    string stReason;
                    return resolution.ResolvePlaceholder(_targetsettings, tokens[0], 
                        null, out stReason);
                }

                return null;
            }

            return stDep;
        }

        /// <summary>
        /// With a placeholder name, walks up from ioProvider through Parent. Each level is checked
        /// against its own device object, or deviceObj when the level has none. The first non-empty
        /// resolution decides the result. If every level fails, or there is no placeholder, it
        /// looks up the plain "Name, Version (Vendor)" display name.
        /// </summary>
        private IManagedLibrary ResolveRequiredLib(IIoProvider ioProvider, IRequiredLib lib, IDeviceObject deviceObj)
        {
            IIoProvider current = ioProvider;
            string stName = lib.LibName;
            string stVersion = lib.Version;
            string stVendor = lib.Vendor;
            string stPlaceholderLibName = string.Empty;

            IRequiredLib3 reqLib3 = lib as IRequiredLib3;
            if (reqLib3 != null && !string.IsNullOrEmpty(reqLib3.PlaceHolderLib))
                stPlaceholderLibName = reqLib3.PlaceHolderLib;

            // resolve placeholder name if specified
            if (stPlaceholderLibName != string.Empty)
            {
                Core.LanguageModel.ILibraryPlaceholderResolution resolution = APEnvironment.CreatePlaceholderResolution();

                while (current != null)
                {
                    Core.Objects.IMetaObject metaObj = current.GetMetaObject();
                    // Because Collect always passes a non-null deviceObj, every level of the chain
                    // is examined. Levels without a device meta object fall back to that device.
                    if ((metaObj != null && metaObj.Object is IDeviceObject) || deviceObj != null)
                    {
                        IDeviceObject devObj = metaObj != null && metaObj.Object is IDeviceObject ? (IDeviceObject)metaObj.Object : deviceObj;
                        Core.Device.IDeviceIdentification devId = null;
                        if (devObj is IDeviceObject5)
                            devId = ((IDeviceObject5)devObj).DeviceIdentificationNoSimulation;
                        else
                            devId = devObj.DeviceIdentification;

                        // Module identifications carry no target settings of their own here, so
                        // those levels are skipped and the walk continues upward.
                        if (!(devId is Core.Device.IModuleIdentification))
                        {
                            Core.TargetSettings.ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId);
                            if (targetSettings != null)
                            {
                                string stResolvedPlaceholderLibName = null;

                                // first try to use external placeholder resolution
                                if (resolution != null)
                                {
                                    string stReason;
                                    string stDisplayName = string.Format("{0}, {1} ({2})", stName, stVersion, stVendor);
                                    stResolvedPlaceholderLibName = resolution.ResolvePlaceholder(targetSettings, stPlaceholderLibName, stDisplayName, out stReason);
                                }

                                // if could not resolve it, try default placeholder resolution
                                if (string.IsNullOrEmpty(stResolvedPlaceholderLibName))
                                {
                                    string stKey = "library-management\\placeholder-libraries\\" + stPlaceholderLibName;
                                    stResolvedPlaceholderLibName = targetSettings.GetStringValue(stKey, null);
                                }

                                // Once a name is resolved, its lookup result is returned even if
                                // null. The walk does not continue upward and the plain-name
                                // lookup is not tried.
                                if (!string.IsNullOrEmpty(stResolvedPlaceholderLibName))
                                {
                                    IManagedLibraryRepository repo;
                                    return APEnvironment.ManagedLibraryMgr.FindLibrary(stResolvedPlaceholderLibName, out repo);
                                }
                            }
                        }
                    }
                    current = current.Parent;
                }
            }

            // Example: LibName "Lib", Version "1.0" and Vendor "V" give the display name "Lib, 1.0
            // (V)".
            string stLibDispName = string.Format("{0}, {1} ({2})", stName, stVersion, stVendor);
            IManagedLibraryRepository managedLibRepo = null;
            return APEnvironment.ManagedLibraryMgr.FindLibrary(stLibDispName, out managedLibRepo);
        }
    }

    /// <summary>
    /// Static map from a path inside a package to the source file it came from. It is shared by all
    /// callers until Clear or Remove.
    /// </summary>
    internal static class PathHandler
    {
        static LDictionary<string, string> _packageToSourceDict = new LDictionary<string, string>();

        internal static void Clear()
        {
            _packageToSourceDict.Clear();
        }

        /// <summary>
        /// A mapping is recorded only if the source file exists. Otherwise any earlier mapping for
        /// that package path stays as it was.
        /// </summary>
        internal static void AddPath(string stPackagePath, string stSourcePath)
        {
            if (AuthFile.Exists(stSourcePath))
                _packageToSourceDict[stPackagePath] = stSourcePath;
        }

        /// <summary>
        /// Note that the checksum comes from stPackageFile while the mapping is looked up by
        /// stPath. The result is true only when the package checksum is non-empty, a non-empty
        /// source is mapped, and both checksums match ignoring case; every other case returns
        /// false.
        /// </summary>
        internal static bool IsEqual(string stPackageFile, string stPath)
        {
            string stSourceChecksum = string.Empty;
            string stSourcePath = string.Empty;
            string stPkgChecksum = Common.CalculateFileChecksum(stPackageFile);

            if (!string.IsNullOrEmpty(stPkgChecksum) &&
                _packageToSourceDict.TryGetValue(stPath, out stSourcePath) && !string.IsNullOrEmpty(stSourcePath))
            {
                stSourceChecksum = Common.CalculateFileChecksum(stSourcePath);
                if (string.IsNullOrEmpty(stPkgChecksum) == false)
                    return stPkgChecksum.Equals(stSourceChecksum, StringComparison.InvariantCultureIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Returns the mapped source only if that file still exists at call time. Otherwise it
        /// returns an empty string, never null.
        /// </summary>
        internal static string GetSourcePath(string stPackagePath)
        {
            string stSourcePath = string.Empty;
            if (_packageToSourceDict.TryGetValue(stPackagePath, out stSourcePath) &&
                AuthFile.Exists(stSourcePath))
                return stSourcePath;

            return string.Empty;
        }

        internal static void Remove(string stPackagePath)
        {
            _packageToSourceDict.Remove(stPackagePath);
        }
    }
}
