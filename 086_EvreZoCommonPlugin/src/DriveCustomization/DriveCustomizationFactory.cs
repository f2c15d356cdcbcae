/*
 * Creates drive customization objects inside a project's device tree and decides which parents may
 * hold them. A parent qualifies only if it is an application object, it has no IDriveCustomization
 * sub-object yet, and one of its ancestors is a device whose identification id and type both
 * appear in the plugin settings. Create finds or adds a folder named DriveCustomization under the
 * application node of the devices structured view, selects that folder and returns a new object.
 * ObjectCreated then moves the stored object into the folder. The calls share state:
 * AcceptsParentObject records the application GUID that Create uses, and Create stores the view
 * and the folder node that ObjectCreated needs.
 */
namespace EvreZo.Common.Plugin.DriveCustomization
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
    using EvreZo.Common.SoftParameters;
    using Seldelio.Common.Localisation;
    using Seldelio.Common.Properties;
    using SystemInstances = PELTELOR.ElreVia.Core.SystemInstances;

    using static EvreZo.Common.Plugin.DriveCustomization.Common.ElreviaObjectHelper;

    [TypeGuid("{46DA3110-34A2-4595-9C95-7B4CFAF412E5}")]
    public class DriveCustomizationFactory : IObjectFactory3, IObjectFactory, IObjectFactory2, IDisposable
    {
        private DriveCustomizationWizardPage _wizard;
        /// <summary>
        /// Serves as the factory's Namespace and holds the same value as the TypeGuid attribute on
        /// the class.
        /// </summary>
        internal static Guid SOFTPARAMETERREPOSITORY_NAMESPACE = new Guid("{46DA3110-34A2-4595-9C95-7B4CFAF412E5}");
        public static readonly Guid GUID_DEVICES_STRUCTUREDVIEW = new Guid("d9b2b2cc-ea99-4c3b-aa42-1e5c49e65b84");
        public static readonly string DRIVECUSTOMIZATION_FOLDERNAME = "DriveCustomization";
        public static readonly string DRIVECUSTOMIZATIONTYPES_FOLDERNAME = "DriveCustomizationTypes";
        public static readonly string DRIVECUSTOMIZATION_LANGUAGES = "DriveCustomizationLanguages";
        public static readonly string DRIVECUSTOMIZATION_UNITCONVERTERS_FOLDERNAME = "DriveCustomizationUnitConverters";
        /// <summary>
        /// Set by IsValidParent to the last application checked, even when that check fails; Create
        /// falls back to the active application only while this is still empty.
        /// </summary>
        private Guid applicationObjectGuid=Guid.Empty;
        /// <summary>
        /// Written by Create and read by ObjectCreated as the destination of the move.
        /// </summary>
        private ISVNode2 driveCustomizationFolderNode = null;
        /// <summary>
        /// Holds the last device accepted by IsSeldelioDevice; Dispose clears it.
        /// </summary>
        private IDeviceObject device;
        private IStructuredView structuredView = null;
        private ISeldelioSystemInstance seldelioSystemInstance = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ISeldelioSystemInstance>();

        /// <summary>
        ///     Property to get the Seldelio Repository
        /// </summary>
        public IAC30Common Common
        {
            get { return this.seldelioSystemInstance.GetAC30Common(); }
        }

        /// <summary>
        ///     Gets the type of the object supported by this object factory.
        /// </summary>
        public Type ObjectType
        {
            get { return typeof(DriveCustomization); }
        }

        /// <summary>
        ///     Gets the name of the object supported by this object factory.
        /// </summary>
        public string Name
        {
            get { return Strings.DriveCustomization; }
        }

        /// <summary>
        ///     Gets the extended description of the object supported by this object factory.
        /// </summary>
        public string Description
        {
            get { return Strings.DriveCustomizationEditorDescription; }
        }

        /// <summary>
        ///     Gets a collection of supported types of embedded objects.
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        /// <summary>
        ///     Gets a small icon.
        /// </summary>
        public Icon SmallIcon
        {
            get { return Resources.PC_Black16; }
        }

        /// <summary>
        ///     Gets a big icon.
        /// </summary>
        public Icon LargeIcon
        {
            get { return Resources.PC_Black; }
        }

        /// <summary>
        ///     Gets the base name of the object supported by this object factory.
        /// </summary>
        public string ObjectBaseName
        {
            get { return "DriveCustomization"; }
        }

        private int ProjectHandle
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject.Handle; }
        }

        public System.Windows.Forms.Control WizardPage
        {
            // WizardPage and GetWizardPage share one lazily built page: whichever runs first
            // creates it, and a later GetWizardPage with another handle or parent still returns
            // that first page.
            get
            {
                if (this._wizard == null)
                {
                    this._wizard = new DriveCustomizationWizardPage();
                }

                return this._wizard;
            }
        }

        public System.Windows.Forms.Control GetWizardPage(int projectHandle, Guid optParentObjectGuid)
        {
            if (this._wizard == null)
            {
                this._wizard = new DriveCustomizationWizardPage(projectHandle, optParentObjectGuid);
            }

            return this._wizard;
        }

        public System.Windows.Forms.Control ObjectNameControl
        {
            // Reads through to the page's name text box, so one of the two wizard page accessors
            // must already have created the page.
            get { return this._wizard.NameControl; }
        }

        public Guid Namespace
        {
            get { return DriveCustomizationFactory.SOFTPARAMETERREPOSITORY_NAMESPACE; }
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return this.ParentAllowed(parentObject);
        }

        #region IObjectFactory Members

        /// <summary>
        ///     Creates a new object.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            // The batch arguments are ignored; creation always goes through the folder-preparing
            // Create.
            return this.Create();
        }

        public string[] CreateBatchArgumentsFromWizardPage(System.Windows.Forms.Control wizardPage)
        {
            return new string[0];
        }

        public void AssignBatchArgumentsToWizardPage(System.Windows.Forms.Control wizardPage,
            string[] stsArguments)
        {
        }

        /// <summary>
        ///     Creates a new object and returns a default implementation instance of the corresponding meta-object.
        /// </summary>
        public IObject Create()
        {
            return this.CreateFolderThenRepository();
        }

        private IObject CreateFolderThenRepository()
        {
            // Kept in a field because ObjectCreated needs this view to find the node of the object
            // that this call returns.
            this.structuredView = SystemInstances.ObjectMgr.GetStructuredView(this.ProjectHandle, GUID_DEVICES_STRUCTUREDVIEW);
            IFolderObject folder = ComponentManager.Singleton.CreateInstance<IFolderObject>(GUID_FOLDEROBJECT);

            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(this.ProjectHandle);
            Guid newFolderGuid = Guid.NewGuid();
            // Without a prior AcceptsParentObject call, the primary project's active application
            // becomes the folder's parent.
            if (this.applicationObjectGuid == Guid.Empty)
            {
                this.applicationObjectGuid = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
            }
            ISVNode2 baseNode = (ISVNode2)this.structuredView.GetNode(this.applicationObjectGuid);
            // An existing folder is reused, so repeated creations under one application share a
            // single DriveCustomization folder instead of adding duplicates.
            this.driveCustomizationFolderNode = this.NodeFolderPresent("DriveCustomization", baseNode);
            if (this.driveCustomizationFolderNode == null)
            {
                // Appends the folder at index -1, then reads it back from the view by its new GUID
                // to get the node that ObjectCreated moves objects into.
                baseNode.AddObject(newFolderGuid, folder, "DriveCustomization", -1);
                this.driveCustomizationFolderNode = (ISVNode2)this.structuredView.GetNode(newFolderGuid);
            }
            // The folder becomes the project's selected node before the new object is returned.
            project.SelectSVNode(this.driveCustomizationFolderNode, false);
            return new DriveCustomization();

        }

        private ISVNode2 NodeFolderPresent(string name, ISVNode2 parentNode)
        {
            // Compares names after ToLowerInvariant, so a child named drivecustomization also
            // matches. Only direct children are searched; the first match is returned, and null
            // when there is none.
            foreach (ISVNode2 node in parentNode.Children)
            {
                if (node.Name.ToLowerInvariant() == name.ToLowerInvariant())
                {
                    return node;
                }
            }

            return null;
        }

        private bool ParentAllowed(IObject parentObject)
        {
            if (parentObject == null) { return false; }
            // A count below 1 allows at most one drive customization per application: with one
            // existing IDriveCustomization child, a second creation is refused.
            if (this.IsValidParent(parentObject) && this.GetSoftParameterObjectCount(parentObject) < 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the created object into the DriveCustomization folder.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        {
            ObjectCreated(nProjectHandle, guidObject);
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            try
            {
                // Depends on Create having set structuredView and driveCustomizationFolderNode;
                // any exception from the lookup or the move is caught, so this method never
                // throws.
                ISVNode2 node = (ISVNode2)this.structuredView.GetNode(guidObject);
                node.MoveObject(this.driveCustomizationFolderNode, -1);
            }
            catch
            {
            }
        }

        private int GetSoftParameterObjectCount(IObject parentObject)
        {
            // Only direct sub-objects are counted, and a null SubObjectGuids array counts as zero.
            Guid[] subObjects = parentObject.MetaObject.SubObjectGuids;
            int count = 0;
            if (subObjects != null)
            {
                foreach (Guid objGuid in subObjects)
                {
                    IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, objGuid);
                    // The interface check is made by the interface's full type name through
                    // ReflectionHelper.
                    if (ReflectionHelper.CheckImplementsInterface(stub.ObjectType, typeof(IDriveCustomization).FullName))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Gets whether the object can be created under the selected parent object.
        /// </summary>
        private bool IsValidParent(IObject parentObject)
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, parentObject.MetaObject.ObjectGuid);
            // The parent itself must implement IApplicationObject; any other parent type fails at
            // once.
            if (!ReflectionHelper.CheckImplementsInterface(stub.ObjectType, typeof(IApplicationObject).FullName))
            {
                return false;
            }
            else
            {
                // The application GUID is recorded before the device search, so Create targets
                // this application even if no matching device is found above it.
                this.applicationObjectGuid = stub.ObjectGuid;
                // The search starts at the application's parent and climbs one ancestor at a time
                // until a matching device is found or the stub lookup yields null.
                stub = SystemInstances.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, stub.ParentObjectGuid);
                while (stub != null)
                {
                    if (this.IsSeldelioDevice(this.ProjectHandle, stub.ObjectGuid))
                    {
                        return true;
                    }

                    stub = SystemInstances.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, stub.ParentObjectGuid);
                }
                return false;
            }
        }

        private bool IsSeldelioDevice(int nProjectHandle, Guid objectGuid)
        {
            // Any exception while reading the stub or the device ends in false, so an ancestor
            // that cannot be read simply does not count.
            try
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

                //Check for whether the current stub type is IDeviceObject 
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    IDeviceObject iDevice = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
                    // Id and type are checked against separate settings lists, so a device passes
                    // when its id is in one list and its type is in the other; entries of the two
                    // lists are not paired.
                    if (this.CheckForDeviceIdMatch(iDevice) && this.CheckForDeviceTypeMatch(iDevice))
                    {
                        this.device = iDevice;
                        return true;
                    }
                }
            }
            catch(Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Specifying the allowed device types under which the DriveCustomization folder can be added
        /// </summary>
        private bool CheckForDeviceTypeMatch(IDeviceObject deviceObject)
        {
            bool isDeviceValid = false;

            // Exact, case-sensitive comparison of the device type's ToString form with each
            // configured entry; an empty settings list rejects every device.
            foreach (string deviceType in EvreZo.Common.Plugin.Properties.Settings.Default.DeviceDeviceType)
            {
                if (deviceType == deviceObject.DeviceIdentification.Type.ToString())
                {
                    isDeviceValid = true;
                    break;
                }
            }
            return isDeviceValid;
        }

        /// <summary>
        /// Specifying the allowed device Ids under which the DriveCustomization folder can be added
        /// </summary>
        private bool CheckForDeviceIdMatch(IDeviceObject deviceObject)
        {
            bool isIdValid = false;

            // The same rule applies to ids: the id's ToString form must equal one configured entry
            // exactly.
            foreach (string deviceId in EvreZo.Common.Plugin.Properties.Settings.Default.DeviceDeviceId)
            {
                if (deviceId == deviceObject.DeviceIdentification.Id.ToString())
                {
                    isIdValid = true;
                    break;
                }
            }

            return isIdValid;
        }
        #endregion

        #region Dispose Pattern 

        /// <summary>
        ///     Dispose of object
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Clears the cached device and disposes the wizard page if one was built.
            this.device = null;
            if (this._wizard != null)
            {
                _wizard.Dispose();
            }
        }

        #endregion
    }
}
