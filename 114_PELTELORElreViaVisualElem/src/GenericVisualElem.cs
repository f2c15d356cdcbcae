/*
 * Models a visual element that keeps its persisted settings in a member list and builds a geometry
 * helper (rectangle, pie or polygon) according to the element type in its signature. Init either
 * forwards to the overload for the newer init data or calls ObsoleteInit. ObsoleteInit creates the
 * member list, loads the description tree, picks the helper, seeds default members and hooks the
 * helper's change events. Several accessors need that setup first, because _memberList and
 * _veVisualElem stay null until then. The text, tooltip and image-id accessors look up their type
 * node by attribute and then cache the member they find in a field.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Implements a visual element, which knows all its members (properties) and how to draw itself
	/// by means of the structure given in the typenode file.
	/// Delegate paint command creation to an allocated instance of class VisualElem
	/// </summary>
	[TypeGuid("{F86C2928-8614-4cca-824B-E819AC4D58C4}"), StorageVersion("3.3.0.0")]
	public partial class GenericVisualElem : GenericObject2, IVisualElem20, IVisualElemSpecialPainting, IVisualElemMemberProvider, IVisualElemUndoRedo
	{
		#region Fields
		/// <summary>
		/// Persisted under the key "VisualElementDescription" and deep-copied on duplication, like
		/// the other attributed fields below.
		/// </summary>
		[DefaultSerialization("VisualElementDescription"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		TypeNodeTree _DescriptionTreeDeprecated = null;

		/// <summary>
		/// Loaded in ObsoleteInit from the signature name; the ImageId setter searches this tree
		/// directly for the "ImageIdNode" attribute.
		/// </summary>
		OptimizedTypeNodeTree _originalDescriptionTree;

		TypeNodeTree _cachedDescriptionTree;

		/// <summary>
		/// Created in ObsoleteInit and given this element as owner; the same instance is passed to
		/// the geometry helper, so the element and the helper read and write one shared set of
		/// members.
		/// </summary>
		[DefaultSerialization("VisualElemMemberList"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		VisualElemMemberList _memberList;

		[DefaultSerialization("VisualElementOfflinePaintCommands"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep), Obsolete("Do not access the paintcommands any more as they are not evaluated since 3.4.4!")]
		IOfflinePaintCommandStream _ObsoletePaintCommands;

		/// <summary>
		/// Only ObsoleteInit's "FrameType" branch creates it; for other element types it stays null
		/// unless a stored value is restored.
		/// </summary>
		[DefaultSerialization("VisualElementFrameInformation"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		VisualFrameInfo _FrameInfo;

		/// <summary>
		/// Serialization bridge for the complex inputs. The setter merges the array into
		/// _htConfiguredComplexInputs keyed by ImplementationName, so an entry with a repeated name
		/// overwrites the earlier one, and entries already in the table are not cleared. The setter
		/// expects a non-null array.
		/// </summary>
		[DefaultSerialization("ConfiguredComplexInputs"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private ComplexInput[] ConfiguredComplexInputsForSave
		{
			get
			{
				return ConfiguredComplexInputs;
			}
			set
			{
				foreach (ComplexInput complexInput in value)
				{
					_htConfiguredComplexInputs[complexInput.ImplementationName] = complexInput;
				}
			}
		}

		/// <summary>
		/// The getter returns a fresh ArrayList copy, which is empty when there are no nested
		/// elements, so callers cannot change _nestedElements through it. The setter replaces the
		/// array with one sized to the incoming list, and every item must be an IVisualElem for
		/// CopyTo to succeed.
		/// </summary>
		[DefaultSerialization("Elements"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		protected ArrayList ElementsToSerialize
		{
			get
			{
				var elemsOut = new ArrayList();
				if (_nestedElements != null)
				{
					elemsOut.AddRange(_nestedElements);
				}
				return elemsOut;
			}
			set
			{
				_nestedElements = new IVisualElem[value.Count];
				value.CopyTo(_nestedElements, 0);
			}
		}

		[DefaultSerialization("VisualElementName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		String _stName = "";
		[DefaultSerialization("VisualElementTypeName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		String _stTypeName = "";
		[DefaultSerialization("VisualElementIsRectangle"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		Boolean m_bRectElement = false;
		[DefaultSerialization("VisualElementIdentifier"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		String _stIdentifier = String.Empty;
		[DefaultSerialization("VisualElementInputActions"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		Hashtable _htConfiguredInputs = new Hashtable();
		[DefaultSerialization("VisualElementIdentification"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		Guid _guidIdentification = Guid.NewGuid();
		[DefaultSerialization("VisualElementOwningObjectGuid"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		Guid _guidOwningObject = Guid.Empty;
		[DefaultSerialization("LMGuids"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		Guid[] _guidsLanguageModel = new Guid[0];
		[DefaultSerialization("SubElements"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		System.Collections.Hashtable _subElements = new System.Collections.Hashtable();

		/// <summary>
		/// Not persisted directly; it is saved and restored through ElementsToSerialize.
		/// </summary>
		private IVisualElem[] _nestedElements = null;

		[DefaultSerialization("VisualElementId"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private int _Id = -1;
		[DefaultSerialization("UserManagementAccessRights"), StorageVersion("3.5.2.0"), DefaultDuplication(DuplicationMethod.Deep), StorageDefaultValueEmptyCollection]
		private ArrayList _userManagementAccessRights = new ArrayList();


		private EditorContext _editorContext = new EditorContext();
		/// <summary>
		/// Set only through SetParentPath.
		/// </summary>
		private string _stParentPath = string.Empty;

		/// <summary>
		/// Geometry helper created in ObsoleteInit; CreatePositionInfoObject and
		/// ApplyPositionInfoObject dereference it, so they need a completed Init.
		/// </summary>
		private VisualElem _veVisualElem = null;
		IVisualElem _veNestedElementParent = null;

		/// <summary>
		/// Delegate which can be applied to manipulate the visual element.
		/// </summary>
		private IVisualElemDelegate _visualElemDelegate = null;

		//PostDeserialize-Flag

		/// <summary>
		/// Flag which member deserializing an instance of this class should only be finished if the InitType visualization context is known (OnDelayedAfterDeserializeOrDuplicate)
		/// </summary>
		bool _bDelayedAfterSerialize = false;
		#endregion

		#region Properties for the verification component
		/// <summary>
		/// the property tree of this object
		/// </summary>
		IPropertyViewNode _sentinel = null;
		/// <summary>
		/// map names of PropertyView items to member IDs. Please note that all member groups
		/// are included
		/// </summary>
		Hashtable m_htPropertyViewItem2TypeNodeId = new Hashtable();

		/// <summary>
		/// map instance of GenericObject or VisualStyle to the propertyview node which
		/// represents it
		/// </summary>
		Hashtable m_htObject2PropertyViewNode = new Hashtable();
		#endregion

		#region Fields for dynamic texts
		//cached members
		IVisualElemMember _vemImageId = null;
		/// <summary>
		/// Cached members; the TextId and TooltipId getters re-run the type-node search while these
		/// are still null.
		/// </summary>
		IVisualElemMember _vemTextId = null; //static current text Id
		IVisualElemMember _vemTooltipId = null; //static current tooltip Id
		IVisualElemMember _vemText = null; //current static text
		IVisualElemMember _vemTooltip = null; //current static tooltip
		#endregion

		#region Fields for the transformation
		/// <summary>
		/// Setting Repaint to true also discards the cached property tree (_sentinel).
		/// </summary>
		private bool _bRepaint = false;
		#endregion

		#region Fields for the zoomfactor
		private float _fZoomFactor = 1.0f;
		#endregion

		#region Fields for speedup the IVisualElem.SupportsTextSet() call
		/// <summary>
		/// Together with _bSupportsText, it caches the result of SupportsText: after the first call
		/// the result is fixed for the lifetime of the instance, even if the repository changes.
		/// </summary>
		private bool _bSupportsTextSet = false;
		private bool _bSupportsText = false;
		#endregion

		#region Fields for optimized input assistant lookups

		/// <summary>
		/// Keyed by ComplexInput.ImplementationName and filled by the
		/// ConfiguredComplexInputsForSave setter.
		/// </summary>
		private Hashtable _htConfiguredComplexInputs = new Hashtable();
		private bool _bIgnoreCtrl = false;

		#endregion

		#region internals

		private bool bDebug = false;
		#endregion

		#region Construction / Destruction

		/// <summary>
		/// Builds only the root node of the property tree, with an empty item. When the factory's
		/// node supports IPropertyViewNode4, its lowest AdditionalFlag bit is set. Members and the
		/// helper do not exist yet; Init creates them.
		/// </summary>
		public GenericVisualElem()
		{
			IPropertyViewNodeItemFactory Factory = APEnvironment.CreatePropertyViewNodeItemFactory();
			IPropertyViewItem Item = Factory.CreatePropertyViewItem();

			this._sentinel = Factory.CreatePropertyViewNode();
			if (this._sentinel is PropertyView.IPropertyViewNode4)
				((PropertyView.IPropertyViewNode4)this._sentinel).AdditionalFlag |= 1;
			this._sentinel.Item = Item;
		}
		#endregion

		/// <summary>
		/// Returns the internal VisualElem.
		/// </summary>
		internal VisualElem GetVisualElem()
		{
			return _veVisualElem;
		}

        #region IVisualElem Members

        public IVisualElemTransformation Transformation
        {
            // Returns null both before Init and when the helper does not implement
            // IVisualElemTransformation, because of the "as" cast.
            get { return _veVisualElem as IVisualElemTransformation; }
        }

        /// <summary>
        /// Both calls forward straight to the helper and therefore need a completed Init.
        /// </summary>
        public object CreatePositionInfoObject() { return _veVisualElem.CreatePositionInfoObject(); }
        public void ApplyPositionInfoObject(object positionInfo) { _veVisualElem.ApplyPositionInfoObject(positionInfo); }

        #region Handling subelements
        /// <summary>
        /// Builds a new list on each call. The delegate, when present, first receives the live
        /// _subElements table through BeforeGetSubElements and then decides for each sub-element
        /// whether it is kept. With no delegate every IVisualElem value is kept. Hashtable value
        /// order is unspecified, so only "Table" elements get a defined order.
        /// </summary>
        public IVisualElemList GetSubElements()
        {
            IVisualElemList subElements = new VisualElemList();
            if (_visualElemDelegate != null)
            {
                _visualElemDelegate.BeforeGetSubElements(_subElements, this);
            }

            bool bKeepSubelement = false;
            IVisualElem subElem = null;

            ICollection visElements = _subElements.Values;
            foreach (object obj in visElements)
            {
                if (obj is IVisualElem)
                {
                    subElem = (IVisualElem)obj;

                    if (_visualElemDelegate == null)
                    {
                        bKeepSubelement = true;
                    }
                    else
                    {
                        bKeepSubelement = _visualElemDelegate.IsSubelementActive(this, subElem);
                    }

                    if (bKeepSubelement)
                    {
                        subElements.Add(subElem);
                    }
                }
            }

            // Insertion sort by InstanceName for tables. Example: names arriving as "b", "a", "c":
            // "b" goes to index 0; "a" is less than "b", so it breaks at 0, giving [a, b]; "c" is
            // less than neither, so i reaches 2, giving [a, b, c]. Equal names pass the check, so
            // a later one lands after an earlier one.
            if ("Table" == this.ElementName)
            {
                IVisualElemList subElementsSorted = new VisualElemList();
                foreach (IVisualElem subElementIndependent in subElements)
                {
                    string stInstanceName = subElementIndependent.InstanceName;
                    int i = 0;
                    foreach (IVisualElem subElementSorted in subElementsSorted)
                    {
                        // Ordinal comparison sorts by character code, so "B" comes before "a", and
                        // "Item10" comes before "Item2".
                        if (string.CompareOrdinal(stInstanceName, subElementSorted.InstanceName) < 0)
                        {
                            break;
                        }
                        i++;
                    }
                    subElementsSorted.Insert(i, subElementIndependent);
                }
                subElements = subElementsSorted;
            }

            return subElements;
        }

        /// <summary>
        /// Returns the live table, not a copy, so changes made through it show up in later
        /// GetSubElements calls.
        /// </summary>
        internal Hashtable GetSubElementsHashtable() { return (_subElements); }

        internal void SetParentPath(String stParentPath)
        {
            _stParentPath = stParentPath;
        }
        #endregion
        #region Access to visual members

        public VisualElemMemberList VisualElemMemberList { get { return _memberList; } }

        public String ElementName
        {
            get
            {
                return _stName;
            }
        }
        public String TypeName
        {
            get
            {
                return _stTypeName;
            }
        }

        public float ZoomFactor
        {
            get { return _fZoomFactor; }
        }

        public String InstanceName
        {
            get
            {
                return _stIdentifier;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null.
                if (value == null) _stIdentifier = string.Empty; else _stIdentifier = value;
            }
        }

        public String ImageId
        {
            get
            {
                // Returns null until the setter has created the image-id member.
                if (_vemImageId != null) return (String)_vemImageId.Value; else return null;
            }
            // On the first assignment it takes only the first type node carrying "ImageIdNode",
            // creates a member from that node's CRC id and name with the value, and adds the
            // member to _memberList. If no such node exists, the value is silently dropped and
            // later gets still return null.
            set
            {
                if (_vemImageId == null)
                {
                    ITypeNode[] imageIdNode = Utilities.FindTypeNodesByAttribute(this._originalDescriptionTree, "ImageIdNode");
                    if ((null != imageIdNode) && (0 < imageIdNode.Length) && (null != imageIdNode[0]))
                    {
                        _vemImageId = new VisualElemMember(imageIdNode[0].CRCIdNumber, imageIdNode[0].Name, value);
                        _memberList.Add(_vemImageId);
                    }
                    else return;
                }
                if (_vemImageId != null)
                {
                    _vemImageId.Value = value;
                }
            }
        }

        public String TextId
        {
            get
            {
                // The lookup passes create=false, so reading never adds a member. If nothing is
                // found, the field stays null and the next read searches again.
                if (_vemTextId != null) return (String)_vemTextId.Value;
                else
                {
                    ITypeNode[] textIdNode = Utilities.FindTypeNodesByAttribute(this.OriginalDescriptionTree, "TextIdNode");
                    if ((null == textIdNode) || (0 >= textIdNode.Length) || (null == textIdNode[0])) return null;
                    else
                    {
                        _vemTextId = GetVisualElemMember(textIdNode[0].CRCIdNumber, textIdNode[0].CompletePath, false, null);

                        if (_vemTextId == null)
                            return null;

                        return (String)_vemTextId.Value;
                    }
                }
            }
            set
            {
                // Runs before the node lookup, so the language model guids are updated even when
                // the value is then dropped because no TextIdNode exists.
                Update(VisualUpdateFlags.UpdateLanguageModelGuids);
                if (_vemTextId == null)
                {
                    ITypeNode[] textIdNode = Utilities.FindTypeNodesByAttribute(this.OriginalDescriptionTree, "TextIdNode");
                    if ((null != textIdNode) && (0 < textIdNode.Length) && (null != textIdNode[0]))
                    {
                        //let's do the check for a valid TextId only, when that member (_vemTextId) is really used in the visualization (and thus in the
                        //generated code).
                        _vemTextId = GetVisualElemMember(textIdNode[0].CRCIdNumber, textIdNode[0].CompletePath, true, value);
                    }
                    else return;
                }
                // A null value never overwrites an existing text id; it only takes part in the
                // first creation call.
                if (_vemTextId != null)
                {
                    if (value != null)
                        _vemTextId.Value = value;
                }
            }
        }

        /// <summary>
        /// True only when the repository knows the element's type name as installed and the
        /// description tree has a "TextIdNode"; both checks run once and the result is cached.
        /// </summary>
        public bool SupportsText()
        {
            if (false == _bSupportsTextSet)
            {
                _bSupportsTextSet = true;
                IVisualElementIdentification elemIdent = APEnvironment.VisualElementRepository.FindInstalledElement(this._stTypeName);
                if (elemIdent != null)
                {
                    _bSupportsText = true;

                    ITypeNode[] textIdNode = Utilities.FindTypeNodesByAttribute(this.OriginalDescriptionTree, "TextIdNode");
                    if ((null == textIdNode) || (0 >= textIdNode.Length) || (null == textIdNode[0])) _bSupportsText = false;
                }
                else _bSupportsText = false;
            }
            return _bSupportsText;
        }

        public String TooltipId
        {
            get
            {
                // Same lazy, non-creating lookup as TextId, for the "TooltipIdNode" attribute.
                if (_vemTooltipId != null) return (String)_vemTooltipId.Value;
                else
                {
                    ITypeNode[] tooltipIdNode = Utilities.FindTypeNodesByAttribute(this.OriginalDescriptionTree, "TooltipIdNode");
                    if ((null == tooltipIdNode) || (0 >= tooltipIdNode.Length) || (null == tooltipIdNode[0])) return null;
                    else
                    {
                        _vemTooltipId = GetVisualElemMember(tooltipIdNode[0].CRCIdNumber, tooltipIdNode[0].CompletePath, false, null);

                        if (_vemTooltipId == null)
                            return null;

                        return (String)_vemTooltipId.Value;
                    }
                }
            }
            set
            {
                // Updated before the lookup, as in TextId, whether or not a tooltip-id node is
                // found.
                Update(VisualUpdateFlags.UpdateLanguageModelGuids);
                if (_vemTooltipId == null)
                {
                    ITypeNode[] tooltipIdNode = Utilities.FindTypeNodesByAttribute(this.OriginalDescriptionTree, "TooltipIdNode");
                    if ((null != tooltipIdNode) && (0 < tooltipIdNode.Length) && (null != tooltipIdNode[0]))
                    {
                        //let's do the check for a valid TooltipId only, when that member (_vemTooltipId) is really used in the visualization (and thus in the
                        //generated code).
                        _vemTooltipId = GetVisualElemMember(tooltipIdNode[0].CRCIdNumber, tooltipIdNode[0].CompletePath, true, value);
                    }
                    else return;
                }
                if (_vemTooltipId != null)
                {
                    if (value != null)
                        _vemTooltipId.Value = value;
                }
            }
        }

        public String Text
        {
            get
            {
                // Unlike TextId, reading passes create=true with an empty default, so a get can
                // add the static text member to the list. The result is never null.
                if (_vemText == null) _vemText = GetVisualElemMember("m_StaticTexts.pstText", true, string.Empty);
                if ((_vemText != null) && (_vemText.Value != null)) return (String)_vemText.Value;
                return string.Empty;
            }
            set
            {
                // Assignments are ignored until _vemText exists, which happens in
                // InitStaticTextAndTooltip or on the first get.
                if (_vemText != null)
                {
                    // Only a real change triggers HandleTextChange and a rebuild of the property
                    // tree; assigning the same text does nothing.
                    if (value != _vemText.Value.ToString())
                    {
                        _vemText.Value = value;
                        HandleTextChange(true, false, null, value, false);
                        CreatePropertyTree();
                    }
                }
            }
        }

        public String Tooltip
        {
            get
            {
                // Same lazy creation with an empty default as Text; there is no setter, so the
                // tooltip text changes only through the member itself.
                if (_vemTooltip == null) _vemTooltip = GetVisualElemMember("m_StaticTexts.pstToolTip", true, string.Empty);
                if ((_vemTooltip != null) && (_vemTooltip.Value != null)) return (String)_vemTooltip.Value;
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks nine absolute and relative animation members without creating them
        /// (create=false). The first one holding a non-empty value makes the position dynamic and
        /// returns false. Example: if MoveBy.iX holds "xPos", the method returns false at the first
        /// check; if none of the members exist or all are empty, it returns true.
        /// </summary>
        public bool HasStaticPosition()
        {
            IVisualElemMember mem;
            if (null != (mem = GetVisualElemMember("m_pAbsoluteAnimation..Data.MoveBy.iX", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pAbsoluteAnimation..Data.MoveBy.iY", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pAbsoluteAnimation..Data.RotateBy", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pAbsoluteAnimation..Data.ScaleBy", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pAbsoluteAnimation..Data.RotateInteriorBy", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pRelativeAnimation..MoveTopLeftBy.iX", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pRelativeAnimation..MoveTopLeftBy.iY", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pRelativeAnimation..MoveBottomRightBy.iX", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            if (null != (mem = GetVisualElemMember("m_pRelativeAnimation..MoveBottomRightBy.iY", false, string.Empty)))
                if ((null != mem.Value) && (!string.IsNullOrEmpty(mem.Value.ToString()))) return false;
            return true;
        }

        public bool Repaint
        {
            get
            {
                return _bRepaint;
            }
            set
            {
                // Only a true value clears _sentinel; setting false keeps the cached tree.
                _bRepaint = value;
                //invalidate the cache of the propertyview tree,
                //we need this to display the transformation matrix correctly, we
                //must invalidate the tree as soon as the visu view raises a repaint
                if (_bRepaint) _sentinel = null;
            }
        }

        public Guid Identification
        {
            get
            {
                return _guidIdentification;
            }
            set
            {
                _guidIdentification = value;
            }
        }

        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        public Guid OwningObjectGuid
        {
            get
            {
                return _guidOwningObject;
            }
            set
            {
                _guidOwningObject = value;
                // Before Init there is no helper yet, so the guid is only stored here.
                if (_veVisualElem != null) _veVisualElem.OwningObjectGuid = value;
            }
        }

        public ArrayList UserManagementAccessRights
        {
            get
            {
                return _userManagementAccessRights;
            }
            // Stores the given reference, including null; the getter hands out the live list.
            set
            {
                _userManagementAccessRights = value;
            }
        }

        /// <summary>
        /// Same instance as VisualElemMemberList, exposed through the interface type.
        /// </summary>
        public IVisualElemMemberList MemberList
        {
            get
            {
                return _memberList;
            }
        }
        #endregion

        /// <summary>
        /// Order matters here: the member list must exist before CreatePropertyTree and before the
        /// helper is built, and the default members are added after the helper exists.
        /// InstanceName, OwningObjectGuid and the cleared property tree are already changed when a
        /// null signature throws.
        /// </summary>
        void ObsoleteInit(ISignature signature, String stIdentifier, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType)
        {
            InstanceName = stIdentifier;
            OwningObjectGuid = owningObjectGuid;

            _sentinel.RemoveAllChilds();

            if (signature == null)
            {
                throw new System.ArgumentException("Signature not found, VisualElement could not be created");
            }

            // _stTypeName is always the signature name; _stName is replaced when the signature has
            // a "Name" attribute, and it becomes the caption of the root property node.
            _stName = _stTypeName = signature.Name;
            if (signature.HasAttribute("Name")) _stName = signature.GetAttributeValue("Name");
            this._sentinel.Item.Name = _stName;

            _memberList = new VisualElemMemberList();
            _memberList.SetOwner(this);
            _originalDescriptionTree = OptimizedTypeNodeTree.TreeForElement(signature.Name);
            CreatePropertyTree();

            if (signature.HasAttribute("ElementType"))
            {
                String stValue = signature.GetAttributeValue("ElementType");
                // "FrameType" and "RectangleType" use the rectangle helper; "PieType" uses the pie
                // helper; any other ElementType value uses the polygon helper.
                if (stValue == "FrameType" || stValue == "RectangleType")
                {
                    this._veVisualElem = new VisualRectElem(this, _memberList, bInitByDefault);
                    // Ermoeglicht das Einblenden eines Rahmen
                    if (_stName == "Image" || _stName == "Button" || _stName == "Line")
                    {
                        // Each call requests the member with the create flag set and the given
                        // default value.
                        this.GetVisualElemMember("m_bShowFrame", true, true);
                        if (_stName == "Button")
                            this.GetVisualElemMember("m_StaticColors.dwNormalColor", true, (uint)0xD4D0C8);
                        else
                            this.GetVisualElemMember("m_StaticColors.dwNormalColor", true, (uint)System.Drawing.Color.Black.ToArgb());
                        this.GetVisualElemMember("m_StaticColors.dwAlarmColor", true, (uint)System.Drawing.Color.Black.ToArgb());
                        // Rebuilt because new members were just added after the earlier
                        // CreatePropertyTree.
                        CreatePropertyTree();
                    }
                    this.m_bRectElement = true;
                    // Only frames get a VisualFrameInfo and attach to it; rectangle types leave
                    // _FrameInfo as it was.
                    if (stValue == "FrameType")
                    {
                        _FrameInfo = new VisualFrameInfo();
                        this.AttachToFrameInfo();
                    }
                }
                else if (stValue == "PieType")
                {
                    this._veVisualElem = new VisualPie(this, _memberList, bInitByDefault, true);
                    this.m_bRectElement = false;
                }
                else
                {
                    this._veVisualElem = new VisualPolygon(this, _memberList, bInitByDefault, true);
                    this.m_bRectElement = false;
                }
            }
            else
            {
                // A signature without "ElementType" is treated as a rectangle element.
                this.m_bRectElement = true;
                this._veVisualElem = new VisualRectElem(this, _memberList, bInitByDefault);
            }

            #region STATIC COLORS
            // fill color and frame color of a visual element
            IVisualElemMember vem;
            // Default colors are stored as the uint form of the ARGB value.
            vem = this.GetVisualElemMember("m_StaticColors.AlarmColors.dwFillColor", true, (uint)System.Drawing.Color.White.ToArgb());
            vem = this.GetVisualElemMember("m_StaticColors.AlarmColors.dwFrameColor", true, (uint)System.Drawing.Color.Black.ToArgb());
            vem = this.GetVisualElemMember("m_StaticElementLook.iLineWidth", true, 1u);
            #endregion

            // Text alignment
            vem = this.GetVisualElemMember("m_pStaticTextProperties..HorizontalAlignment", true, "HCENTER");
            vem = this.GetVisualElemMember("m_pStaticTextProperties..VerticalAlignment", true, "VCENTER");

            #region SUB ELEMENT CONFIGURED WITH ENTRYPOINT
            // insert subelement if entryPoint given (used by SubElementForFolderType and SubElementForTagBlockType)
            if (subElementType != null)
            {
                // The member named by the sub-element type is created with its enum value, and the
                // property tree is rebuilt to show it.
                GetVisualElemMember(subElementType.EnumMemberName, true, subElementType.EnumValue);
                CreatePropertyTree();
            }
            #endregion

            // Some elements need ImageId to be set; eg. Label, or any Text carrying element
            ImageId = string.Empty;
            InitStaticTextAndTooltip();
            // The handlers are attached last, so events raised during the setup above are not
            // delivered to them.
            _veVisualElem.ElementDescriptionChanged += new VisualElementDescriptionChangedHandler(OnElementDescriptionChanged);
            VisualRectElem vehead = _veVisualElem as VisualRectElem;
            // Only the rectangle helper gets the RectangleChanged subscription; the pie and
            // polygon helpers fail the cast and stay unhooked.
            if (vehead != null) vehead.RectangleChanged += new VisualElementRectangleChangedHandler(OnRectangleChanged);

        }

        #region IVisualElemInitData

        /// <summary>
        /// Data that implements IVisualElemInitData2 goes to the overload for that type; any other
        /// init data is unpacked into ObsoleteInit.
        /// </summary>
        public void Init(IVisualElemInitData initData)
        {
            if (initData is IVisualElemInitData2)
                this.Init(initData as IVisualElemInitData2);
            else
                this.ObsoleteInit(initData.Signature, initData.Identifier, initData.OwningObjectGuid, initData.InitByDefault, initData.SubElementType);
        }

        /// <summary>
        /// Creates the static text and tooltip members first, because their values decide whether
        /// the id members are kept. For each id node chosen for the current language model version,
        /// every member with that node's CRC id is removed, and only the first one's value is
        /// remembered. Example: two duplicate text-id members and text "Hello" leave one re-created
        /// member holding the first value; an empty text leaves none.
        /// </summary>
        private void InitStaticTextAndTooltip()
        {
            _vemText = GetVisualElemMember("m_StaticTexts.pstText", true, string.Empty);
            _vemTooltip = GetVisualElemMember("m_StaticTexts.pstToolTip", true, string.Empty);

            // correct the text and tooltip id's, which may not have been created from the constructor, if the language model version is used

            uint uiLanguageModelVersion = Common.CurrentLanguageModelVersionOr0;

            ITypeNode[] textIdNodes = Utilities.FindTypeNodesByCommonAttribute(this.OriginalDescriptionTree, CommonAttributes.TextId, uiLanguageModelVersion, "TextIdNode");
            if (textIdNodes != null && textIdNodes.Length != 0 && textIdNodes[0] != null)
            {
                IVisualElemMember textIdMember = _memberList.GetVisualElemMemberByTypeNodeId(textIdNodes[0].CRCIdNumber);
                object oldvalue = null;
                if (textIdMember != null) oldvalue = textIdMember.Value;
                // A loop instead of a single Remove, so duplicate members with the same type node
                // id are all cleared.
                while (textIdMember != null)
                {
                    _memberList.Remove(textIdMember);
                    textIdMember = _memberList.GetVisualElemMemberByTypeNodeId(textIdNodes[0].CRCIdNumber);
                }
                // if the text is empty, do not create a text string for the backward compatible textId.
                if (!string.IsNullOrEmpty((String)_vemText.Value))
                    GetVisualElemMember(textIdNodes[0].CRCIdNumber, textIdNodes[0].CompletePath, true, oldvalue);
            }

            // Same cleanup as for the text id, driven by the tooltip text.
            ITypeNode[] tooltipIdNodes = Utilities.FindTypeNodesByCommonAttribute(this.OriginalDescriptionTree, CommonAttributes.TooltipId, uiLanguageModelVersion, "TooltipIdNode");
            if (tooltipIdNodes != null && tooltipIdNodes.Length != 0 && tooltipIdNodes[0] != null)
            {
                IVisualElemMember tooltipMember = _memberList.GetVisualElemMemberByTypeNodeId(tooltipIdNodes[0].CRCIdNumber);
                object oldvalue = null;
                if (tooltipMember != null) oldvalue = tooltipMember.Value;
                while (tooltipMember != null)
                {
                    _memberList.Remove(tooltipMember);
                    tooltipMember = _memberList.GetVisualElemMemberByTypeNodeId(tooltipIdNodes[0].CRCIdNumber);
                }
                // if the tooltip is empty, do not create a tooltip string for the backward compatible tooltipId.
                if (!string.IsNullOrEmpty((String)_vemTooltip.Value))
                    GetVisualElemMember(tooltipIdNodes[0].CRCIdNumber, tooltipIdNodes[0].CompletePath, true, oldvalue);
            }

        }

        #endregion

        /// <summary>
        /// Shortcut that initializes with default values and without a sub-element type.
        /// </summary>
        public void Init(ISignature signature, String stIdentifier, Guid owningObjectGuid)
        {
            ObsoleteInit(signature, stIdentifier, owningObjectGuid, true, null);
        }
        #endregion
    }
}
