/*
 * A minimal structured-view node that holds only a name, an object GUID and a parent link. Every
 * other ISVNode member returns a fixed empty value (null, -1, false or Guid.Empty) or does
 * nothing. The node therefore has no children, project or stored object, and cannot be moved,
 * renamed or serialized. Equality and hashing use the GUID alone, and SetParent can replace the
 * parent after construction.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class SVNode : ISVNode, System.IComparable
    {

        #region private members

        /// <summary>
        /// The node's identity for Equals and GetHashCode; it stays Guid.Empty until the
        /// constructor sets it.
        /// </summary>
        private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// Null for a node without a parent; Parent returns this value as stored.
        /// </summary>
        private SVNode _parent = null;
        private string _stName = String.Empty;

        #endregion




        #region Constructor

        /*************************************************************
        * Name: 
        *       SVNode
        * 
        * Description: 
        *        Constructor. Builds a new SVNode object.
        * 
        *************************************************************/
        public SVNode(string stName, Guid objectGuid, SVNode svNodeParent)
        {
            // Arguments are stored as given, without checks, so a null name or parent is kept.
            _stName = stName;
            _objectGuid = objectGuid;
            _parent = svNodeParent;
        }

        #endregion




        #region Public methods

        /*************************************************************
        * Name: 
        *       AddChild
        * 
        * Description: 
        *        Adds a child SVNode object.
        * 
        *************************************************************/
        public void AddChild(SVNode svNode)
        {
            // do nothing
        }

        /// <summary>
        /// Children is null rather than an empty array, and ChildCount is -1, so callers cannot
        /// iterate over or count children; GetChild returns null for every index.
        /// </summary>
        public ISVNode[] Children
        {
            get
            {
                return null;
            }
        }

        public int ChildCount
        {
            get
            {
                return -1;
            }
        }


        public ISVNode GetChild(Int32 nIndex)
        {
            return null;
        }


        /// <summary>
        /// Reports every pair of nodes as equal in order, so sorting with this comparison does not
        /// order nodes by name or GUID.
        /// </summary>
        public int CompareTo(object obj)
        {
            return 0;
        }


        public override bool Equals(object obj)
        {
            // Nodes are equal when they refer to the same object GUID, matching the GUID-based hash code.
            SVNode other = obj as SVNode;
            return other != null && other._objectGuid == _objectGuid;
        }


        /// <summary>
        /// Consistent with Equals: two nodes with the same GUID but different names or parents hash
        /// and compare alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _objectGuid.GetHashCode();
        }


        public IStructuredView StructuredView
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Fixed at -1 whatever the node.
        /// </summary>
        public int ProjectHandle
        {
            get
            {
                return -1;
            }
        }


        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }


        public ISVNode Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Replaces only this node's link; nothing changes on the old or new parent, since nodes
        /// keep no list of children.
        /// </summary>
        public void SetParent(SVNode parent)
        {
            _parent = parent;
        }


        public String Name
        {
            get
            {
                return _stName;
            }
        }


        public Type ObjectType
        {
            get
            {
                return null;
            }
        }


        public bool IsFolder
        {
            get
            {
                return false;
            }
        }

        public void AddObject(Guid objectGuid, IObject obj, string stName, Int32 nIndex)
        {
            // do nothing
        }

        /// <summary>
        /// The out GUID is set to Guid.Empty and no object is added.
        /// </summary>
        public void AddObject(Guid objectGuid, IObject obj, string stName, Int32 nIndex, out Guid resultObjectGuid)
        {
            resultObjectGuid = Guid.Empty;

            // do nothing
        }

        public int Index
        {
            get
            {
                return -1;
            }
        }

        public bool OrderedSubObjects
        {
            get
            {
                return false;
            }
        }

        

        /// <summary>
        /// Both outputs are null, so callers get no data to export.
        /// </summary>
        public void ExportObject(out Byte[] metaObjectData, out Byte[] objectData)
        {
            metaObjectData = null;
            objectData = null;
        }


        public void Remove()
        {
            // do nothing
        }


        public void Rename(string stNewName)
        {
            // do nothing
        }

        public IMetaObjectStub GetMetaObjectStub()
        {
            return null;
        }

        /// <summary>
        /// Both object accessors return null, so no meta object can be read or modified through
        /// this node.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            return null;
        }
        
        public IMetaObject GetObjectToModify()
        {
            return null;
        }

        public void MoveObject(ISVNode newParentNode, int nNewIndex)
        {
            // do nothing
        }


        public void RenameObject(String stNewName)
        {
            // do nothing
        }


        /// <summary>
        /// Returns only the node's own name; the parents' names are not joined into a path.
        /// </summary>
        public string GetFullName()
        {
            return _stName;
        }


        #endregion



        #region Stream methods

        public void CopyToStream(Stream stream)
        {
            // do nothing
        }

        /// <summary>
        /// Always false; CopyToStream and PasteFromStream likewise do nothing.
        /// </summary>
        public bool CanPasteFromStream(Stream stream)
        {
            return false;
        }

        public void PasteFromStream(Stream stream)
        {
            // do nothing
        }

        #endregion
    }
}
