/*
 * Wraps an action object as an IMetaObject so that the snippet editor can hand it to the text
 * editor to read and modify. It holds no project data of its own. It reports an empty GUID, name,
 * namespace and parent, index 0, no contained objects and always modifiable. The project handle is
 * read from the primary project at each access. Object returns the wrapped instance unchanged.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    class STSnippetMetaObject : IMetaObject
    {
        /// <summary>
        /// The wrapped object, set once in the constructor and returned by Object.
        /// </summary>
        private IObject _obj;

        public STSnippetMetaObject(IObject obj)
        {
            _obj = obj;
        }

        #region IMetaObject Member

        public Guid ObjectGuid
        {
            get
            {
                // An empty GUID marks the snippet as not being a stored project object.
                return Guid.Empty;
            }
        }

        public int ProjectHandle
        {
            get
            {
                // Not stored; each read returns the handle of whatever project is primary at that
                // moment.
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        public IObject Object
        {
            get
            {
                return _obj;
            }
        }

        public string Name
        {
            get
            {
                return string.Empty;
            }
        }

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public Guid[] SubObjectGuids
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool ContainsObjects
        {
            get { return false; }
        }

        public bool OrderedSubObjects
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public int Index
        {
            get
            {
                return 0;
            }
        }

        public Guid ParentObjectGuid
        {
            get
            {
                return Guid.Empty;
            }
        }

        public bool IsToModify
        {
            get
            {
                // Always true, so the editor treats the snippet as modifiable.
                return true;
            }
        }

        public IObjectProperty[] Properties
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IObjectProperty GetProperty(Guid propertyGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void AddProperty(IObjectProperty property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RemoveProperty(Guid propertyGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IGenericObject Member

        public string[] SerializableValueNames
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public object GetSerializableValue(string stValueName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetSerializableValue(string stValueName, object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void BeforeSerialize()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void AfterDeserialize()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICloneable Member

        public object Clone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IComparable Member

        public int CompareTo(object obj)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
