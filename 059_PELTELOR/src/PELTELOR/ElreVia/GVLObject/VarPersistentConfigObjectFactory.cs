/*
 * Factory through which the object manager offers and creates VarPersistentConfigObject instances.
 * Name, description and icons come from the engine's resource manager, and one wizard page
 * instance is kept for the factory's lifetime. Creation takes two steps. Create returns an object
 * with no segment configuration. After the object is in the project, ObjectCreated fetches a
 * modifiable instance and calls Init with the parent application's Guid. AcceptsParentObject
 * applies the same rules as the object: a device application parent, no other persistent config
 * child, and a static area larger than zero.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.GVLObject
{
    [TypeGuidAttribute("{E8CEA64D-C942-4E22-BBA9-257032CF118A}")]
    public class VarPersistentConfigObjectFactory : IObjectFactory
    {
        /// <summary>
        /// Created once with the factory and returned by both WizardPage and ObjectNameControl.
        /// </summary>
        VarPersistentConfigObjectWizardPage _wizardPage = new VarPersistentConfigObjectWizardPage();


        /// <summary>
        /// The namespace Guid of this factory
        /// </summary>
        public Guid Namespace
        {
            get
            {
                // Shares the namespace Guid of the objects it creates.
                return VarPersistentConfigObject.NamespaceGuid;
            }
        }

        /// <summary>
        /// IObjectFactory.Name
        /// </summary>
        public string Name
        {
            get {
                IResourceManager resMgr = APEnvironment.Engine.ResourceManager;
                return resMgr.GetString(typeof(Strings), "PersistentConfigName");
            }
        }

        /// <summary>
        /// IObjectFactory.Description
        /// </summary>
        public string Description
        {
            get {
                IResourceManager resMgr = APEnvironment.Engine.ResourceManager;
                return resMgr.GetString(typeof(Strings), "PersistentConfigDescription");
            }
        }

        /// <summary>
        /// IObjectFactory.Smallicon
        /// </summary>
        public Icon SmallIcon
        {
            get {
                IResourceManager resMgr = APEnvironment.Engine.ResourceManager;
                // Looks the icon up by resource name relative to this factory's type.
                return resMgr.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLObject.Resources.PersistentVarsConfig.ico");
            }
        }

        /// <summary>
        /// IObjectFactory.Largeicon
        /// </summary>
        public Icon LargeIcon
        {
            // The large icon is the same icon as the small one.
            get { return SmallIcon; }
        }

        /// <summary>
        /// IObjectFactory.WizardPage
        /// </summary>
        public Control WizardPage
        {
            get { return _wizardPage; }
        }

        /// <summary>
        /// IObjectFactory.ObjectNameControl
        /// </summary>
        public Control ObjectNameControl
        {
            get { return _wizardPage.ObjectNameControl; }
        }

        /// <summary>
        /// IObjectFactory.ObjectBaseName
        /// </summary>
        public string ObjectBaseName
        {
            // Read straight from Strings rather than through the resource manager used by Name.
            get { return PELTELOR.ElreVia.GVLObject.Strings.PersistentConfigName; }
        }

        /// <summary>
        /// IObjectFactory.Create
        /// </summary>
        /// <returns></returns>
        public IObject Create()
        {
            // The new object has no segments yet; ObjectCreated fills them once the object is in
            // the project.
            return new VarPersistentConfigObject();
        }

        /// <summary>
        /// IObjectFactory.ObjectCreated
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="guidObject"></param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
            // If the new object cannot be found, it is left uninitialized.
            if (mos == null)
                return;
            // The static area size comes from the target settings of the parent application. It is
            // 0 when those settings are missing, and in that case the object gets no segments.
            if (VarPersistentConfigObject.GetStaticAreaSize(mos.ProjectHandle, mos.ParentObjectGuid) <= 0)
                return;
            // A modifiable instance is needed so Init's changes can be stored. The cast expects
            // guidObject to refer to this factory's object type.
            var configObj = (VarPersistentConfigObject)APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject).Object;
            // Init clears any segments and gives the parent application the whole static area. For
            // example, a 4096 byte area yields offset 0 and size 4096.
            configObj.Init(nProjectHandle, mos.ParentObjectGuid);
        }

        /// <summary>
        /// IObjectFactory.Create
        /// </summary>
        /// <param name="stBatchArguments"></param>
        /// <returns></returns>
        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored; creation is the same as Create().
            return Create();
        }

        /// <summary>
        /// IObjectFactory.ObjectType
        /// </summary>
        public Type ObjectType
        {
            get { return typeof(VarPersistentConfigObject); }
        }

        /// <summary>
        /// IObjectFactory.EmbeddedObjectTypes
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        /// <summary>
        /// IObjectFactory.AcceptsParentObject
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent is rejected before any member of it is accessed.
            if (parentObject == null)
                return false;
            if (!typeof(IDeviceApplication).IsAssignableFrom(parentObject.GetType()))
                return false;
            if (!VarPersistentConfigObject.IsOnlyChildObjectOfItsKind(parentObject))
                return false;
            var mo = parentObject.MetaObject;
            // The parent's own Guid is used here, while ObjectCreated reaches the same application
            // through the new object's ParentObjectGuid.
            if (VarPersistentConfigObject.GetStaticAreaSize(mo.ProjectHandle, mo.ObjectGuid) <= 0)
                return false;    // Don't accept new object in this case
            return true;
        }
    }
}
