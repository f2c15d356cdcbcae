/*
 * Supplies editor views for drive customization objects and disposes those editors when their
 * views close in the host frame. AcceptsObjectType filters the object types it serves. Create
 * attaches to the frame's ViewClosed event on first use, then builds an editor bound to the shared
 * AC30 common object. Dispose detaches that handler, so it must run once the factory is no longer
 * used. GetParentDevice and GetParentDeviceForActiveApplciation find a device object, either from
 * the structured-view selection or from the root of the active application's object tree.
 */
namespace EvreZo.Common.Plugin.DriveCustomization
{
    using System;
    using System.Collections.Concurrent;
    using System.Drawing;
    using System.Windows.Forms;

    using EvreZo.Common.SoftParameters;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;

    [TypeGuid("{3BCFAB05-BD82-4C8C-982D-6E1ABEBAA901}")]
    public partial class DriveCustomizationEditorFactory : IEditorViewFactory, IModelessEditorViewFactory, IDisposable
    {
        /// <summary>
        /// Resolved once, when the factory instance is constructed; Common asks it on every read,
        /// so each editor gets whatever GetAC30Common returns at the moment the editor is created.
        /// </summary>
        private ISeldelioSystemInstance seldelioSystemInstance = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ISeldelioSystemInstance>();
        private DriveCustomizationEditor dce = null;
        private ConcurrentDictionary<Guid, DriveCustomizationEditor> dceDictionary = null;

        public IAC30Common Common
        {
            get
            {
                return this.seldelioSystemInstance.GetAC30Common();
            }
        }

        /// <summary>
        /// Accepts only types assignable to IDriveCustomization that carry no embedded types.
        /// </summary>
        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            if (!typeof(IDriveCustomization).IsAssignableFrom(objectItfType))
            {
                return false;
            }

            // A null or zero-length embeddedObjectItfTypes gives true; an array of two embedded
            // types gives false even when the object type matches.
            return embeddedObjectItfTypes != null ? embeddedObjectItfTypes.Length == 0 : true;
        }

        public string Description
        {
            get { return "Drive Customization Factory"; }
        }

        public Icon LargeIcon
        {
            get { return Seldelio.Common.Properties.Resources.PC_Black; }
        }

        public string Name
        {
            get { return "Drive Customization Factory"; }
        }

        public Icon SmallIcon
        {
            get { return Seldelio.Common.Properties.Resources.PC_Black16; }
        }

        public IEditorView Create()
        {
            // Subscribes to the frame's ViewClosed before the first editor exists, so closing that
            // editor can dispose it; once a frame is followed, later calls change nothing.
            FollowClosedViews();
            return new DriveCustomizationEditor(this.Common);
        }

        /// <summary>
        ///     This function checks the selected nodes of the structured view and their parents for an implementation of IDeviceObject.
        ///     If no node is selected, the device of the active application is used. Returns true if a device was found.
        /// </summary>
        protected bool GetParentDevice(out IDeviceObject device)
        {
            device = null;
            int handle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            ISVNode[] selectedNodes = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
            // With a selection, each node is tested first and then its ancestors, and the first
            // device found is returned; if the first selected node lies under device A and a later
            // one under device B, the result is A.
            if (selectedNodes.Length != 0)
            {

                foreach (ISVNode node in selectedNodes)
                {
                    if (node == null) continue;
                    IMetaObjectStub stub = node.GetMetaObjectStub();
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    {
                        device = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(handle, stub.ObjectGuid).Object as IDeviceObject;
                        return true;
                    }
                    // Walks parent links up to the tree root, reading each ancestor's stub and
                    // testing its object type against IDeviceObject.
                    for (ISVNode parentNode = node.Parent; parentNode != null;
                        parentNode = parentNode.Parent)
                    {
                        stub = parentNode.GetMetaObjectStub();
                        if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                        {
                            device = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(handle, stub.ObjectGuid).Object as IDeviceObject;
                            return true;
                        }

                    }
                }
            }
            else
            {
                // The active application is consulted only when nothing is selected; a non-empty
                // selection without any device leaves device null and the method returns false.
                device = this.GetParentDeviceForActiveApplciation();
            }

            return device != null;
        }

        public IDeviceObject GetParentDeviceForActiveApplciation()
        {
            int handle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid activeApplication = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            IMetaObjectStub stub = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(handle, activeApplication);
            // Climbs to the topmost stub, the one whose parent GUID is empty; only that root is
            // tested against IDeviceObject, so a device lying between the application and the root
            // is not returned.
            while (stub.ParentObjectGuid != Guid.Empty)
            {
                stub = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(handle, stub.ParentObjectGuid);
            }
            IMetaObject device = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(handle, stub.ObjectGuid);
            // A null read result or a root that is not a device both end in null.
            if (device != null)
            {
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    return device.Object as IDeviceObject;
                }
            }

            return null;
        }

        private void DriveCustomizationEditorFactory_ViewClosed(object sender, ViewEventArgs e)
        {
            // Only views that are both drive customization editors and disposable are disposed;
            // other views closing in the same frame pass through untouched.
            if (e.View is IDisposable && e.View is IDriveCustomizationEditor)
            {
                ((IDisposable)e.View).Dispose();
            }
        }

        /// <summary>
        ///     Dispose of object
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The frame's closed views are followed from the first editor created on.
        /// </summary>
        private void FollowClosedViews()
        {
            IFrame frame = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame;
            if (frame != null && this.followedFrame == null)
            {
                this.followedFrame = frame;
                frame.ViewClosed += DriveCustomizationEditorFactory_ViewClosed;
            }
        }

        private IFrame followedFrame;

        /// <summary>
        /// Removes the ViewClosed handler so the frame stops calling into this factory; clearing
        /// followedFrame makes a second call do nothing and lets a later Create subscribe again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.followedFrame != null)
            {
                this.followedFrame.ViewClosed -= DriveCustomizationEditorFactory_ViewClosed;
                this.followedFrame = null;
            }
        }
    }
}
