// Stand-in for the platform's action object: an action of a POU, holding its implementation (here
// an ST implementation object). 114's ST snippet editor creates one by its type guid to hold the
// snippet's text.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ActionObject
{
    [TypeGuid("{8ac092e5-3128-4e26-9e7e-11016c6684f2}")]
    [StorageVersion("3.3.0.0")]
    public class ActionObject : GenericObject2, IActionObject2
    {
        [DefaultSerialization("Implementation")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ISTImplementationObject _implementation;

        readonly IdGenerator _idGen = new IdGenerator();

        public object Implementation
        {
            get { return _implementation; }
        }

        /// <summary>The implementation belongs to this action from now on.</summary>
        public void SetImplementation(ISTImplementationObject stImplObject)
        {
            _implementation = stImplObject;
            _implementation.OwnerObject = this;
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            if (_implementation != null)
                _implementation.OwnerObject = this;
        }

        public override void AfterClone()
        {
            base.AfterClone();
            if (_implementation != null)
                _implementation.OwnerObject = this;
        }

        public IMetaObject MetaObject { get; set; }

        /// <summary>Actions share the POU namespace of the language model.</summary>
        public Guid Namespace
        {
            get { return InterfaceObject.InterfaceObject.GUID_POUNAMESPACE; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return _implementation == null ? new IEmbeddedObject[0] : new IEmbeddedObject[] { _implementation }; }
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
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        /// <summary>An action stands below its POU.</summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject != null;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject))
                return -1;
            return childObjects == null || childObjects.Length == 0 ? 0 : 1;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return _implementation == null ? null : _implementation.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public string GetPositionText(long nPosition)
        {
            return _implementation == null ? null : _implementation.GetPositionText(nPosition);
        }

        class IdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
        }
    }
}
