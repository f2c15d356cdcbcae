/*
 * Static helpers for the breakpoint code that resolve applications, devices, projects, icons and
 * editor positions through the APEnvironment services. Several methods climb the object tree
 * through ParentObjectGuid to find the device an application sits under. GetApplicationName,
 * GetDeviceIdentification, GetDeviceVersion and the data breakpoint queries all build on
 * GetDeviceObjectGuid this way. The two FindCurrentBreakpoint overloads map the cursor in the
 * front editor to a compiler breakpoint, then to a matching IBP from the breakpoint manager.
 * Compiled libraries are handled by resolving a reloaded source library project, both before
 * opening an editor and when reporting whether source is available. The only state the class keeps
 * is the static flag behind EnableNewBreakpointsImmediately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Views;
namespace PELTELOR.ElreVia.Breakpoints
{
    ///////////////////////////////////////////////////////////////////////////////////////////////
    /// Common (misc static methods)
    ///
    internal abstract class Common
    {
        /// <summary>
        /// Backing store for EnableNewBreakpointsImmediately. It is static, so one value is shared
        /// by every caller in the process, and it starts as false until something sets it.
        /// </summary>
        private static Boolean s_bEnableNewBreakpointsImmediately;
        //=========================================================================================
        public static Guid ActiveApplicationGuid         // Guid of current application
        {
            get
            {
                // Without a primary project the result is Guid.Empty, which FlowControlActive and
                // IsApplicationOnline reject with false.
                PELTELOR.ElreVia.Core.IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                if (null != proj)  
                    return proj.ActiveApplication; //the active application of the editors active project, while the application object must not be the active editor
                return Guid.Empty;
            }
        }
        //=========================================================================================
        internal static bool FlowControlActive(Guid guidApplication)       // Is there flow control for the specified application?
        {
            // Guid.Empty stands for no application and is rejected before the online manager is
            // asked.
            if (guidApplication == Guid.Empty)
            {
                return false;
            }
            // A null result means the online manager knows no online application for this guid,
            // which counts as no flow control.
            IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(guidApplication);
            if (null == oa)
            {
                return false;
            }
            // Tests only the FlowControlActive bit of the state mask, so other bits set alongside
            // it don't change the outcome; a state holding FlowControlActive plus any other flag
            // still returns true.
            if (OnlineApplicationState.FlowControlActive == (oa.OperatingState & OnlineApplicationState.FlowControlActive))
            {
                return true;
            }
            // Fallback for the application level: true only when the object also implements
            // IOnlineApplication12 and its FlowControlEnabled property is set.
            return
                //If this is no explicit flow controlled device, then the oa.FlowControlEnabled should not have been set.
                //But some devices don't support the FlowControlActive() command and then they possibly tell this on the application level.
                (oa is IOnlineApplication12 && ((IOnlineApplication12)oa).FlowControlEnabled);
        }
        //=========================================================================================
        internal static bool IsApplicationOnline(Guid guidApplication)       // Is there any way the breakpoints can be evaluated?
        {
            // Counts as online only when an online application object exists for the guid and
            // reports IsLoggedIn; an empty guid or a missing object yields false.
            if (guidApplication != Guid.Empty)
            {
                IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(guidApplication);
                if (null != oa && oa.IsLoggedIn)
                {
                        return true;
                }
            }
            return false;
        }
        //=========================================================================================
        internal static string GetLocationText(int nProjectHandle, Guid objectGuid, long nPosition) // Text of an object position (POU location)
        {
            // Any exception from resolving the name, reading the object or building the position
            // text is swallowed, and the method then returns an empty string.
            try
            {
                string stObject = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                Debug.Assert(null != meta);
                string stPosition = meta.Object.GetPositionText(nPosition);
                // The result has the form "<full object name> - <position text>".
                return string.Format("{0} - {1}", stObject, stPosition);
            }
            catch
            {
                // do nothing
            }
            return string.Empty;
        }
        //=========================================================================================
        public static IBP FindCurrentBreakpoint()          // Find breakpoint that is current (at cursor and enabled)
        {
            // Each missing precondition returns null: the primary project, the frame, a front
            // editor in online mode, or an online application. Callers therefore get null both
            // when no breakpoint is found and when there is no online context.
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
            {
                return null;
            }
            if (null == APEnvironment.Engine.Frame)
            {
                return null;
            }
            // Only the editor in front is examined, so the cursor of any other open editor is
            // ignored.
            IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
            IHasOnlineMode ihom = editorView as IHasOnlineMode;
            if (null == ihom)
            {
                return null;
            }
            if (ihom.OnlineState.OnlineApplication == Guid.Empty)
            {
                return null;
            }
            long nPosition;
            int nLength;
            // The selection start serves as the cursor position. The selection length is replaced
            // further down by the compiler breakpoint's length when one is found.
            editorView.GetSelection(out nPosition, out nLength);
            // Editors that can move breakpoints translate the raw cursor position into the
            // position used for breakpoints before the lookup.
            if (editorView is IHasModifiableBreakpoints)
                nPosition = ((IHasModifiableBreakpoints)editorView).ModifyPositionForBreakpoint(nPosition);
            long nPositionCompiler = 0;
            IBreakpoint compilerBreakpoint = null;
            IBP theBreakpoint = null;

            // The compile context of the online application supplies the compiled POU for the
            // editor's object. That POU's breakpoint list is searched by source position, and a
            // null at any step leaves compilerBreakpoint null.
            ICompileContext comcon = LMHelper.GetCompileContext(ihom.OnlineState.OnlineApplication);
            if (null != comcon)
            {
                ICompiledPOU cpou = LMHelper.FindCompiledPOU(comcon, editorView);
                if (null != cpou)
                {
                    IBreakpointList bpl = cpou.BreakpointList;
                    if (null != bpl)
                    {
                        // find enabled breakpoint at this position
                        compilerBreakpoint = bpl.FindBySourcePosition(
                            new MySourcePosition(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, nPosition));
                        if (null != compilerBreakpoint)
                        {
                            // Position and length come from the compiler breakpoint, not from the
                            // selection. The match below then compares against the combined
                            // compiler position rather than the cursor offset.
                            nLength = compilerBreakpoint.Position.Length;
                            nPositionCompiler = compilerBreakpoint.Position.PositionCombination;
                        }
                    }
                }
    
            }

            if (null != compilerBreakpoint)
            {
                // find matching application breakpoint
                // Note: We consider only the position (regardless of the breakpoint conditions) here
                //     because this method is used for dual mode stepping only where other bp conditions
                //     are not taken into account at all.
                IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(
                    ihom.OnlineState.OnlineApplication, editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, ihom.OnlineState.InstancePath);
                Debug.Assert(null != breakpoints);
                // The first manager breakpoint with the same combined position and the same length
                // wins. If none matches, null is returned even though a compiler breakpoint exists
                // at the cursor.
                foreach (IBP bp in breakpoints)
                {
                    if ((bp.Position == nPositionCompiler) && (bp.Length == nLength))
                    {
                        theBreakpoint = bp;
                        break;
                    }
                }
            }
            return theBreakpoint;
        }
        //=========================================================================================
        public static IBP FindCurrentBreakpoint(out string stInstancePathOfEditor)          // Find breakpoint that is current (at cursor and enabled)
        {
            // Same lookup as the overload above, but it also returns the editor's instance path.
            // That path stays empty unless a compiler breakpoint is found at the cursor.
            stInstancePathOfEditor = string.Empty;
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
            {
                return null;
            }
            if (null == APEnvironment.Engine.Frame)
            {
                return null;
            }
            IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
            IHasOnlineMode ihom = editorView as IHasOnlineMode;
            if (null == ihom)
            {
                return null;
            }
            if (ihom.OnlineState.OnlineApplication == Guid.Empty)
            {
                return null;
            }
            long nPosition;
            int nLength;
            editorView.GetSelection(out nPosition, out nLength);
            if (editorView is IHasModifiableBreakpoints)
                nPosition = ((IHasModifiableBreakpoints)editorView).ModifyPositionForBreakpoint(nPosition);
            long nPositionCompiler = 0;
            IBreakpoint compilerBreakpoint = null;
            IBP theBreakpoint = null;
            ICompileContext comcon = LMHelper.GetCompileContext(ihom.OnlineState.OnlineApplication);
            if (null != comcon)
            {
                ICompiledPOU cpou = LMHelper.FindCompiledPOU(comcon, editorView);
                if (null != cpou)
                {
                    IBreakpointList bpl = cpou.BreakpointList;
                    if (null != bpl)
                    {
                        // find enabled breakpoint at this position
                        compilerBreakpoint = bpl.FindBySourcePosition(new MySourcePosition(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid, nPosition));
                        if (null != compilerBreakpoint)
                        {
                            nLength = compilerBreakpoint.Position.Length;
                            nPositionCompiler = compilerBreakpoint.Position.PositionCombination;
                        }
                    }
                }
            }
            if (null != compilerBreakpoint)
            {
                // The instance path is first passed through LMHelper.ExtractValidInstancePath,
                // then handed back to the caller. Unlike the first overload, GetBreakpoints is
                // called here without an instance path.
                stInstancePathOfEditor = LMHelper.ExtractValidInstancePath(ihom.OnlineState.OnlineApplication, ihom.OnlineState.InstancePath);
                // find matching application breakpoint
                // Note: We consider only the position (regardless of the breakpoint conditions) here
                //     because this method is used for dual mode stepping only where other bp conditions
                //     are not taken into account at all.
                IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints(
                    ihom.OnlineState.OnlineApplication, editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
                Debug.Assert(null != breakpoints);
                // The matching rule is the same as in the first overload: first equal combined
                // position and length, otherwise null.
                foreach (IBP bp in breakpoints)
                {
                    if ((bp.Position == nPositionCompiler) && (bp.Length == nLength))
                    {
                        theBreakpoint = bp;
                        break;
                    }
                }
            }
            return theBreakpoint;
        }
        //=========================================================================================
        public static Guid[] GetAllApplications(Guid guidDevice) // All applications
        {
            // The hashtable keys collect the guids of matching applications; assigning by key
            // keeps each application only once. The stored names are not part of the result.
            Hashtable hash = new Hashtable();

            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // A negative handle is treated as no usable project, so the result is an empty
                // array.
                if (0 <= APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                    Debug.Assert(null != objectGuids);
                    foreach (Guid objectGuid in objectGuids)
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                        Debug.Assert(null != mos);
                        string stobj = mos.Name;

                        // An object counts only if its type implements IApplicationObject, it is
                        // not an IHiddenObject, and no hidden-object adorner reports it as hidden.
                        if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType) &&
                            !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) &&
                            (!APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos))))
                        {
                            IMetaObjectStub moStub = mos;
                            // Climbs the parents to the nearest device ancestor that is not
                            // hidden; hidden devices and non-device parents are passed over. The
                            // application is kept only if that nearest visible device is
                            // guidDevice. For example, an application under a visible inner device
                            // belongs to that inner device and not to an outer one.
                            while (moStub.ParentObjectGuid != Guid.Empty)
                            {
                                moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, moStub.ParentObjectGuid);
                                Debug.Assert(null != moStub);
                                if (typeof(IDeviceObject).IsAssignableFrom(moStub.ObjectType) &&
                                    !typeof(IHiddenObject).IsAssignableFrom(moStub.ObjectType) &&
                                    (!APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(moStub))))
                                {
                                    if (moStub.ObjectGuid != guidDevice)
                                    {
                                        break;
                                    }
                                    // Both branches stop the climb at the first visible device, so
                                    // no device further up is considered.
                                    hash[objectGuid] = stobj;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // The array follows the hashtable's key enumeration order, so callers should not rely
            // on any sorting.
            Guid[] guids = new Guid[hash.Count];
            hash.Keys.CopyTo(guids, 0);
            return guids;
        }
        //=========================================================================================
        public static Icon GetIcon(IIdentifierInfo iii) // icon of signature or variable
        {
            if (null == iii)
            {
                throw new ArgumentNullException("iii");
            }
            // Variable is tested before Signature, so an identifier with both flags gets the
            // variable icon. An identifier with neither flag gets null.
            if ((IdentifierInfoFlags.Variable & iii.Flags) != 0)
            {
                return GetIcon(iii.Variable);
            }
            if ((IdentifierInfoFlags.Signature & iii.Flags) != 0)
            {
                return GetIcon(iii.Signature);
            }
            return null;
        }
        //=========================================================================================
        private static Icon GetIcon(ISignature signature) // icon of signature
        {
            if (null == signature)
            {
                return null;
            }
            // find object, so the icon can be obtained
            IPreCompileContext comcon;
            // Only the out compile context is used. Its LibraryPath tells whether the signature
            // belongs to the primary project (empty path) or to a library project.
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out comcon);
            if (null == comcon)
            {
                return null;
            }
            // If no library project matches, the handle stays at -1 and is passed to ExistsObject
            // unchanged.
            int nProjectHandle = -1;
            string stLibraryPath = comcon.LibraryPath;
            if ((null == stLibraryPath) || (0 == stLibraryPath.Length))
            {
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                IProject[] libraries = APEnvironment.Engine.Projects.Projects;
                Debug.Assert(null != libraries);
                // A library project is matched by comparing its Id with the library path, ignoring
                // case; the first match is used.
                foreach (IProject library in libraries)
                {
                    if (string.Compare(library.Id, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        nProjectHandle = library.Handle;
                        break;
                    }
                }
            }
            // Any exception from the existence check, the stub lookup or the icon retrieval ends
            // in a null icon.
            try
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, signature.ObjectGuid))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, signature.ObjectGuid);
                    Debug.Assert(null != mos);
                    // The call with true is tried only when the call with false yields no icon.
                    Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mos, false);
                    if (null == icon)
                    {
                        icon = APEnvironment.Engine.Frame.GetIconForObject(mos, true);
                    }
                    return icon;
                }
            }
            catch
            {
                // do nothing
            }
            return null;
        }
        //=========================================================================================
        private static Icon GetIcon(IVariable variable) // icon of variable
        {
            // A null variable has no icon. Otherwise the flags are tested in the order Input,
            // Output, InOut, Static, Temp, Enum, and the first flag that is set chooses the icon.
            // A variable with none of them gets the generic variable icon.
            if (null == variable)
            {
                return null;
            }
            // get variable type
            if (variable.GetFlag(VarFlag.Input))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "_3S.ElreVia.Breakpoints.Resources.VarInputSmall.ico");
            }
            if (variable.GetFlag(VarFlag.Output))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "_3S.ElreVia.Breakpoints.Resources.VarOutputSmall.ico");
            }
            if (variable.GetFlag(VarFlag.InOut))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "_3S.ElreVia.Breakpoints.Resources.VarInOutSmall.ico");
            }
            if (variable.GetFlag(VarFlag.Static))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "_3S.ElreVia.Breakpoints.Resources.VarStatSmall.ico");
            }
            if (variable.GetFlag(VarFlag.Temp))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "_3S.ElreVia.Breakpoints.Resources.VarTempSmall.ico");
            }
            if (variable.GetFlag(VarFlag.Enum))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "_3S.ElreVia.Breakpoints.Resources.EnumSmall.ico");
            }
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "_3S.ElreVia.Breakpoints.Resources.VarSmall.ico");
        }
        //=========================================================================================
        public static string GetApplicationName(Guid applicationGuid) // Name of application with parent
        {
            // The result is "<device name>.<application name>", or an empty string when no primary
            // project is open.
            PELTELOR.ElreVia.Core.IProject pr = APEnvironment.Engine.Projects.PrimaryProject;
            if (null == pr)
            {
                return string.Empty;
            }
            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(pr.Handle, applicationGuid);
            Debug.Assert(null != mosApp);
            Debug.Assert(typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosApp.ObjectType));
            // The asserts expect applicationGuid to name an application below a device.
            // GetDeviceObjectGuid supplies the nearest device ancestor, whose name becomes the
            // prefix.
            Guid guidDevice = GetDeviceObjectGuid(pr.Handle, applicationGuid);
            Debug.Assert(guidDevice != Guid.Empty);
            IMetaObjectStub mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(pr.Handle, guidDevice);
            Debug.Assert(null != mosDevice);
            return mosDevice.Name + "." + mosApp.Name;
        }
        //=========================================================================================
        public static IDeviceIdentification GetDeviceIdentification(int nProjectHandle, Guid applicationGuid) // device identification to an application guid
        {
            // Returns null when the application has no device ancestor, when the device object
            // can't be read, or when the read object is not an IDeviceObject.
            Guid guidDevice = GetDeviceObjectGuid(nProjectHandle, applicationGuid);
            if (guidDevice != Guid.Empty)
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDevice);
                if (null == meta)
                {
                    return null;
                }
                IDeviceObject devobj = meta.Object as IDeviceObject;
                if (null == devobj)
                {
                    return null;
                }
                return devobj.DeviceIdentification;
            }
            return null;
        }
        //=========================================================================================
        public static Guid GetDeviceObjectGuid(int nProjectHandle, Guid applicationGuid) // device guid to an application guid
        {
            // Starts at the given object and climbs parent by parent, returning the first ancestor
            // whose type implements IDeviceObject. Unlike GetAllApplications, hidden devices are
            // not skipped here. Reaching the root without finding a device gives Guid.Empty.
            IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid);
            Debug.Assert(null != mosChild);
            while (mosChild.ParentObjectGuid != Guid.Empty)
            {
                mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosChild.ParentObjectGuid);
                Debug.Assert(null != mosChild);
                if (typeof(IDeviceObject).IsAssignableFrom(mosChild.ObjectType))
                {
                    return mosChild.ObjectGuid;
                }
            }
            return Guid.Empty;
        }
        //=========================================================================================
        public static bool CheckForStepIntoCompiledLibrary(ICompileContext comcon, ISignature sign)
        {
            // True only when all of these hold: the signature's project exists, it is a compiled
            // library, a breakpoint manager is present, and the source library lookup returns a
            // handle other than -1. The && chain stops early, so the source library lookup runs
            // only when the earlier checks pass.
            int nProjectHandle = GetProjectHandleOfSignature(comcon, sign);
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            return (project != null) &&
                        project.HasAttribute(ProjectAttributes.CompiledLibrary) &&
                        (APEnvironment.BPMgr != null) &&
                        !(APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandleOrAskForLoad(project.Handle) == -1);
        }
        //=========================================================================================
        public static bool OpenOnlineEditorView(int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath) // open editor and show position
        {
            try
            {
                IMetaObjectStub miCompiler = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                Debug.Assert(null != miCompiler);

                // The default editor view factory is chosen from the object's type together with
                // its embedded object types.
                Guid factoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(
                    miCompiler.ObjectType, miCompiler.EmbeddedObjectTypes);

                // preselect application and instance path to be able to set Debug mode for the editor
                OnlineState onlineState = new OnlineState();
                // The preselected online state carries the active application and the given
                // instance path into the editor being opened. It is ended in the finally block on
                // every path, including exceptions.
                onlineState.OnlineApplication = ActiveApplicationGuid;
                onlineState.InstancePath = stInstancePath;
                APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(onlineState);
                IEditorView ev=APEnvironment.Engine.Frame.OpenEditorView(miCompiler, factoryGuid, null);
                // When no editor opened and the project is a compiled library, the open is retried
                // with the same object guid in the reloaded source library project. A negative
                // source handle skips the retry, and errors during the retry are swallowed so that
                // ev stays null.
                if (null == ev)
                    if (APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle) is IProject p
                        && p.HasAttribute(ProjectAttributes.CompiledLibrary))
                    {
                        if (APEnvironment.BPMgr != null)
                        {
                            int sourceLibHan = APEnvironment.ReloadedSourceLibraries.GetSourceLibraryProjectHandleOrAskForLoad(p.Handle);
                            if (sourceLibHan >= 0)
                                try
                                {
                                    miCompiler = APEnvironment.ObjectMgr.GetMetaObjectStub(sourceLibHan, objectGuid);
                                    Debug.Assert(null != miCompiler);

                                    factoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(
                                        miCompiler.ObjectType, miCompiler.EmbeddedObjectTypes);

                                    ev = APEnvironment.Engine.Frame.OpenEditorView(miCompiler, factoryGuid, null);
                                }
                                catch
                                {
                                    // do nothing
                                }
                        }
                    }
                // The selection has length 0, which places the cursor at nPosition. Editors with
                // modifiable breakpoints receive the position through SelectPositionForBreakpoint
                // instead of a plain Select.
                if (null != ev)
                {
                    if (ev is IHasModifiableBreakpoints)
                        ((IHasModifiableBreakpoints)ev).SelectPositionForBreakpoint(nPosition, 0);
                    else
                        ev.Select(nPosition, 0);
                }
                else
                {
                    // When no editor could be opened, even from a source library, the user gets a
                    // warning and the method returns false.
                    APEnvironment.MessageService.Warning(Strings.NoSourceCodeAvailable, "NoSourceCodeAvailable");
                }
                return (null != ev);
            }
            catch (InvalidObjectGuidException)
            {
                return false;
            }
            finally
            {
                APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
            }
        }
        //=========================================================================================
        public static string GetVariableName(string stPath) // last name of a path
        {
            // Splits on dots and returns the last segment. For example, "PLC_PRG.fb.x" gives "x",
            // a path without a dot comes back unchanged, and "a." gives an empty string.
            string[] sta = stPath.Split(new char[] { '.' });
            if (sta.Length > 1)
            {
                return sta[sta.Length-1];
            }
            return stPath;
        }
        //=========================================================================================
        public static bool EnableNewBreakpointsImmediately
        {
            // true => New breakpoints are enabled immediately. New serial handling.
            // false => New breakpoints are always disabled initially.
            get
            {
                return s_bEnableNewBreakpointsImmediately;
            }
            set
            {
                s_bEnableNewBreakpointsImmediately = value;
            }
        }
        //=========================================================================================
        internal static Version GetDeviceVersion(int nProjectHandle, Guid appGuid) // plc version
        {
            // The runtime version string is read from the device's target settings. A missing
            // device identification or a string that Version can't parse yields 0.0.0.0.
            IDeviceIdentification devId = GetDeviceIdentification(nProjectHandle, appGuid);
            if (null != devId)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId);
                string str = LocalTargetSettings.RuntimeVersion.GetStringValue(ts);
                try
                {
                    return new Version(str);
                }
                catch
                {
                    // do nothing
                }
            }
            return new Version(0, 0, 0, 0);
        }
        //=========================================================================================
        public static int GetDataBreakpointSize(int nProjectHandle, Guid appGuid) // size of data breakpoint in bytes
        {
            // The byte size comes from the target settings of the device the application sits
            // under. Without a device identification the result is 0.
            IDeviceIdentification devId = GetDeviceIdentification(nProjectHandle, appGuid);
            if (null != devId)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId);
                return LocalTargetSettings.DataBreakpointSize.GetIntValue(ts);
            }
            return 0;
        }
        //=========================================================================================
        public static int GetDataBreakpointCount(int nProjectHandle, Guid appGuid) // count of data breakpoints
        {
            // The number of data breakpoints comes from the same device target settings. Without a
            // device identification the result is 0.
            IDeviceIdentification devId = GetDeviceIdentification(nProjectHandle, appGuid);
            if (null != devId)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId);
                return LocalTargetSettings.DataBreakpointNumber.GetIntValue(ts);
            }
            return 0;
        }        
        //=========================================================================================
        internal static bool CmpMonitor2Available(Guid appGuid)
        {
            // True only when an online application exists, its device implements IOnlineDevice5,
            // and the device reports the SupportsChangingInterfaces property.
            IOnlineApplication online_app = APEnvironment.OnlineMgr.GetApplication(appGuid);
            if (online_app == null)
            {
                return false;
            }
            IOnlineDevice5 target = online_app.OnlineDevice as IOnlineDevice5;
            if (target == null)
            {
                return false;
            }
            return (target != null) && target.HasProperty(TargetProperties.SupportsChangingInterfaces);
        }
        //=========================================================================================
        internal static bool IsSourceForSignatureAvailable(ICompileContext comcon, ISignature sign)
        {
            // Resolves the signature's project handle first, then applies the same source
            // availability rule used for projects.
            return IsSourceForProjectAvailable(GetProjectHandleOfSignature(comcon, sign));
        }
        //=========================================================================================
        internal static IProject GetProjectByLibraryId(string stLibraryId)
        {
            // Library ids are compared with project Ids ignoring case; the first match is
            // returned, or null if there is none.
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return proj;
                }
            }
            return null;
        }
        //=========================================================================================
        internal static int GetProjectHandleOfSignature(ICompileContext comcon, ISignature signTest)
        {
            // A signature named __MAIN is replaced by its parent signature, looked up in the
            // global scope, before its library path is examined.
            IScope scope = comcon.CreateGlobalIScope();
            if (signTest.Name == "__MAIN")
            {
                signTest = scope[signTest.ParentSignatureId];
            }

            // A missing parent signature gives -1, and so does a library path for which no loaded
            // project matches.
            if (null == signTest)
            {
                return -1;
            }

            // An empty library path means the signature belongs to the primary project.
            if (string.IsNullOrEmpty(signTest.LibraryPath))
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            IProject project = GetProjectByLibraryId(signTest.LibraryPath);
            if (null == project)
            {
                return -1;
            }
            return project.Handle;
        }

        //=========================================================================================
        internal static Boolean IsSourceForProjectAvailable(int nProjectHandle)
        {
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if ((project != null) && (APEnvironment.BPMgr != null))
            {
                // A project counts as having source when it is not a compiled library, or when the
                // breakpoint manager holds a source library for it. A missing project or a missing
                // breakpoint manager gives false.
                if (!project.HasAttribute(ProjectAttributes.CompiledLibrary) ||
                    APEnvironment.BPMgr.HasSourceLibrary(project.Handle))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
