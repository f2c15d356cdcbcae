/*
 * Node kinds for structured, array and pointer types build on TypeNode. Each one adds its own
 * stored state: an animation flag, array bounds, or a pointer's assigned value. Each one also
 * passes visitors to its own visit overload. Every kind offers two copies: FlatCopy builds a node
 * with no parent and no children, keeping the name, type, ids and a deep copy of the attributes,
 * while Clone copies the whole subtree through CloneIntoTypeNode and then calls AfterClone so the
 * copied children point back at the new node. EnumValue and EnumValueInformation are read-only
 * records holding an enum's members and the library id used to localize them.
 */
#region using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia;

#endregion

namespace PELTELOR.ElreVia.VisualElem
{
    #region StructuredTypeNode

    /// <summary>
    /// 
    /// </summary>
    [TypeGuid("{503C5B2E-E80E-4ee7-AE00-C5B93A62B1AA}")]
	[StorageVersion("3.3.0.0")]
	[DebuggerDisplay("StructuredTypeNode: Childcount {ChildCount}, Type {Type.Name}")]
	public class StructuredTypeNode : TypeNode, IStructuredTypeNode, ITypeNode, IEnumerable, IStructuredTypeNodeHasValue
	{

        /// <summary>
        /// Persisted and cloned animation flag; it is set only by the constructor, copied by Clone
        /// and FlatCopy, and read through IsAnimationFb.
        /// </summary>
        [DefaultSerialization("StructuredTypeNodeIsAnimation")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private bool m_bAnimationFb;

		/// <summary>
		/// Value exposed through IStructuredTypeNodeHasValue; it carries no serialization attribute
		/// and is written only through the internal setter of Value.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Clone)]
		private object _Value;

		/// <summary>
		/// Used by Clone, which fills the fields afterwards; no id is requested and no parent is
		/// linked here.
		/// </summary>
		public StructuredTypeNode()
		{
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="StructuredTypeNode"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
		/// <param name="stName">The typename.</param>
        /// <param name="type">The type.</param>
        /// <param name="ids">The ids.</param>
        public StructuredTypeNode(TypeNode parent, string stName, bool bAnim, ITypeNodeType type, TypeNodeIDManager ids, LocalizationInfo localizationInfo)
			: base(parent,type, stName, ids, localizationInfo)
        {
            m_bAnimationFb = bAnim;
        }


        public override void AfterClone()
        {
            base.AfterClone();
            CheckForDynamicArray();
        }

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			CheckForDynamicArray();
		}

		/// <summary>
		/// Copies the untyped child list into a typed array before passing it to
		/// Utilities.CheckForDynamicArray; the cast throws InvalidCastException if a child is not a
		/// TypeNode. It runs after cloning and after deserializing, once the child list has been
		/// filled.
		/// </summary>
		private void CheckForDynamicArray()
		{
			TypeNode[] array = new TypeNode[m_alChildren.Count];
			for( int i = 0; i < m_alChildren.Count; i++ )
				array[ i ] = (TypeNode)m_alChildren[ i ];
			Utilities.CheckForDynamicArray( array );
		}

		public bool IsAnimationFb
		{
			get
			{
				return m_bAnimationFb;
			}
		}

		/// <summary>
		/// Double dispatch: the visitor's StructuredTypeNode overload is chosen at compile time
		/// here, so a visitor sees the concrete kind without type checks.
		/// </summary>
		public override void Accept( ITypeNodeVisitor vis )
		{
			vis.visit(this);
		}

		public override ITypeNode FlatCopy
		{
			get
			{
				// ids is null, so the base constructor requests no new id and _sId is then
				// overwritten with this node's. The CRC id is the one the constructor computed for
				// a node without a parent, not a copy of this node's. Children and parent are not
				// copied.
				StructuredTypeNode ret = new StructuredTypeNode(null, m_stName, m_bAnimationFb, m_TypeNodeType, null, LocalizationInfo);
				ret._sId = _sId;
				ret._sIdUnique = _sIdUnique;
				// A deep copy, so later attribute changes on the copy do not reach this node.
				ret.m_Attributes = this.m_Attributes.DeepCopy;
				return ret;
			}
		}

		public override Object Clone()
		{
			StructuredTypeNode ret = new StructuredTypeNode();
			// Copies children, type, name, attributes, all three ids and localization info; the
			// flag specific to this kind is copied separately right after.
			CloneIntoTypeNode(ret);
			ret.m_bAnimationFb = m_bAnimationFb;

			// Rewires each cloned child's Parent and attribute parent to the new node and reruns
			// the dynamic array check. It must follow CloneIntoTypeNode, which fills the child
			// list it walks.
			ret.AfterClone();
			// The clone keeps the source's parent reference, so its CompletePath matches the
			// source's, even though that parent's child list does not contain it.
			ret.Parent = this.Parent;
			return ret;
		}

        /// <summary>
        /// Nothing specific to merge for this kind; TypeNode.Merge has already merged the matching
        /// children before calling this.
        /// </summary>
        protected override void MergeNode(TypeNode tnOld)
        {
        }

        /// <summary>
        /// The result depends on attributes only. DisplayValueId together with a library id gives
        /// the localized name, an empty DisplayValueId gives an empty string, otherwise the
        /// DisplayValue text is returned, otherwise an empty string. For example, DisplayValueId
        /// present with _stLibraryId null falls through to the DisplayValue check.
        /// </summary>
        public override string ToString()
        {
            string stRet = base.ToString();
            if( Attributes.HasAttribute( "DisplayValueId" ) && _stLibraryId != null )
            {
                string stValue = Attributes.GetAttributeValue("DisplayValueId");
                if( String.IsNullOrEmpty( stValue ) )
                    return String.Empty;
                return LocalizedProperties.Singleton.GetLocalizedName(_stLibraryId, stValue);
            }
            else if (Attributes.HasAttribute("DisplayValue"))
                return Attributes.GetAttributeValue("DisplayValue");
            return string.Empty;
        }

        #region IStructuredTypeNodeHasValue Members

		public object Value
		{
			get
			{
				return _Value;
			}
			// Only code in this assembly can set it.
			internal set
			{
				_Value = value;
			}
		}

		#endregion
	}

