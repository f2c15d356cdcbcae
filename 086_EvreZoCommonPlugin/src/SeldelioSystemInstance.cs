/*
 * Acts as a system instance that listens for project and object events from the object manager and
 * the engine, and reacts to three of them. It hooks its handlers only once both the object manager
 * and the engine exist, either at construction or on a later SystemInstanceCreated event. When the
 * primary project finishes loading, it creates the shared IAC30Common lazily and closes CFC
 * implementation editors whose object lies under a device whose type is listed in the settings.
 * When a close leaves no primary project, that IAC30Common is disposed and cleared. A switch of
 * the primary project sets version-compatibility flags, but only under two specific executables.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using Seldelio.Common;
using EvreZo.Common.Plugin.Properties;

namespace EvreZo.Common.Plugin
{
    [TypeGuid("{93D235FB-C0F6-4C6E-8609-72AF3B2DCAEB}")]
    [SystemInterface("EvreZo.Common.Plugin.ISeldelioSystemInstance")]
    public partial class SeldelioSystemInstance : ISeldelioSystemInstance, IAmSeldelio
    {
        #region Private members

        /// <summary>
        /// GetNumberOfDevices reports the count of this list.
        /// </summary>
        private readonly List<Guid> _guidSeldelioDevices = new List<Guid>();
        /// <summary>
        /// Created on the first GetAC30Common call, then disposed and set to null when a project
        /// close leaves no primary project, so the next call creates a fresh one.
        /// </summary>
        private IAC30Common _aC30Common;
        #endregion

        #region constructor, destructor

        public SeldelioSystemInstance()
        {
            // IObjectManager needs the information in the config file of the executable, otherwise it is not valid when QT is run as the plugin is loaded
            
            if ((ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectManager>()) &&
                (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IEngine>()))
            {
                AddObjectEventHandlers();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += InstanceFactory_SystemInstanceCreated;
            }
        }

        void InstanceFactory_SystemInstanceCreated(object sender, EventArgs e)
        {
            if ((ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectManager>()) &&
                (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IEngine>()))
            {
                // Unsubscribing before hooking ensures the object and project handlers are added
                // only once.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= InstanceFactory_SystemInstanceCreated;
                AddObjectEventHandlers();
            }
        }

        /// <summary>
        /// Hooks this instance's handlers to the object manager's project and object events and to
        /// the switch of the primary project.
        /// </summary>
        private void AddObjectEventHandlers()
        {
            SystemInstances.ObjectMgr.ProjectLoadFinished += SeldelioSystemInstance_ProjectLoadFinished;
            SystemInstances.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
            SystemInstances.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
            SystemInstances.ObjectMgr.ObjectAdded += OnObjectAdded;
            SystemInstances.ObjectMgr.ObjectLoaded += OnObjectLoaded;
            SystemInstances.ObjectMgr.ObjectModified += OnObjectModified;
            SystemInstances.ObjectMgr.ObjectRemoving += OnObjectRemoving;
            SystemInstances.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
        }

        private void SeldelioSystemInstance_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            // Each handler compares the event's project handle with the primary project's, so
            // events from other open projects are ignored, as are all events while there is no
            // primary project.
            if ((SystemInstances.Engine.Projects.PrimaryProject != null) && (SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle))
            {
                // The result is not used here; the call only makes sure the instance exists once
                // the project is loaded.
                GetAC30Common();
                InitializeCfcEditor(e.ProjectHandle);
            }
        }

        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // The entry assembly path is lowercased so the executable name check ignores case;
            // under any other executable this handler does nothing.
            var exeFile = System.Reflection.Assembly.GetEntryAssembly().Location;
            if (exeFile.ToLowerInvariant().EndsWith("seldelio drive quicktool.exe") || exeFile.ToLowerInvariant().EndsWith("pdq.exe"))
            {
                // Flags are set only when a project becomes primary, not when the primary project
                // is cleared.
                if (newProject != null)
                {
                    var VCM = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IVersionCompatibilityManager2>();
                    // A missing version compatibility manager is skipped without error.
                    if (VCM != null)
                    {
                        VCM.SetVersionUpdateFlags(VersionUpdateFlags.VersionCompatibility);
                    }
                }
            }
        }

        private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if ((SystemInstances.Engine.Projects.PrimaryProject != null) && (SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle))
            {
            }
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
        }

        private void OnObjectLoaded(object sender, ObjectEventArgs e)
        {
            if ((SystemInstances.Engine.Projects.PrimaryProject != null) && (SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle))
            {
            }
        }

        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if ((SystemInstances.Engine.Projects.PrimaryProject != null) && (SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle))
            {
                var o = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            }
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if ((SystemInstances.Engine.Projects.PrimaryProject != null) && (SystemInstances.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle))
            {
            }
        }

        private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            // Cleanup runs only when no primary project remains after the close.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                // cleanup
                if (_aC30Common != null)
                {
                    // The instance is disposed only if its runtime type implements IDisposable.
                    if (_aC30Common is IDisposable)
                    {
                        ((IDisposable) _aC30Common).Dispose();
                    }
                    _aC30Common = null;
                }
            }
        }

        private bool InitializeCfcEditor(int projectHandle)
        {
            try
            {
                var implementationCFCGlobalId = new Guid("{0439A81C-EDBD-4420-993B-1D9B73027C74}");

                // Views are gathered first and closed in a second loop, so no view is closed while
                // GetEditorViews is still being enumerated.
                var viewsToClose = new List<IView>();
                foreach (var viewObject in SystemInstances.Engine.Frame.GetEditorViews())
                {
                    // Only POU editors whose implementation view is a CFC editor are candidates,
                    // and only if their object sits under a listed device type.
                    if (viewObject is IPOUEditor)
                    {
                        var iso = ((IPOUEditor)viewObject).ImplementationEditorView as ICFCEditor;
                        if (iso != null)
                        {
                            if (ParentIsSeldelioDevice(projectHandle, viewObject.Editor.ObjectGuid))
                            {
                                viewsToClose.Add(viewObject);
                            }
                        }
                    }
                }
                foreach (var view in viewsToClose)
                {
                    SystemInstances.Engine.Frame.CloseView(view);
                }
            }
            catch
            {
                // do nothing
            }
            // Any exception ends the pass silently, and the method returns false on every path.
            return false;
        }

        private bool ParentIsSeldelioDevice(int nProjectHandle, Guid objectGuid)
        {
            IDeviceObject device = null;
            try
            {
                // get the lowest object with the guid
                // navigate the hierarchy until a device is found
                var o = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                var parent = o.ParentObjectGuid;
                // The walk starts at the object's parent, so the object itself is never tested.
                // Reaching Guid.Empty at the root means there is no device ancestor, which gives
                // false.
                while (parent != Guid.Empty)
                {
                    o = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, parent);
                    // The first device found decides the result; ancestors above it are not
                    // examined even when its type does not match.
                    if (typeof(IDeviceObject).IsAssignableFrom(o.ObjectType))
                    {
                        // Only the device type is checked here, whereas IsSeldelioDevice requires
                        // both id and type to be listed.
                        device = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, o.ObjectGuid).Object as IDeviceObject;
                        return CheckForDeviceTypeMatch(device);
                    }
                    parent = o.ParentObjectGuid;
                }
            }
            catch (Exception)
            {
                // do nothing
            }
            return false;
        }

        private bool IsSeldelioDevice(int nProjectHandle, Guid objectGuid, out IDeviceObject device)
        {
            // The out value is set as soon as the object reads as a device, even when the id or
            // type check then returns false.
            device = null;
            try
            {
                var o = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if(typeof(IDeviceObject).IsAssignableFrom(o.ObjectType))
                {
                    device = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
                    if (CheckForDeviceIdMatch(device) && CheckForDeviceTypeMatch(device))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }
            return false;
        }

        private bool CheckForDeviceTypeMatch(IDeviceObject deviceObject)
        {
            bool deviceTypeMatch = false;
            // An exact, case-sensitive comparison of the type's string form with each configured
            // entry; an empty list gives false.
            foreach (var deviceType in EvreZo.Common.Plugin.Properties.Settings.Default.DeviceDeviceType)
            {
                if (deviceType == deviceObject.DeviceIdentification.Type.ToString())
                {
                    deviceTypeMatch = true;
                    break;
                }
            }
            return deviceTypeMatch;
        }

        private bool CheckForDeviceIdMatch(IDeviceObject deviceObject)
        {
            bool deviceIdMatch = false;
            // Works like the type check, against the configured id list and the string form of the
            // device id.
            foreach (var deviceid in EvreZo.Common.Plugin.Properties.Settings.Default.DeviceDeviceId)
            {
                if (deviceid == deviceObject.DeviceIdentification.Id.ToString())
                {
                    deviceIdMatch = true;
                    break;
                }
            }
            return deviceIdMatch;
        }

        #endregion

        #region ISeldelioSystemInstance Members

        public IAC30Common GetAC30Common()
        {
            if (_aC30Common == null)
            {
                // Creates the instance through the component manager from the plug-in GUID; later
                // calls reuse it until the project-close cleanup clears it.
                _aC30Common = ComponentManager.Singleton.CreateInstance<IAC30Common>(PluginGuids.SeldelioAC30Common);
            }
            return _aC30Common;
        }

        public int GetNumberOfDevices()
        {
            return _guidSeldelioDevices.Count;
        }

        public void LockDevices()
        {

        }

        public void UnlockDevices()
        {

        }

        public bool GetDummyValue()
        {
            return true;
        }

        #endregion

    }
}
