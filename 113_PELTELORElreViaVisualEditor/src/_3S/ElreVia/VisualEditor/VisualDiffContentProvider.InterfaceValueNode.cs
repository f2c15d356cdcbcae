/*
 * Represents one line of a visual object's interface in the diff tree, holding its raw value and a
 * virtual index. InterfaceListNode reads both to position and match insertions and deletions.
 * Display and comparison go through GetString, which prefers a value accepted in the modifications
 * table over the stored one.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Text;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UndoManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor {
  /// <summary>
  /// A IDiffGenericListMemberNode representing a member of a IDiffGenericListNode.
  /// </summary>
  internal sealed class InterfaceValueNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue, IDiffGenericListMemberNode {
    #region Constructors and Methods
    internal InterfaceValueNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value) : base(provider){
      _modificationsTable = modificationsTable;
      _value = value;
    }

    public override bool EqualsFlat(IDiffGenericNode other_) {
      InterfaceValueNode other = other_ as InterfaceValueNode;
      if(other == null)
        return false;
      // Compares by displayed text, so an accepted value counts, and a null value equals an empty
      // string.
      return GetString() == other.GetString();
    }

    public override string GetString() {
      object effectiveValue;
      if(_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
        return GetString(effectiveValue);
      return GetString(_value);
    }

    private string GetString(object effectiveValue) {
      if(effectiveValue == null)
        return "";
      return effectiveValue.ToString();
    }

    public void AssignValue(IObject modifiableObject, object value) {
      // Only replaces the stored value; the object's interface text is written by
      // InterfaceListNode.
      _value = value;
    }
    #endregion

    #region Properties
    public object Value {
      get { return _value; }
    }

    public int VirtualIndex {
      get { return _virtualIndex; }
      set { _virtualIndex = value; }
    }
    #endregion

    #region Data members
    private readonly IDiffGenericModificationsTable _modificationsTable;

    private object _value;
    /// <summary>
    /// Stays -1 until set; InterfaceListNode compares it strictly against a running index that also
    /// starts at -1.
    /// </summary>
    private int _virtualIndex = -1;
    #endregion
  }

}