    #endregion


    #region ArrayTypeNode
    /// <summary>
    /// Summary description for ArrayTypeNode.
    /// Inherits from <see cref="TypeNode"/>
    /// </summary>
    [TypeGuid("{B39AD3ED-6BF4-4180-84F6-6072998A3DC1}")]
	[StorageVersion("3.3.0.0")]
	public class ArrayTypeNode : TypeNode, IArrayTypeNode, ITypeNode, IEnumerable
    {
        #region Private variables
        /// <summary>
        /// Lowerbound
        /// </summary>
        [DefaultSerialization("ArrayTypeNodeLowerBound")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private int m_iLowerBound;

        /// <summary>
        /// Upperbound
        /// </summary>
        [DefaultSerialization("ArrayTypeNodeUpperBound")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private int m_iUpperBound;
        #endregion

        #region Constructor

        /// <summary>
        /// Used by Clone; both bounds stay 0 until Clone copies them.
        /// </summary>
        public ArrayTypeNode()
        {
        }

		public ArrayTypeNode(TypeNode parent,string stName, ITypeNodeType type, TypeNodeIDManager ids, LocalizationInfo localizationInfo)
			: base(parent, type, stName, ids, localizationInfo)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the upper bound
        /// </summary>
        /// <value>The upper bound.</value>
        public int UpperBound
        {
            get { return m_iUpperBound; }
            set { m_iUpperBound = value; }
        }

        /// <summary>
        /// Gets or sets the lower bound
        /// </summary>
        /// <value>The lower bound.</value>
        public int LowerBound
        {
            get { return m_iLowerBound; }
            set { m_iLowerBound = value; }
        }
        #endregion

		/// <summary>
		/// Dispatches to the visitor's ArrayTypeNode overload.
		/// </summary>
		public override void Accept( ITypeNodeVisitor vis )
		{
			vis.visit(this);
		}


		public override ITypeNode FlatCopy
		{
			get
			{
				// The bounds are copied explicitly because this constructor does not take them.
				ArrayTypeNode ret = new ArrayTypeNode(null, m_stName, m_TypeNodeType, null, LocalizationInfo);
				ret._sId = _sId;
				ret._sIdUnique = _sIdUnique;
				ret.m_iLowerBound = m_iLowerBound;
				ret.m_iUpperBound = m_iUpperBound;
				ret.m_Attributes = this.m_Attributes.DeepCopy;
				return ret;
			}
		}

		public override Object Clone()
		{
			ArrayTypeNode ret = new ArrayTypeNode();
			CloneIntoTypeNode(ret);
			ret.m_iLowerBound = m_iLowerBound;
			ret.m_iUpperBound = m_iUpperBound;
			// Rewires the cloned children to the new node; here the clone's own parent reference
			// is not set and stays null.
			ret.AfterClone();
			return ret;
		}

        protected override void MergeNode(TypeNode tnOld)
        {
            
        }
    }
    #endregion

    #region PointerTypeNode

    /// <summary>
    /// 
    /// </summary>
    [TypeGuid("{AA028B23-5C08-40cd-8A4C-A7D7EC07C07D}")]
	[StorageVersion("3.3.0.0")]
	public class PointerTypeNode : TypeNode, IPointerTypeNode, ITypeNode, IEnumerable
    {
        /// <summary>
        /// Persisted and cloned flag taken from the constructor and exposed as
        /// IsPointerToAnimation.
        /// </summary>
        [DefaultSerialization("PointerTypeNodeIsAnimation")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private bool m_bAnimPointer;
        
        /// <summary>
        /// Holds Value as text; it stays null until Value is set or Clone copies it.
        /// </summary>
        [DefaultSerialization("PointerTypeNodeAssignValue")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string m_stAssignValue;
        
        public PointerTypeNode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointerTypeNode"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="stName">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="bAnimPointer">if set to <c>true</c> [anim].</param>
		public PointerTypeNode(TypeNode parent, string stName, ITypeNodeType type, bool bAnimPointer, TypeNodeIDManager ids, LocalizationInfo localizationInfo)
			: base(parent, type, stName, ids, localizationInfo)
        {
            // The assign value is not set here and starts as null.
            m_bAnimPointer = bAnimPointer;
        }

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this instance is pointer to animation.
        /// </summary>
        /// <value><c>true</c> if this instance is pointer to animation; otherwise, <c>false</c>.</value>
        public bool IsPointerToAnimation
        {
            get
            {
                return m_bAnimPointer;
            }
        }


        #endregion

        #region IValuedTypeNode Members

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                return m_stAssignValue;
            }
            set
            {
                // The value is stored as its ToString text, so setting 5 reads back "5" as a
                // string; a null value throws NullReferenceException.
                m_stAssignValue = value.ToString();
            }
        }

        #endregion

		public override void Accept( ITypeNodeVisitor vis )
		{
			vis.visit(this);
		}

		public override ITypeNode FlatCopy
		{
			get
			{
				// FlatCopy keeps only name, type, flag, ids and a deep copy of the attributes; the
				// assign value is not carried over.
				PointerTypeNode ret = new PointerTypeNode(null, m_stName, m_TypeNodeType, m_bAnimPointer, null, LocalizationInfo);
				ret._sId = _sId;
				ret._sIdUnique = _sIdUnique;
				ret.m_Attributes = m_Attributes.DeepCopy;
				return ret;
			}
		}

		public override Object Clone()
		{
			PointerTypeNode ret = new PointerTypeNode();
			CloneIntoTypeNode(ret);
			ret.m_bAnimPointer = m_bAnimPointer;
			// The assign value is copied on top of the base fields, before AfterClone links the
			// children.
			ret.m_stAssignValue = CloneHelper.CloneString(m_stAssignValue);
			ret.AfterClone();
			return ret;
		}

        /// <summary>
        /// As for the other kinds, only the children are merged.
        /// </summary>
        protected override void MergeNode( TypeNode tnOld )
        {
            
        }
	}
    #endregion

    #region EnumValueInformation
    /// <summary>
    /// Enum value
    /// </summary>
    internal class EnumValue : IEnumValue2, IEnumValue
    {
        //normally the value name is a string with at least 1 character. 
        //but values are possible without a name.
        private string _stValueName;

        private string _stDisplayTextId;

        private string _stVisibilityAttributeValue;

        /// <summary>
        /// A null name is stored as an empty string, so ValueName never returns null; the display
        /// text id and the visibility value are kept as given and may be null.
        /// </summary>
        internal EnumValue(string stValueName, string stDisplayTextId, string stVisibilityAttributeValue)
        {
            if (stValueName == null)
                stValueName = String.Empty;
            _stValueName = stValueName;

            _stDisplayTextId = stDisplayTextId;
                        
            _stVisibilityAttributeValue = stVisibilityAttributeValue;
        }

        /// <summary>
        /// Value name
        /// </summary>
        public string ValueName
        {
            get { return _stValueName; }
        }

        /// <summary>
        /// The displaytextId
        /// Can be null when there is no localized name
        /// </summary>
        public string DisplayTextId
        {
            get { return _stDisplayTextId; }
        }

        /// <summary>
        /// Value of the "Visible" attribute (optional)
        /// </summary>
        public string VisibilityAttributeValue
        {
            get { return _stVisibilityAttributeValue; }
        }
    }

    #region EnumValueInformation
    /// <summary>
    /// Gets all the Information about a enum
    /// </summary>
    internal class EnumValueInformation : IEnumValueInformation2, IEnumValueInformation, ICloneable
    {
        private string _stLibId;
        /// <summary>
        /// Filled once in the constructor; EnumValues returns this array itself, so callers can
        /// replace its elements.
        /// </summary>
        private IEnumValue[] _values;
        /// <summary>
        /// Stored and returned unchanged; nothing here interprets it.
        /// </summary>
        private string _stDynamicEnumMemberVisibilityCheckerTypeGuid;

        /// <summary>
        /// Values are copied in the collection's enumeration order into an array of exactly
        /// values.Count; a null collection throws NullReferenceException.
        /// </summary>
        public EnumValueInformation(ICollection<EnumValue> values, string stLibId, string stDynamicEnumMemberVisibilityCheckerTypeGuid)
        {
            _stLibId = stLibId;
            _values = new IEnumValue[values.Count];
            _stDynamicEnumMemberVisibilityCheckerTypeGuid = stDynamicEnumMemberVisibilityCheckerTypeGuid;
            int iCount = 0;
            foreach (EnumValue eVal in values)
            {
                _values[iCount] = eVal;
                iCount++;
            }
        }

        /// <summary>
        /// The library id
        /// </summary>
        public string LibraryId
        {
            get { return _stLibId; }
        }

        /// <summary>
        /// get all the enum values
        /// </summary>
        public IEnumValue[] EnumValues
        {
            get { return _values; }
        }

        public string DynamicEnumMemberVisibilityCheckerTypeGuid
        {
            get { return _stDynamicEnumMemberVisibilityCheckerTypeGuid; }
        }


        #region ICloneable Members
        /// <summary>
        /// Clone this object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Only the array is new; the clone holds the same EnumValue instances, which cannot
            // change because EnumValue exposes only getters.
            List<EnumValue> l = new List<EnumValue>();
            foreach (EnumValue v in _values)
                l.Add(v);
            EnumValueInformation ret = new EnumValueInformation(l, _stLibId, _stDynamicEnumMemberVisibilityCheckerTypeGuid);
            return ret;
        }
        #endregion
    }
    #endregion
    #endregion
}
