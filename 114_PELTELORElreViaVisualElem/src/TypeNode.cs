/*
 * Base class for a tree of type descriptions. Each node keeps a parent link, an ordered child
 * list, attributes chained to its parent's attributes, and three ids. The first is a short id
 * taken from an id manager or derived from the CRC. The second is an optional unique short id that
 * overrides it when not negative. The third is a long CRC id read from a ChecksumId attribute or
 * computed as the CRC32 of the dotted path. Because the parent link is neither serialized nor
 * duplicated, AfterClone and AfterDeserialize rebuild it and the attribute chain for the direct
 * children. Adding or removing children notifies the owning GenericVisualElem, and Merge carries
 * state over from an older tree by matching children by name and type.
 */
#region using Directives

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections;
using System.Collections.Generic;

#endregion

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Subclasses supply Accept, FlatCopy and MergeNode; the parameterless constructor lets Clone
	/// create an empty node and fill it.
	/// </summary>
	[TypeGuid("{561DC3FA-56C0-4137-BBA0-0B51C64198B4}")]
	[StorageVersion("3.3.0.0")]
	public abstract class TypeNode : GenericObject2, ITypeNode, IEnumerable, ITypeNode2, ITypeNode3, INodeWithDescription
    {
        #region private variables

        /// <summary>
        /// Not serialized or duplicated; it is set by AddChild and rebuilt from the parent side in
        /// AfterClone and AfterDeserialize.
        /// </summary>
        private TypeNode m_Parent;

        /// <summary>
        /// Shared by a whole subtree through SetOwner; while it is null, Invalidate does nothing.
        /// </summary>
        protected GenericVisualElem _owner = null;
        #endregion private variables

        #region constructors

        //For Cloning
		public TypeNode()
        {
        }

		/// <summary>
		/// Order matters here. The parent is stored before UpdateCRCIdNumber because the CRC comes
		/// from CompletePath, which walks parents. With ids null, _sId keeps its initial 0. The
		/// attribute parent is linked only after the CRC has been computed, and localization info
		/// is set last and does not enter the CRC.
		/// </summary>
		public TypeNode(TypeNode parent, ITypeNodeType typeNodeType, string stName, TypeNodeIDManager ids, LocalizationInfo localizationInfo)
        {
			m_Parent = parent;
            m_TypeNodeType = typeNodeType;
            m_stName = stName;
            if (ids != null)
            {
                _sId = ids.GetNextFreeID(parent);
            }
            UpdateCRCIdNumber();

            if (m_Parent != null)
                m_Attributes.SetParent(m_Parent._Attributes);
            LocalizationInfo = localizationInfo;
        }

        #endregion constructors

		#region New methods
		/// <summary>
		/// Sets the owner on this node and recursively on every descendant, so a subtree added
		/// later takes the owner of the node it joins.
		/// </summary>
		internal void SetOwner( GenericVisualElem genericVisualElem )
		{
			this._owner = genericVisualElem;
			foreach( TypeNode child in m_alChildren )
				child.SetOwner( this._owner );
		}
		/// <summary>
		/// Checks the given node first, then each ancestor in turn; a null start returns false.
		/// </summary>
		protected bool HasAttributeRecursive( ITypeNode parent, string stAttribute )
		{
			ITypeNode current = parent;
			while( current != null )
			{
				if( current.Attributes.HasAttribute( stAttribute ) )
					return true;
				current = current.Parent;
			}
			return false;
		}
		#endregion New methods

		public abstract void Accept(ITypeNodeVisitor vis);

		public abstract ITypeNode FlatCopy { get; }		

        #region ITypeNode Members

        /// <summary>
        /// The TypeNodeType
        /// </summary>
        [DefaultSerialization("TypeNodeType")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected ITypeNodeType m_TypeNodeType;

        /// <summary>
        /// The name
        /// </summary>
        [DefaultSerialization("TypeNodeName")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected string m_stName;

        /// <summary>
        /// The children
        /// </summary>
        [DefaultSerialization("TypeNodeChildren")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected ArrayList m_alChildren = new ArrayList();

        /// <summary>
        /// The generic attributes
        /// </summary>
        [DefaultSerialization("TypeNodeAttributes")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected TypeNodeAttributes m_Attributes = new TypeNodeAttributes2();

        /// <summary>
        /// ID number
        /// </summary>
        [DefaultSerialization("TypeNodeId")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected short _sId = 0;

        /// <summary>
        /// Unique ID number
        /// should always be < 0, which means that if the
        /// TypeTree is regenerated, this is ignored. The id
        /// for this node is the generated id in the InstructionSerializer
        /// In the application this id should be >= 0, to take CRC of
        /// the signature from the lL.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected short _sIdUnique = -1;

        /// <summary>
        /// Long CRC id; UpdateCRCIdNumber and UpdateCRCIdNumberWithPrefix compute it.
        /// </summary>
        [DefaultSerialization("TypeNodeIdLong")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected long _lId = 0;


        /// <summary>
        /// The library ID for displaytext
        /// </summary>
        [DefaultSerialization("LibraryId")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected string _stLibraryId = null;

        /// <summary>
        /// The displaytextID for displaytext
        /// </summary>
        [DefaultSerialization("DisplayTextId")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected string _stDisplayTextId = null;


        [DefaultSerialization("DescriptionTextID")]
        [StorageVersion("3.5.1.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected string _descriptionTextId = null;

        /// <summary>
        /// Stored flag returned by UseParentDescription when its automatic rule does not apply.
        /// </summary>
        [DefaultSerialization("DescriptionUseParent")]
        [StorageVersion("3.5.1.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected bool _useParentDescription = false;

        /// <summary>
        /// Generates the complete path through the tree. The form is: 'Parent.Name'
        /// </summary>
        /// <value>The complete path.</value>
        public string CompletePath
        {
            // Joins ancestor names with dots from the root down; for example, a node "C" under "B"
            // under root "A" gives "A.B.C". A BasicTypeNode flagged OutsideVariable returns its
            // bare name, but ancestors always contribute their plain Name, whatever their flags.
            get
            {
                if( this is BasicTypeNode && ( this as BasicTypeNode ).HasFlag( BasicTypeNodeFlags.OutsideVariable ) )
                    return m_stName;

                string stRet = m_stName;
                for (ITypeNode p = m_Parent; p != null; p = p.Parent)
                {
                    stRet = p.Name + "." + stRet;
                }
                return stRet;
            }
        }

        /// <summary>
        /// Gets the child with the given position.
        /// </summary>
        /// <param name="iPos">The i pos.</param>
        /// <returns>child</returns>
        public ITypeNode GetChild(int iPos)
        {
            // Throws ArgumentOutOfRangeException for a position outside 0..ChildCount-1, as the
            // indexer does.
            return this[iPos];
        }

        /// <summary>
        /// Gets the number of childs.
        /// </summary>
        /// <value>The count.</value>
        public int ChildCount
        {
            get { return m_alChildren.Count; }
        }

        /// <summary>
        /// Gets the <see cref="T:TypeNode"/> with the specified ind.
        /// </summary>
        /// <value></value>
        public TypeNode this[int ind]
        {
            get { return (TypeNode)m_alChildren[ind]; }
        }
        #region checksum id helper
        /// <summary>
        /// If this node has an attribute named "ChecksumIdChild" followed by the child's name (for
        /// a child "Speed", "ChecksumIdChildSpeed"), its value becomes the child's ChecksumId. The
        /// child's CRC id is then recomputed, together with its descendants'. The attribute is
        /// added only when the child's attributes are TypeNodeAttributes2, but the recompute runs
        /// either way.
        /// </summary>
        private void HandleChildChecksumIds(TypeNode child)
        {
            if (this.Attributes.HasAttribute("ChecksumIdChild" + child.Name))
            {
                TypeNodeAttributes2 tn2a = child.Attributes as TypeNodeAttributes2;
                string stChId = this.Attributes.GetAttributeValue("ChecksumIdChild" + child.Name);
                if (tn2a != null)
                    tn2a.AddAttribute("ChecksumId", stChId, false);
                child.UpdateCRCIdNumber();

            }
        }
        #endregion
        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="child">The child.</param>
        public virtual void AddChild(TypeNode child)
        {
            // Parent is set first so the CRC recomputed in HandleChildChecksumIds uses a path that
            // includes this node. When no matching checksum attribute exists, the child's CRC id
            // is not recomputed here.
            child.Parent = this;
			child.SetOwner( this._owner );
            HandleChildChecksumIds(child);
			m_alChildren.Add( child );
			Invalidate();
        }

		#region New methods
        /// <summary>
        /// Invalidates this typenode and all its children. It causes an update for the
        /// displayName and description of the TypeNodes
        /// </summary>
		protected void Invalidate()
		{
			if( this._owner != null )
				_owner.InvalidateDescriptionTree( );
		}
		#endregion New methods

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="iNumber">The number.</param>
        protected void RemoveChild(int iNumber)
        {
            // The valid range is 0..ChildCount-1; anything else throws IndexOutOfRangeException
            // before the list is touched.
            if (iNumber < 0 || !(iNumber < ChildCount))
                throw new IndexOutOfRangeException(String.Format("Can't remove Treechild with index {0}", iNumber));

            m_alChildren.RemoveAt(iNumber);
            Invalidate();
        }

        /// <summary>
        /// Removes all childs.
        /// </summary>
        public virtual void RemoveAllChilds()
        {
            // Works on an empty list too; the owner is still invalidated.
            m_alChildren.Clear();
            Invalidate();
        }

        internal TypeNodeAttributes _Attributes
        {
            get { return m_Attributes; }
        }

		/// <summary>
		/// Only the direct children are rewired here; this node's own parent is left as the caller
		/// sets it.
		/// </summary>
		public override void AfterClone()
        {
            base.AfterClone();
            foreach (TypeNode tn in m_alChildren)
            {
                tn._Attributes.SetParent(m_Attributes);
                tn.m_Parent = this;
            }
        }

        /// <summary>
        /// Same rewiring as after cloning, needed because the parent link is not stored.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            foreach (TypeNode tn in m_alChildren)
            {
                tn._Attributes.SetParent(m_Attributes);
                tn.m_Parent = this;
            }
        }

        /// <summary>
        /// First the hook runs, then matching children are merged recursively, so each subtree is
        /// merged bottom-up, and finally this node's MergeNode runs.
        /// </summary>
        internal void Merge(TypeNode tnOld)
        {
            OnBeforeMerge(tnOld);
            MergeChildren(tnOld);
            MergeNode(tnOld);
        }

        protected void MergeChildren(TypeNode tnOld)
        {
            foreach (TypeNode tn in m_alChildren)
            {
                // New children with no match in the old list keep their state; old children with
                // no new counterpart are ignored.
                TypeNode tnOldMatching = Utilities.FindEquivalentTypeNodeByNameAndType(tnOld.m_alChildren, tn);
                if (tnOldMatching != null)
                {
                    tn.Merge(tnOldMatching);
                }
            }
        }

        protected abstract void MergeNode(TypeNode tnOld);
        
        /// <summary>
        /// Hook for subclasses; it does nothing by default.
        /// </summary>
        protected virtual void OnBeforeMerge(TypeNode tnOld)
        {
        }


        /// <summary>
        /// Copies children through CloneHelper, plus type, name, attributes, all three ids and
        /// localization info. Parent and owner are not copied; the caller's AfterClone links the
        /// children back.
        /// </summary>
        protected virtual void CloneIntoTypeNode(TypeNode tn)
        {
            tn.m_alChildren = new ArrayList(m_alChildren.Count);
            foreach (TypeNode child in m_alChildren)
                tn.m_alChildren.Add(CloneHelper.CloneTypeNode(child));

            tn.m_TypeNodeType = CloneHelper.CloneTypeNodeType(m_TypeNodeType);
            tn.m_stName = CloneHelper.CloneString(m_stName);
            tn.m_Attributes = CloneHelper.CloneTypeNodeAttributes(m_Attributes);
            tn._sId = _sId;
            tn._sIdUnique = _sIdUnique;
            tn._lId = _lId;
            tn.LocalizationInfo = this.LocalizationInfo;
        }


        #region ITypeNode Members

        public ITypeNode Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                // A value that is not a TypeNode, or null, leaves the parent null.
                m_Parent = value as TypeNode;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return m_stName; }
            set
            {
                // Renaming changes CompletePath for this node and all its descendants, so the CRC
                // ids of the whole subtree are recomputed.
                m_stName = value;
                UpdateCRCIdNumber();
            }

        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public ITypeNodeType Type
        {
            get { return m_TypeNodeType; }
            set { m_TypeNodeType = value; }
        }

        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        /// <value>The attributes.</value>
        public ITypeNodeAttributes Attributes
        {
            get { return m_Attributes; }
        }

        #endregion

        public bool PathEquals(ITypeNode tnOther)
        {
            // Two nodes match when their runtime types and names agree at every level up to both
            // roots; for example, A.B.C against X.B.C fails at the root. Paths of different depth
            // fail when one side runs out of parents first, and a null argument throws
            // NullReferenceException.
            if (!base.GetType().Equals(tnOther.GetType()))
                return false;
            if (Name != tnOther.Name)
                return false;
            if (Parent == null && tnOther.Parent == null)
                return true;
            if (Parent != null && tnOther.Parent == null ||
                Parent == null && tnOther.Parent != null)
                return false;

            if (Parent.PathEquals(tnOther.Parent))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Gets or sets the id number.
        /// </summary>
        /// <value>The id number.</value>
        public short IdNumber
        {
            // The unique id wins when it is zero or more, otherwise the short id is returned:
            // _sIdUnique -1 with _sId 5 gives 5, and _sIdUnique 7 gives 7. The setter writes only
            // _sId, so it has no visible effect while the unique id is not negative.
            get { return (IdNumberUnique < 0) ? _sId : IdNumberUnique; }
            set { _sId = value; }
        }

        /// <summary>
        /// Gets the id number.
        /// </summary>
        public short IdNumberUnique
        {
            get { return _sIdUnique; }
            set { _sIdUnique = value; }
        }

        /// <summary>
        /// Gets the CRC number
        /// </summary>
        /// <value>The CRC number.</value>
        public long CRCIdNumber
        {
            get { return _lId; }
        }

        /// <summary>
        /// Skipped entirely for OutsideVariable basic nodes, their children included.
        /// </summary>
        public void UpdateCRCIdNumber()
        {
            if(this is BasicTypeNode && (this as BasicTypeNode).HasFlag(BasicTypeNodeFlags.OutsideVariable))
                return;

            // A ChecksumId attribute takes priority: "0x1A" is parsed as hex to 26, and "42" is
            // parsed as decimal to 42. Any failure, including a null value or text that does not
            // parse, falls back to the CRC32 of the path.
            if(this.Attributes.HasAttribute("ChecksumId"))
            {
                try
                {
                    string stNr = this.Attributes.GetAttributeValue("ChecksumId");
                    if(stNr.StartsWith("0x"))
                        _lId = Int64.Parse(stNr.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        _lId = Int64.Parse(stNr);
                }
                catch
                {
                    _lId = Utilities.CalculateCrc32(this.CompletePath);
                }
            }
            else
                _lId = Utilities.CalculateCrc32(this.CompletePath);
            // Only when the short id is still invalid is one derived from the CRC, by keeping the
            // low 12 bits and setting bit 0x0800. For _lId 0x12345 the cast gives 0x2345, masking
            // gives 0x345, and the result is 0xB45, so derived ids lie in 2048..4095.
            if(_sId==TypeTreeGenerator.INVALID_ID)
            {
                _sId= (short)(_lId); 
                _sId &= 0x0FFF;
                _sId |= 0x0800;
            }
            // Children are recomputed after this node because their paths contain its name.
            foreach (TypeNode tn in m_alChildren)
                tn.UpdateCRCIdNumber();
        }

        /// <summary>
        /// Enumerators all nodes recursively
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Yields the direct children only, in list order; descendants are not visited.
            return new TreeEnumerator(m_alChildren);

        }



        #region private class TreeEnumerator 

        /// <summary>
        /// this is a helper class for the treenode enumeration
        /// </summary>
        private class TreeEnumerator : IEnumerator
        {
            /// <summary>
            /// Starts at -1 so the first MoveNext lands on element 0; reading Current before that
            /// throws.
            /// </summary>
            private int m_iIndex;
            private ArrayList m_al;

            public TreeEnumerator(ArrayList al)
            {
                this.m_al = al;
                this.m_iIndex = -1;
            }

            public void Reset()
            {
                m_iIndex = -1;
            }

            public object Current
            {
                get
                {
                    // Reads the live child list, so changes made during enumeration are not
                    // detected.
                    return m_al[m_iIndex];
                }
            }

            public bool MoveNext()
            {
                m_iIndex++;
                return m_iIndex < m_al.Count;
            }
        }
        #endregion private class TreeEnumerator
        #region INodeWithDescription Members

        /// <summary>
        /// The ID of the library
        /// (the library must be a LibraryObject)
        /// </summary>
        public string LibraryId
        {
            get { return _stLibraryId; }
        }

        /// <summary>
        /// The displaytextId of the node
        /// </summary>
        public string DisplayTextId
        {
            get { return _stDisplayTextId; }
        }

        /// <summary>
        /// Returns whether or not the node is localizable
        /// (2012-02-01)
        /// </summary>
        public bool IsLocalizable
        {
            // True only when both the library id and the display text id are set.
            get { return _stLibraryId != null && _stDisplayTextId != null; }
        }

        #endregion

        #region INodeActions Members
        /// <summary>
        /// Ignores ChecksumId and the OutsideVariable flag and leaves the short id unchanged,
        /// unlike UpdateCRCIdNumber. The prefix is joined without a separator: prefix "X" with path
        /// "A.B" hashes "XA.B". A null prefix throws, and an empty prefix gives the plain path CRC.
        /// </summary>
        public void UpdateCRCIdNumberWithPrefix(string stPrefix)
        {
            if (stPrefix == null)
                throw new ArgumentNullException("stPrefix"); 
            _lId = Utilities.CalculateCrc32(stPrefix + CompletePath);
            foreach (TypeNode tn in m_alChildren)
                tn.UpdateCRCIdNumberWithPrefix(stPrefix);
        }

        #endregion

        #region INodeWithDescription Members


        public string DescriptionTextId
        {
            get { return _descriptionTextId; }
        }

        public virtual bool UseParentDescription
        {
            get
            {
                // A node without its own description id inherits the parent's description when the
                // parent is an array, pointer or dynamic array node; otherwise the stored flag
                // decides.
                if (String.IsNullOrEmpty(_descriptionTextId) && m_Parent != null 
                    && (m_Parent is IArrayTypeNode || m_Parent is IPointerTypeNode || m_Parent is IDynamicArrayNode))
                {
                    return true;
                }
                return _useParentDescription;
            }
        }

        internal LocalizationInfo LocalizationInfo
        {
            get
            {
                // Builds a new LocalizationInfo from the four fields on each read; the node keeps
                // no instance of it.
                return new LocalizationInfo(_stLibraryId, _stDisplayTextId, _descriptionTextId, _useParentDescription);
            }
            set
            {
                // A null value clears all four fields instead of being ignored.
                if (value != null)
                {
                    _stLibraryId = value.LibraryId;
                    _stDisplayTextId = value.DisplayTextId;
                    _descriptionTextId = value.DescriptionTextId;
                    _useParentDescription = value.UseParentDescription;
                }
                else
                {
                    _stLibraryId = null;
                    _stDisplayTextId = null;
                    _descriptionTextId = null;
                    _useParentDescription = false;
                }
            }
        }
        #endregion

        #endregion
    }

}
