using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLObject
{
    [TypeGuid("{509905c1-389c-4ab0-9409-f430cb10cffe}")]
    public class VarPersistentObjectFactory : IObjectFactory
    {
        private const string INTERFACE = "VAR_GLOBAL PERSISTENT RETAIN\r\nEND_VAR";
        private const string INTERFACE_WITH_QUALIFIED_ONLY =
            "{attribute 'qualified_only'}\r\nVAR_GLOBAL PERSISTENT RETAIN\r\nEND_VAR";

        public System.Windows.Forms.Control ObjectNameControl
        {
            get { return _wizardPage.ObjectNameControl; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GVLObjectDescription");
            }
        }

        public Guid Namespace
        {
            get { return GVLObject.NamespaceGuid; }
        }

        public string ObjectBaseName
        {
            get { return "PersistentVars"; }
        }

        /// <summary>
        /// The batch arguments are ignored, so batch and interactive creation give the same object.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public IObject Create()
        {
            VarPersistentObject varPersistentObject = new VarPersistentObject();
            // The assert runs only in debug builds. In a release build, a different Interface type
            // would show up as an InvalidCastException at the cast below.
            System.Diagnostics.Debug.Assert(varPersistentObject.Interface is ITextVarDeclObject);
            string defaultText;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
            {
                defaultText = INTERFACE_WITH_QUALIFIED_ONLY;
            }
            else
            {
                defaultText = INTERFACE;
            }
            ((ITextVarDeclObject) varPersistentObject.Interface).TextDocument.Text = defaultText;
            

            return varPersistentObject;
        }

        /// <summary>
        /// Starts at guidObject itself and follows ParentObjectGuid upward. It returns the first
        /// stub whose type implements IDeviceApplication, and returns null on reaching Guid.Empty.
        /// For a list that sits directly under a device application, the first step checks the list
        /// and the second returns its parent.
        /// </summary>
        private IMetaObjectStub GetDeviceAppMos(int projectHandle, Guid guidObject)
        {
            IMetaObjectStub mos = null;
            Guid guidCurr = guidObject;
            while (guidCurr != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidCurr);
                if (typeof(IDeviceApplication).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
                guidCurr = mos.ParentObjectGuid;
            }
            return null;
        }
        
        internal void CreateVarPersistentConfigIfNecessary(int projectHandle, Guid guidObject)
        {
            IMetaObjectStub mos;
            mos = GetDeviceAppMos(projectHandle, guidObject);  

            if (mos == null)
            {
                return;
            }

            // A static area size of zero or less means no configuration is added, even when none
            // exists.
            if (VarPersistentConfigObject.GetStaticAreaSize(mos.ProjectHandle, mos.ObjectGuid) <= 0)
            {
                return;
            }

            // Only direct children of the device application are scanned. A single child of any
            // IPersistentGVLConfigObject type is enough to skip creation.
            bool bFound = false;
            // check if an other persistent GVL already exists.
            foreach (Guid guidObjectCurr in mos.SubObjectGuids)
            {
                IMetaObjectStub mosCurr;
                mosCurr = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, guidObjectCurr);
                if (typeof(IPersistentGVLConfigObject).IsAssignableFrom(mosCurr.ObjectType))
                {
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                return;
            }

            VarPersistentConfigObjectFactory oFactory = new VarPersistentConfigObjectFactory();
            IObject o = oFactory.Create();
            ((VarPersistentConfigObject)o).Init(projectHandle, mos.ObjectGuid);
            APEnvironment.ObjectMgr.AddObject(mos.ProjectHandle, mos.ObjectGuid, Guid.NewGuid(), o, oFactory.Name, -1);
        }

        /// <summary>
        /// Called with the new object's guid, which is where the upward search for the device
        /// application starts.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            CreateVarPersistentConfigIfNecessary(nProjectHandle, guidObject);
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PersistentObjectName");
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLObject.Resources.Persistent.ico");
            }
        }

        public System.Windows.Forms.Control WizardPage
        {
            get { return _wizardPage; }
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return CheckAcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Needs a non-null parent whose type implements IApplicationObject, matched by the
        /// interface's full name. The parent is refused if any direct child already has
        /// VarPersistentObject or a subclass as its type, so a second list under one application
        /// fails this check. A null parent returns false.
        /// </summary>
        internal static bool CheckAcceptsParentObject(IObject parentObject)
        {
            if (parentObject != null &&  
                ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
            {
                foreach (Guid guidObjectCurr in parentObject.MetaObject.SubObjectGuids)
                {
                    IMetaObjectStub mosCurr;
                    mosCurr = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle,
                                                                        guidObjectCurr);
                    if (typeof(VarPersistentObject).IsAssignableFrom(mosCurr.ObjectType))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public Type ObjectType
        {
            get { return typeof(VarPersistentObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return new Type[] { typeof(IVarDeclObject) }; }
        }

        /// <summary>
        /// One wizard page per factory instance, used by both WizardPage and ObjectNameControl.
        /// </summary>
        private GVLWizardPage _wizardPage = new GVLWizardPage();
    }
}
