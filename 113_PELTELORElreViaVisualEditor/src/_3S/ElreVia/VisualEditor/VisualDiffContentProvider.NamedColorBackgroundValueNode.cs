/*
 * Diff node for the named background color of a visual object's element list. Display prefers a
 * value accepted in the modifications table over the stored one and turns an object array into a
 * comma-separated list. Nodes compare equal when that text matches. AssignValue writes the chosen
 * value into the list's background settings.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Diagnostics;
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
  internal sealed class NamedColorBackgroundValueNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue {
    #region Constructors and Methods
    internal NamedColorBackgroundValueNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value) : base(provider){
      _modificationsTable = modificationsTable;
      _value = value;
    }

    public override bool EqualsFlat(IDiffGenericNode other_) {
      NamedColorBackgroundValueNode other = other_ as NamedColorBackgroundValueNode;
      if(other == null)
        return false;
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
      // Example: { "Red", 3 } gives "Red, 3". An empty array falls through to its own ToString
      // below.
      object[] array = effectiveValue as object[];
      if(array != null && array.Length > 0){
        // Only the first element is null-checked, so { null, "x" } gives ", x".
        string str = (array[0] == null) ? "" : array[0].ToString();
        for(int i = 1; i < array.Length; i++)
          str = str + ", " + array[i].ToString();
        return str;
      }
      return effectiveValue.ToString();
    }

    public void AssignValue(IObject modifiableObject, object value) {
      IVisualObject vo = modifiableObject as IVisualObject;
      Debug.Assert(vo != null, "vo != null");

      // Direct cast, so the element list must implement IVisualElemList3 or an exception is
      // thrown.
      IVisualElemList3 list = (IVisualElemList3)vo.VisualElemList;
      IBackgroundSettings2 bgsetting = list.Background as IBackgroundSettings2;
      // If the background is not IBackgroundSettings2, nothing is written and the stored _value
      // stays unchanged as well.
      if(bgsetting != null) {
        bgsetting.NamedBackgroundColor = value;
      }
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
    private int _virtualIndex = -1;
    #endregion
  }

}
