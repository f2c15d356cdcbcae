/*
 * Builds a tree of symbol items for the item selection editor: namespaces, signatures with their
 * variables, and plain structuring nodes. Static factory methods create each subclass, and
 * AddChild or InsertChild attach children and set their parent, except under a sentinel root,
 * whose children report a null Parent. Duplicate copies an item, and optionally its whole subtree,
 * through protected clone constructors; each subclass copies its own fields after the base.
 * IsEqual compares two trees recursively, with subclasses adding their own checks. A variable's
 * user-editable access setting is exposed as an additional column value backed by a one-element
 * array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ItemSelectionEditor;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	public class SymbolItem : IItem, System.Collections.IEnumerable
	{
    //######################################################################
    #region *** Constructor and Creation ***
    #region --- Constructor ---
    internal static SymbolItem CreateSentinel()
    {
      // A sentinel works as an invisible root: items created with it as parent, or added to it as
      // children, get a null Parent.
      SymbolItem itSentiel = new SymbolItem();
      itSentiel._bSentinel = true;
      return itSentiel;
    }

    //======================================================================
    public static SymbolItem CreateNamespaceItem(SymbolItem parent, string stNamespace)
    {
      SymbolItem item = new NamespaceSymbolItem(parent, stNamespace);
      return item;
    }
    public static SymbolItem CreateSignatureSymbolItem(SymbolItem parent, ISymbolConfigSignature sign, int nProjectHandle)
    {
      return new SignatureSymbolItem(parent, sign, nProjectHandle);
    }
    public static SymbolItem CreateVariableSymbolItem(SymbolItem parent, ISymbolConfigVariable var)
    {
      return new VariableSymbolItem(parent, var);
    }
    public static SymbolItem CreateStructuringItem(SymbolItem parent, string stName, Icon icon)
    {
      return new StructuringItem(parent, stName, icon);
    }


    /// <summary>
    /// This only records the parent; the item is not put into the parent's child list, which needs
    /// a separate AddChild call. A sentinel parent counts as no parent.
    /// </summary>
    protected SymbolItem(SymbolItem parent, string stName)
    {
      if (parent != null && !parent._bSentinel)
        _parent = parent;
      else
        _parent = null;
      _stName = stName;
    }

    //======================================================================
    private SymbolItem()
    {
    }

    //======================================================================
    protected SymbolItem(SymbolItem itemToClone, bool bWithChildren)
    {
      // The copy starts detached. When children are included, each one is duplicated through its
      // own virtual Duplicate, so subclass fields are kept, and AddChild then re-parents it to
      // this copy.
      _parent = null;
      _bSentinel = itemToClone._bSentinel;
      _flags = itemToClone._flags;
      _stName = itemToClone._stName;
      if (bWithChildren)
      {
        foreach (SymbolItem child in itemToClone._children)
          AddChild((SymbolItem)child.Duplicate(true));
      }
    }
    #endregion

    //======================================================================
    #region --- Properties ---
    public virtual Icon Icon
    {
      get { return null; }
    }
    public string Name
    {
      get { return _stName; }
    }
    public string QualifiedName
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }
    public virtual string ShortInfo
    {
      get { return string.Empty; }
    }
    public IItem Parent
    {
      get { return _parent; }
    }

    #endregion

    //======================================================================

    #region --- Modification of children ---
    public void AddChild(IItem item)
    {
      // The cast throws InvalidCastException for any IItem that is not a SymbolItem.
      SymbolItem symbItem = (SymbolItem)item;
      SafeAssignParent(symbItem);
      _children.Add(symbItem);
    }

    //======================================================================
    public void InsertChild(int iIndex, IItem item)
    {
      SymbolItem symbItem = (SymbolItem)item;
      SafeAssignParent(symbItem);
      _children.Insert(iIndex, symbItem);
    }

    //======================================================================
    private void SafeAssignParent(SymbolItem item)
    {
      // Under a sentinel, children get a null parent, so they appear as top-level items.
      item._parent = _bSentinel ? null : this;
    }

    //======================================================================
    public void RemoveChild(IItem item)
    {
      // ChildRemoved fires whether or not the item was in the list, since the result of Remove is
      // not checked; the removed child keeps its _parent reference.
      _children.Remove((SymbolItem)item);
      if (ChildRemoved != null)
        ChildRemoved(this, System.EventArgs.Empty);
    }

    //======================================================================
    public void RemoveAt(int iIndex)
    {
      // An out-of-range index throws before the event is raised.
      _children.RemoveAt(iIndex);
      if (ChildRemoved != null)
        ChildRemoved(this, System.EventArgs.Empty);
    }

    //======================================================================
    public int ChildCount
    {
      get { return _children.Count; }
    }

    //======================================================================
    public IItem GetChildAt(int iIndex)
    {
      return _children[iIndex];
    }

    //======================================================================
    public void ClearChildren()
    {
      // Cleared children keep their _parent references; only ChildrenCleared is raised, not
      // ChildRemoved per child.
      _children.Clear();
      if (ChildrenCleared != null)
        ChildrenCleared(this, System.EventArgs.Empty);
    }

    //======================================================================
    public event System.EventHandler ChildrenCleared;
    public event System.EventHandler ChildRemoved;

    #endregion
    #endregion

    //######################################################################
    #region *** Interaction with Item-Selection-Editor ***

    //======================================================================
    public virtual IObjectArray AdditionalColumnValues
    {
      // Items without their own column data report the one-entry placeholder array.
      get { return ObjectArrayWrapper.EmptyWrapper; }
    }

    //======================================================================
    public virtual ItemFlags Flags
    {
      get { return _flags; }
      // The setter stays internal, so only this assembly changes stored flags; subclasses may add
      // flags on read without storing them.
      internal set { _flags = value; }
    }

    //======================================================================
    public virtual IItem Duplicate(bool bWithChildren)
    {
      return new SymbolItem(this, bWithChildren);
    }

    //======================================================================
    public virtual bool IsEqual(SymbolItem siRight, bool bIgnoreConfigurableSettings, out bool bChildrenDiffer)
    {
      // Returns false when type, name, flags, sentinel state or child count differ. If all of
      // these match but a child at the same position differs, it returns true with bChildrenDiffer
      // set, so the caller can mark the differing children. Example: two signatures with equal
      // names and three variables each, where only the second variable's Access differs, give true
      // with bChildrenDiffer true.
      bChildrenDiffer = false;

      if (siRight == null)
        return false;
      if (this.GetType() != siRight.GetType())
        return false;

      if (Common.CommonStringComparer.Compare(_stName, siRight._stName) != 0)
        return false;

      if (_flags != siRight._flags)
        return false;

      if (_bSentinel != siRight._bSentinel)
        return false;
      
      if (_children.Count != siRight._children.Count)
        return false;

      for (int i = 0; i < _children.Count; i++)
      {
        // Each child call writes into the same out parameter, so when all children match,
        // bChildrenDiffer keeps whatever the last child reported.
        if (!_children[i].IsEqual(siRight._children[i], bIgnoreConfigurableSettings, out bChildrenDiffer))
        {
          bChildrenDiffer = true;
          // The scan stops at the first differing child; later children are not compared.
          return true;      // we want to mark the differing children
        }
      }

      return true;
    }

    #region --- IEnumerable ---
    public System.Collections.IEnumerator GetEnumerator()
    {
      // Enumerates direct children only, not the subtree.
      return _children.GetEnumerator();
    }
    #endregion

    #region --- Fields ---
    private SymbolItem _parent = null;
    private bool _bSentinel = false;
    private string _stName;
    private ItemFlags _flags;

    /// <summary>
    /// Direct children; each has _parent set to this item unless this item is a sentinel.
    /// </summary>
    private LList<SymbolItem> _children = new LList<SymbolItem>();
    #endregion

    #endregion
  }

//#############################################################################
// 
//#############################################################################

  public class VariableSymbolItem : SymbolItem
  {
    /// <summary>
    /// A variable without a type is rejected with ArgumentException; a null var already fails at
    /// var.Name in the base call.
    /// </summary>
    internal VariableSymbolItem(SymbolItem parent, ISymbolConfigVariable var)
      : base(parent, var.Name)
    {
      if (var.Type == null)
        throw new ArgumentException("var");
      _maxAccess = var.MaximalAccess;
      _stType = var.Type;
      _varType = var.VariableType;
      // Access is set through its property so that the value lands in slot 0 of _additionalData,
      // which the editor reads as a column.
      this.Access = var.Access;
    }

    private VariableSymbolItem(VariableSymbolItem itemToClone, bool bWithChildren) : base(itemToClone, bWithChildren)
    {
      this.Access = itemToClone.Access;
      _maxAccess = itemToClone._maxAccess;
      _stType = itemToClone._stType;
      _varType = itemToClone._varType;
    }

    //======================================================================
    public SymbolAccess Access
    {
      // Access lives in slot 0 of _additionalData, not in a plain field, so the wrapper from
      // AdditionalColumnValues reads and writes the same storage; an edit made through that
      // wrapper changes Access directly. Reading throws if anything other than a SymbolAccess is
      // stored there.
      get { return (SymbolAccess)_additionalData[0]; }
      set { _additionalData[0] = value; }
    }

    //======================================================================
    public SymbolAccess MaximalAccess
    {
      get { return _maxAccess; }
      set { _maxAccess = value; }
    }

    //======================================================================
    public ElreVia.Core.LanguageModel.Operator VariableType
    {
      get { return _varType; }
    }

    //======================================================================
    public override string ShortInfo
    {
      get { return _stType; }
    }

    public override Icon Icon
    {
      get
      {
        // VarInput and VarOutput get their own icons; every other variable kind shares the generic
        // variable icon.
        switch (_varType)
        {
          case ElreVia.Core.LanguageModel.Operator.VarInput: 
            return CommonIcons.SmallVarInputIcon;
          case ElreVia.Core.LanguageModel.Operator.VarOutput: 
            return CommonIcons.SmallVarOutputIcon;

          default: 
            return CommonIcons.SmallVarIcon;
        }
      }
    }

    //======================================================================
    public override ItemFlags Flags
    {
      get
      {
        // Variables are always draggable. The flag is added on read and never stored in _flags,
        // which the base IsEqual compares directly.
        return base.Flags | ItemFlags.CanBeDraggedInSymbolConfigEditor;
      }
    }

    //======================================================================
    public override IItem Duplicate(bool bWithChildren)
    {
      return new VariableSymbolItem(this, bWithChildren);
    }

    //======================================================================
    public override bool IsEqual(SymbolItem siRight, bool bIgnoreConfigurableSettings, out bool bChildrenDiffer)
    {
      if (!base.IsEqual(siRight, bIgnoreConfigurableSettings, out bChildrenDiffer))
        return false;

      // This cast cannot fail, because base.IsEqual has already returned false for a null or
      // differently typed siRight.
      VariableSymbolItem viRight = (VariableSymbolItem)siRight;
      
      // When configurable settings are ignored, only the base checks apply. MaximalAccess is
      // compared in neither case.
      if (!bIgnoreConfigurableSettings)
      {
        if (Access != viRight.Access)
          return false;
        if (Common.CommonStringComparer.Compare(_stType, viRight._stType) != 0)
          return false;
        if (_varType != viRight._varType)
          return false;
      }
      return true;
    }

    //======================================================================
    public override IObjectArray AdditionalColumnValues
    {
      // Every call wraps the same backing array, so a value written through the returned wrapper
      // stays in this item.
      get { return new ObjectArrayWrapper(_additionalData); }
    }


    //======================================================================
    // Member
    SymbolAccess _maxAccess;
    /// <summary>
    /// Exactly one slot: index 0 holds Access.
    /// </summary>
    object[] _additionalData = new object[1];
    // use data for actual user changes, they are stored in the config and must be reused

    string _stType;
    ElreVia.Core.LanguageModel.Operator _varType;   
    // the type of variable (VAR_INPUT, VAR_OUTPUT, VAR, VAR_INOUT) will not be changed
  }

//#############################################################################
// 
//#############################################################################

  public class NamespaceSymbolItem : SymbolItem
  {
    /// <summary>
    /// Adds only a fixed icon; equality uses the base comparison unchanged.
    /// </summary>
    internal NamespaceSymbolItem(SymbolItem parent, string stNamespace) :
      base(parent, stNamespace)
    {
      
    }
    private NamespaceSymbolItem(NamespaceSymbolItem itemToClone, bool bWithChilren) :
      base(itemToClone, bWithChilren)
    {
    }

    //======================================================================
    public override Icon Icon
    {
      get { return CommonIcons.SmallNamespaceIcon; }
    }

    //======================================================================
    public override IItem Duplicate(bool bWithChildren)
    {
      return new NamespaceSymbolItem(this, bWithChildren);
    }
  }

//#############################################################################
// 
//#############################################################################

  public class SignatureSymbolItem : SymbolItem
  {
    /// <summary>
    /// Variable children are first collected in a sorted list keyed by name with
    /// CommonStringComparer, so they are added in name order whatever order sign.Variables yields.
    /// Each child gets this item as parent at creation and again in AddChild.
    /// </summary>
    internal SignatureSymbolItem(SymbolItem parent, ISymbolConfigSignature sign, int nProjectHandle) :
      base(parent, sign.Name)
    {
      _stLibId = sign.LibraryId;
      _gdSignature = sign.SignatureGuid;
      _nProjectHandle = nProjectHandle;
      LSortedList<string, SymbolItem> sortedList = 
              new LSortedList<string, SymbolItem>(Common.CommonStringComparer);
      foreach (ISymbolConfigVariable var in sign.Variables)
        sortedList.Add(var.Name, SymbolItem.CreateVariableSymbolItem(this, var));

      foreach (KeyValuePair<string, SymbolItem> kvp in sortedList)
        AddChild(kvp.Value);
    }
    /// <summary>
    /// Base cloning has already copied the children, if requested, as VariableSymbolItems; only the
    /// signature's own identifiers are copied here.
    /// </summary>
    private SignatureSymbolItem(SignatureSymbolItem itemToClone, bool bWithChilren) :
      base(itemToClone, bWithChilren)
    {
      _nProjectHandle = itemToClone._nProjectHandle;
      _gdSignature = itemToClone._gdSignature;
      _stLibId = itemToClone._stLibId;
    }

    //======================================================================
    public override Icon Icon
    {
      get 
      {
        // This is evaluated on every read. The object's own icon is used only while the project
        // handle resolves to a project and the signature Guid exists in it; otherwise the generic
        // signature icon is returned.
        if (SystemInstances.Engine.Projects.GetProjectByHandle(_nProjectHandle) != null
             && SystemInstances.ObjectMgr.ExistsObject(_nProjectHandle, _gdSignature))
        {
          IMetaObjectStub signature = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdSignature);
          return SystemInstances.Engine.Frame.GetIconForObject(signature, false);
        }
        return CommonIcons.SmallSignatureIcon; 
      }
    }

    public string LibraryId
    {
      get { return _stLibId; }
    }
    public Guid SignatureGuid
    {
      get { return _gdSignature; }
    }

    //======================================================================
    public override IItem Duplicate(bool bWithChildren)
    {
      return new SignatureSymbolItem(this, bWithChildren);
    }

    //======================================================================
    public override bool IsEqual(SymbolItem siRight, bool bIgnoreConfigurableSettings, out bool bChildrenDiffer)
    {
      if (!base.IsEqual(siRight, bIgnoreConfigurableSettings, out bChildrenDiffer))
        return false;

      SignatureSymbolItem sRight = (SignatureSymbolItem)siRight;

      // Beyond the base checks, only the signature Guid and project handle count; LibraryId is
      // ignored, and bIgnoreConfigurableSettings has no effect here.
      if (_gdSignature != sRight._gdSignature)
        return false;
      if (_nProjectHandle != sRight._nProjectHandle)
        return false;

      return true;
    }


    int _nProjectHandle;
    Guid _gdSignature;
    string _stLibId;
  }

//#############################################################################
// 
//#############################################################################

  public class StructuringItem : SymbolItem
  {
    /// <summary>
    /// The caller supplies the icon, which may be null; duplicates share the same Icon instance.
    /// </summary>
    internal StructuringItem(SymbolItem parent, string stName, Icon icon) :
      base(parent, stName)
    {
      _icon = icon;
    }
    private StructuringItem(StructuringItem itemToClone, bool bWithChildren) :
      base(itemToClone, bWithChildren)
    {
      _icon = itemToClone._icon;
    }

    //======================================================================
    public override Icon Icon
    {
      get { return _icon; }
    }

    //======================================================================
    public override IItem Duplicate(bool bWithChildren)
    {
      return new StructuringItem(this, bWithChildren);
    }

    Icon _icon;
  }
}
