// Stand-in for the platform's interface object plug-in: an interface of the POUs ("INTERFACE Name
// EXTENDS ..."), its declaration in a variable declaration object (037's, by its type guid); its
// methods (075) and properties (091) are its child objects.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.InterfaceObject
{
    [TypeGuid("{3a25e2b2-c653-4a11-82b9-47210bc685a6}")]
    [StorageVersion("3.3.0.0")]
    public class InterfaceObject : GenericObject2, IObject, IInterfaceObject
    {
        /// <summary>Interfaces share the POU namespace of the language model.</summary>
        internal static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        static readonly Guid GUID_VARDECLOBJECT = new Guid("{A9ED5B7E-75C5-4651-AF16-D2C27E98CB94}");

        static readonly Regex s_identifier = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$");

        [DefaultSerialization("Interface")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IVarDeclObject _interface;

        readonly IdGenerator _idGen = new IdGenerator();

        public InterfaceObject()
        {
            _interface = (IVarDeclObject)ComponentManager.Singleton.CreateInstance(GUID_VARDECLOBJECT);
            _interface.OwnerObject = this;
        }

        /// <summary>The declaration: the interface's header and what it extends.</summary>
        public IVarDeclObject Interface
        {
            get { return _interface; }
        }

        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        private string UniqueIdGeneratorState
        {
            get { return _idGen.StoreToString(); }
            set { _idGen.RestoreFromString(value); }
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            _interface.OwnerObject = this;
        }

        public override void AfterClone()
        {
            base.AfterClone();
            _interface.OwnerObject = this;
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get { return GUID_POUNAMESPACE; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[] { _interface }; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        public bool CanRename
        {
            get { return true; }
        }

        public bool CheckName(string stName)
        {
            return stName != null && s_identifier.IsMatch(stName);
        }

        /// <summary>The declaration follows the new name of the object.</summary>
        public void HandleRenamed()
        {
            _interface.HandleRenamed();
        }

        /// <summary>At the top of the POUs or below an application, as the POUs are.</summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject == null || parentObject is IApplicationObject;
        }

        /// <summary>An interface holds its methods and properties.</summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return typeof(IInterfaceMethodObject).IsAssignableFrom(childObjectType) || typeof(IInterfacePropertyObject).IsAssignableFrom(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null && !AcceptsParentObject(parentObject))
                return -1;
            for (int i = 0; childObjects != null && i < childObjects.Length; i++)
            {
                if (!AcceptsChildObject(childObjects[i].GetType()))
                    return i + 1;
            }
            return 0;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        class IdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
        }
    }

    /// <summary>
    /// Creates interfaces. Batch argument: 0 the declaration text ("INTERFACE Name EXTENDS ...").
    /// </summary>
    [TypeGuid("{ba500454-239a-4e1c-91e7-b63c8126b31b}")]
    public class InterfaceObjectFactory : IObjectFactory
    {
        public Type ObjectType
        {
            get { return typeof(InterfaceObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return new[] { typeof(IVarDeclObject) }; }
        }

        public Guid Namespace
        {
            get { return InterfaceObject.GUID_POUNAMESPACE; }
        }

        public string Name
        {
            get { return "Interface"; }
        }

        public string Description
        {
            get { return "An interface of function blocks: its methods and properties."; }
        }

        public string ObjectBaseName
        {
            get { return "Itf"; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }

        /// <summary>Without a wizard page: an interface declared under the base name.</summary>
        public IObject Create()
        {
            return Create("INTERFACE " + ObjectBaseName + "\n");
        }

        public IObject Create(params string[] stBatchArguments)
        {
            if (stBatchArguments == null)
                throw new ArgumentNullException("stBatchArguments");
            if (stBatchArguments.Length < 1)
                throw new BatchTooFewArgumentsException(new string[0], stBatchArguments.Length, 1);
            var itf = new InterfaceObject();
            ((ITextVarDeclObject)itf.Interface).TextDocument.Text = stBatchArguments[0] ?? string.Empty;
            return itf;
        }

        /// <summary>An interface created without a declaration is declared under the name it was added by.</summary>
        public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
        {
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, guidNewObj);
            var document = ((ITextVarDeclObject)((InterfaceObject)mo.Object).Interface).TextDocument;
            if (document.Text == "INTERFACE " + ObjectBaseName + "\n")
                document.Text = "INTERFACE " + mo.Name + "\n";
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
        }

        public bool AcceptsParentObject(IObject objPar)
        {
            return objPar == null || objPar is IApplicationObject;
        }
    }
}
